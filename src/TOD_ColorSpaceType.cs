/// <summary>
/// Color space choice: Auto at zero, otherwise Linear or Gamma.
/// </summary>
public enum TOD_ColorSpaceType
{
	Auto,
	Linear,
	Gamma,
}
