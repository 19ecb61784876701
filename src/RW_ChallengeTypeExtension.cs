using System;

public static class RW_ChallengeTypeExtension
{
	/// <summary>
	/// The level component that plays a challenge of this type. Every challenge type is played by
	/// Level_ChallengeBase; INVALID (no challenge) gives the standard Level_Live.
	/// </summary>
	public static Type GetSystemType(this RW_ChallengeType challengeType)
	{
		if(challengeType == RW_ChallengeType.INVALID) {
			return typeof(Level_Live);
		}
		return typeof(Level_ChallengeBase);
	}
}
