/*
 * Holds serializable debug settings that describe a test flight and turns them into
 * RW_Main.Activity. Clear resets most fields, and CreateTestMainActivity prefers a saved JSON copy
 * of the settings over this instance.
 */
using System;
using PlayFab.Json;
using UnityEngine;

[System.Serializable]
public class DebugTestFlight
{
    /// <summary>
    /// Copied into Master.SimulationMode when the activity is built.
    /// </summary>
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
    /// Leaves challengeType, otherAirport and testRewardType unchanged, and sets minutes to 0
    /// rather than the initial 5.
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

    /// <summary>
    /// Makes RW_Main.Activity the test flight the debug page saved ("DTF_"), or without it the one
    /// these fields describe: the exam of the licence with the tutorial id, a flight of the
    /// schedule, an activity of that type at activityAirport (with otherAirport at the other end
    /// when given), a challenge, or an activity of a random type. forceAircraft flies it with that
    /// aircraft, forceSkill adds that skill's warnings, and a landing starts minutes before arrival.
    /// </summary>
    public void CreateTestMainActivity()
    {
        string saved = PlayerPrefs.GetString("DTF_");
        // A non-empty saved JSON replaces every setting of this instance for this call; an empty
        // or missing key uses the fields as they are.
        DebugTestFlight test = string.IsNullOrEmpty(saved) ? this : PlayFabSimpleJson.DeserializeObject<DebugTestFlight>(saved);
        ServerPlayFab server = ApplicationContext.current.serverPlayFab;
        Master.SimulationMode = test.simulationMode;
        string aircraft = !string.IsNullOrEmpty(test.forceAircraft) ? test.forceAircraft : RW_Main.FlightlistAirplane.AirplaneID;
        // Without an activity airport, the first playable airport is used, so the player needs at
        // least one.
        string airport = !string.IsNullOrEmpty(test.activityAirport) ? test.activityAirport : server.playerData.userAirportsPlayable[0].Ident;
        RW_FlightActivity activity;
        if (test.testType == TestType.TUTORIAL)
        {
            activity = MissionHelper.CreateLicenseActivity(server.datasets.licenseData.Find(l => l.GetLicenseTutorialID() == test.tutorialID));
        }
        else if (test.testType == TestType.REAL)
        {
            RW_Flight flight = RW_Main.Flights.Find(f => f.flightID == test.realFlightID);
            activity = new RW_FlightActivity(flight, RW_FlightActivityType.LANDING);
        }
        else
        {
            ChallengeConfig challenge = test.testType == TestType.CHALLENGE ? ChallengeConfigs.GetChallengeConfig(test.challengeType) : null;
            // RANDOM draws from TAKEOFF up to but not including UNKNOWN, since Unity's integer
            // Range excludes its maximum. Other test types are matched by name, so they need
            // members of the same name in RW_FlightActivityType, or Enum.Parse throws.
            RW_FlightActivityType type = challenge != null ? challenge.activityType
                : test.testType == TestType.RANDOM ? (RW_FlightActivityType)UnityEngine.Random.Range((int)RW_FlightActivityType.TAKEOFF, (int)RW_FlightActivityType.UNKNOWN)
                : (RW_FlightActivityType)Enum.Parse(typeof(RW_FlightActivityType), test.testType.ToString());
            bool isLanding = RW_FlightActivityEnum.IsLanding(type);
            // For a landing, otherAirport is the origin and the activity airport the destination;
            // for other types the order is reversed.
            RW_Flight flight = string.IsNullOrEmpty(test.otherAirport) ? MissionHelper.CreateFlight(aircraft, airport, RW_Main.TimeUtc, isLanding)
                : MissionHelper.CreateFlight(aircraft, isLanding ? test.otherAirport : airport, isLanding ? airport : test.otherAirport, RW_Main.TimeUtc, isLanding);
            activity = new RW_FlightActivity(flight, type);
            // Minutes become whole seconds, so 2.5 gives 150.
            activity.AddictiveTimeSec = Mathf.RoundToInt(test.minutes * 60f);
            if (challenge != null)
            {
                // The challenge expires minuteOffset minutes after the flight's arrival.
                activity.ExpireDate = flight.arrivalDate.AddMinutes(challenge.minuteOffset);
                activity.ChallengeType = test.challengeType;
                activity.LevelName = "Challenge";
                activity.LevelClass = test.challengeType.GetSystemType();
            }
        }
        if (!string.IsNullOrEmpty(test.forceSkill))
        {
            // The skill's level is cast directly to a warning level for that skill class.
            activity.Warnings[test.forceSkillClass] = (RW_FlightActivity.WarningLevel)server.datasets.GetSkill(test.forceSkill).Level;
        }
        RW_Main.Activity = activity;
    }
}
