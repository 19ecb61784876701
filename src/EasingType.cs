/// <summary>
/// Easing curve kinds, numbered from Step at zero to Quintic at six.
/// </summary>
public enum EasingType
{
	Step,
	Linear,
	Sine,
	Quadratic,
	Cubic,
	Quartic,
	Quintic,
};
