/// <summary>
/// Star placement: Static at zero, or Rotating at one.
/// </summary>
public enum TOD_StarsPositionType
{
	Static,
	Rotating,
}
