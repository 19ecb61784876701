/// <summary>
/// Fog modes; None is zero, the default for an unset field.
/// </summary>
public enum TOD_FogType
{
	None,
	Color,
	Directional,
}
