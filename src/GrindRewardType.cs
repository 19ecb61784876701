/// <summary>
/// SOFT is 0, so an unset field reads as SOFT.
/// </summary>
public enum GrindRewardType
{
	SOFT,
	FP,
}
