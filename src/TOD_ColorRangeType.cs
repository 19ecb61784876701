/// <summary>
/// Color range choice: Auto at zero, otherwise HDR or LDR.
/// </summary>
public enum TOD_ColorRangeType
{
	Auto,
	HDR,
	LDR,
}
