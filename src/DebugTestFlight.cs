using UnityEngine;

/// <summary>
/// Serializable so Unity can show and keep these debug settings as fields.
/// </summary>
[System.Serializable]
public class DebugTestFlight
{
    public bool simulationMode = false;
    public float minutes = 5.0f;
    public TestType testType = TestType.TUTORIAL;
    public int tutorialID = 0;
    public RW_ChallengeType challengeType;
    public string realFlightID;
    public string activityAirport;
    public string otherAirport;
    public string forceAircraft;
    public string forceSkill = string.Empty;
    public SkillData.SkillClass forceSkillClass;
    GrindRewardType testRewardType;

    public enum TestType
    {
        TUTORIAL,
        REAL,
		TAKEOFF,
        TAKEOFF_COMPLETE,
        LANDING,
        LANDING_COMPLETE,
        FLIGHT_COMPLETE,
        CHALLENGE,
		RANDOM,
    };

    /// <summary>
    /// Sets minutes to 0, not the field default of 5. It leaves otherAirport, challengeType and
    /// testRewardType unchanged.
    /// </summary>
    public void Clear()
    {
        simulationMode = false;
        testType = TestType.TUTORIAL;
        tutorialID = 0;
        realFlightID = string.Empty;
        activityAirport = string.Empty;
        forceAircraft = string.Empty;
        minutes = 0;
        forceSkill = string.Empty;
        forceSkillClass = SkillData.SkillClass.Control;
    }

    public void CreateTestMainActivity()
    {
    }
}
