using System.Collections.Generic;

/// <summary>
/// Static table of the challenge setups by challenge type, as TutorialConfigs is for the
/// training missions.
/// </summary>
public class ChallengeConfigs
{
	#region PrivateData

	/// <summary>
	/// Takeoff challenges start on the runway at the arrival time; the others start airborne, as a
	/// landing does, a minute and a half before the arrival. Also the fallback for a type missing
	/// from the table, such as INVALID.
	/// </summary>
	private static readonly ChallengeConfig defaultConfig = new ChallengeConfig(RW_FlightActivityType.LANDING, -1.5);

	private static readonly Dictionary<RW_ChallengeType, ChallengeConfig> m_challengeConfigs =
		new Dictionary<RW_ChallengeType, ChallengeConfig>() {
			{ RW_ChallengeType.HIT_POINT, new ChallengeConfig(RW_FlightActivityType.LANDING, -1.5) },
			{ RW_ChallengeType.SHORT_LANDING, new ChallengeConfig(RW_FlightActivityType.LANDING, -1.5) },
			{ RW_ChallengeType.FAST_LAND, new ChallengeConfig(RW_FlightActivityType.LANDING, -1.5) },
			{ RW_ChallengeType.SOFT_LAND, new ChallengeConfig(RW_FlightActivityType.LANDING, -1.5) },
			{ RW_ChallengeType.FAST_TAKEOFF, new ChallengeConfig(RW_FlightActivityType.TAKEOFF, 0) },
			{ RW_ChallengeType.HIGH_POINT, new ChallengeConfig(RW_FlightActivityType.LANDING, -1.5) },
			{ RW_ChallengeType.HIGH_SPEED, new ChallengeConfig(RW_FlightActivityType.LANDING, -1.5) },
			{ RW_ChallengeType.PLANING, new ChallengeConfig(RW_FlightActivityType.LANDING, -1.5) },
			{ RW_ChallengeType.STOP_HERE, new ChallengeConfig(RW_FlightActivityType.LANDING, -1.5) },
		};

	#endregion

	public static ChallengeConfig GetChallengeConfig(RW_ChallengeType challengeType)
	{
		ChallengeConfig config;
		if (!m_challengeConfigs.TryGetValue(challengeType, out config) || config == null)
		{
			config = defaultConfig;
		}
		return config;
	}
}
