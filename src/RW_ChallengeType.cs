/// <summary>
/// Used to differentiate different challenge types.
/// </summary>
public enum RW_ChallengeType
{
	/// <summary>
	/// INVALID is 0, so an unset challenge type reads as invalid.
	/// </summary>
	INVALID = 0,
	HIT_POINT, 
	SHORT_LANDING,
	FAST_LAND,
	SOFT_LAND,
	FAST_TAKEOFF,
	HIGH_POINT,
	HIGH_SPEED,
	PLANING,
	STOP_HERE,
}
