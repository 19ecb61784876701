/// <summary>
/// Cloud quality stored as int: Fastest zero, Density one, Bumped two.
/// </summary>
public enum TOD_CloudQualityType : int
{
	Fastest,
	Density,
	Bumped
}
