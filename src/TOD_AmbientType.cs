/// <summary>
/// Ambient lighting modes; None is zero, the default value.
/// </summary>
public enum TOD_AmbientType
{
	None,
	Color,
	Gradient,
	Spherical,
}
