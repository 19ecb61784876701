using System.Globalization;
using UnityEngine;

/// <summary>
/// Level of a challenge: a live flight whose script is the challenge step of the activity's
/// challenge type, followed by the check that wins or loses the level on its result. It reports
/// the result and the player's best leaderboard result, raw and formatted, to the mission end.
/// </summary>
public class Level_ChallengeBase : Level_LiveBase
{
	/// <summary>Time limit of the timed challenges (highest point, highest speed, gliding), in seconds.</summary>
	public const float CHALLENGE_TIME_LIMIT = 60f;
	/// <summary>Height to reach in the fast takeoff challenge, in feet.</summary>
	public const float FAST_TAKEOFF_TARGET_FEET = 1000f;

	protected LevelStep_Challenge challengeStep;

	/// <summary>
	/// The result of the challenge step, or LevelStep_Challenge.INVALID_RESULT (-1) while there is none.
	/// </summary>
	public float GetChallengeResult
	{
		get { return challengeStep != null ? challengeStep.Result : LevelStep_Challenge.INVALID_RESULT; }
	}

	/// <summary>
	/// The player's best result in the current challenge's leaderboard, or -1 when there is none.
	/// </summary>
	public float GetChallengeBestResult
	{
		get
		{
			if (ApplicationContext.current == null || !ApplicationContext.current.isServerPlayfabInitialized)
				return -1f;
			return ApplicationContext.current.serverPlayFab.playerData.GetCurrentLeaderboardBestResult();
		}
	}

	public string GetChallengeResultFormatted
	{
		get { return FormatResult(GetChallengeResult); }
	}

	public string GetChallengeBestResultFormatted
	{
		get { return FormatResult(GetChallengeBestResult); }
	}

	/// <summary>
	/// Size of the difference between result and best result, without sign (the caller adds it).
	/// </summary>
	public string GetChallengeResultDiffFormatted
	{
		get { return FormatValue(Mathf.Abs(GetChallengeResult - GetChallengeBestResult)); }
	}

	protected override void createLevelSteps()
	{
		challengeStep = CreateChallengeStep(RW_Main.Activity.ChallengeType);
		if (challengeStep == null)
		{
			Debug.LogError("Level_ChallengeBase: no challenge step for " + RW_Main.Activity.ChallengeType);
			return;
		}
		Steps.Add(challengeStep);
		Steps.Add(new LevelStep_CheckChallenge(challengeStep));
	}

	protected virtual LevelStep_Challenge CreateChallengeStep(RW_ChallengeType challengeType)
	{
		switch (challengeType)
		{
			case RW_ChallengeType.HIT_POINT:
				return new LevelStep_HitPoint();
			case RW_ChallengeType.SHORT_LANDING:
				return new LevelStep_ShortLanding();
			case RW_ChallengeType.FAST_LAND:
				return new LevelStep_FastLanding();
			case RW_ChallengeType.SOFT_LAND:
				return new LevelStep_SoftLanding();
			case RW_ChallengeType.FAST_TAKEOFF:
				return new LevelStep_FastTakeoff(FAST_TAKEOFF_TARGET_FEET);
			case RW_ChallengeType.HIGH_POINT:
				return new LevelStep_HighPoint(CHALLENGE_TIME_LIMIT);
			case RW_ChallengeType.HIGH_SPEED:
				return new LevelStep_HighSpeed(CHALLENGE_TIME_LIMIT);
			case RW_ChallengeType.PLANING:
				return new LevelStep_Planing(CHALLENGE_TIME_LIMIT);
			case RW_ChallengeType.STOP_HERE:
				return new LevelStep_StopHere();
		}
		return null;
	}

	/// <summary>
	/// "-" for no result (-1), else the value as the leaderboard shows it.
	/// </summary>
	private static string FormatResult(float result)
	{
		return result == LevelStep_Challenge.INVALID_RESULT ? "-" : FormatValue(result);
	}

	private static string FormatValue(float value)
	{
		return value.ToString("0.##", CultureInfo.InvariantCulture);
	}
}
