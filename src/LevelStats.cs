using System;
using PlayFab.Json;

/// <summary>
/// End-of-flight statistics sent with the end of a flight activity: the activity, whether it
/// crashed, the level and flight times and the level's 0–1 scores.
/// </summary>
[Serializable]
public class LevelStats
{
	public string ActivityType = string.Empty;
	public string ChallengeType = string.Empty;
	public bool Exam;
	public bool Crashed;
	public float LevelTime;
	public float FlightTime;
	public float FlightPath;
	public float Comfort;
	public float Landing;
	public float TaxiwayPath;
	public float Gate;
	public float Engines;

	/// <summary>
	/// Reads the values from the level as it ends. A failed level has already zeroed its scores.
	/// </summary>
	public void Init(Level level, RW_FlightActivity activity, bool crashed)
	{
		Crashed = crashed;
		if (activity != null)
		{
			ActivityType = activity.Type.ToString();
			ChallengeType = activity.ChallengeType.ToString();
			Exam = activity.isExam;
		}
		if (level != null)
		{
			LevelTime = level.LevelTime;
			FlightTime = level.FlightTime;
			FlightPath = level.StatsFlightPath;
			Comfort = level.StatsComfort;
			Landing = level.StatsLanding;
			TaxiwayPath = level.StatsTaxiwayPath;
			Gate = level.StatsGate;
			Engines = level.StatsEngines;
		}
	}

	/// <summary>
	/// The statistics as a JSON object text.
	/// </summary>
	public string Serialize()
	{
		return PlayFabSimpleJson.SerializeObject(this);
	}
}
