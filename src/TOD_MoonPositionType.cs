/// <summary>
/// Moon placement: opposite the sun at zero, or realistic at one.
/// </summary>
public enum TOD_MoonPositionType
{
	OppositeToSun,
	Realistic,
}
