/*
 * Sets up a flight scene from the current activity when the component wakes and exposes scene UI
 * references through the static instance. Unless AirportMode is on, Awake makes sure an activity
 * exists, moves the game clock to the activity's start time, prepares the flight, then loads the
 * level prefab named by the activity from Resources. For exam or challenge runs it adds the
 * activity's level component and wires its path and check objects, then activates the level and
 * records the start timestamp. The remaining methods toggle UI pieces and look up controls on the
 * active level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Manager : MonoBehaviour
{
    public GameObject UIInGame;

    public GameObject AirplaneControls;

    public GameObject AlarmButton;

    public GameObject ViewButton;

    public GameObject PauseButton;

    public GUIMessage GUIMessage;

    public GUI_SkipButton SkipButton;

    public GameObject DarkBGPause;

    public Transform ContainerHUDOtherAirplane;

    public Transform ContainerHUDFlightPoint;

    public GUI_Challenger guiChallenger;

    public bool AirportMode;

    public DebugTestFlight debugTestFlight;

    /// <summary>
    /// Assigned in Awake with no check, so the last Manager to wake is the one used.
    /// </summary>
    [HideInInspector]
    public static Manager instance;

    /// <summary>
    /// If the next flight point is less than this many seconds ahead of the elapsed flight time,
    /// Awake moves the clock.
    /// </summary>
    private const float SafeTimeWaypoint = 20f;

    public string forceSkill
    {
        get
        {
            return this.debugTestFlight.forceSkill;
        }
    }

    public SkillData.SkillClass forceSkillClass
    {
        get
        {
            return this.debugTestFlight.forceSkillClass;
        }
    }

    private void Awake()
    {
        Manager.instance = this;
        if (!this.AirportMode)
        {
            if (this.debugTestFlight == null)
            {
                Debug.LogError("manager awake debugTestFlight is null");
            }
            if (RW_Main.Activity == null)
            {
                Debug.LogError("Manager Awake with RW_Main.Activity == null");
                // The test flight of the debug page (or of these settings).
                this.debugTestFlight.CreateTestMainActivity();
            }
            if (RW_Main.Activity != null)
            {
                if (RW_Main.Activity.Flight == null)
                {
                    Debug.LogError("Manager Awake with RW_Main.Activity.Flight == null");
                }
                this.debugTestFlight.Clear();
                if (!RW_Main.Activity.isExam && !RW_Main.Activity.isChallenge && RW_FlightActivityEnum.IsLanding(RW_Main.Activity.Type))
                {
                    // Free landing activities start 60 s plus AddictiveTimeSec before arrival,
                    // with 30 s more when difficulty is above zero: 15 and 0.5 give 105 s before
                    // arrivalDate.
                    int secondsBeforeArrival = 60 + RW_Main.Activity.AddictiveTimeSec;
                    if (RW_Main.Activity.NormalizedDifficulty > 0f)
                    {
                        secondsBeforeArrival += 30;
                    }
                    RW_Main.UpdateTimeUtc(RW_Main.Activity.Flight.arrivalDate.AddSeconds((double)(-(double)secondsBeforeArrival)));
                }
                else
                {
                    RW_Main.UpdateTimeUtc(RW_Main.Activity.ExpireDate);
                }
                RW_Main.Activity.Flight.InitializeForGame();
                RW_Main.Flight = RW_Main.Activity.Flight;
                // Applies to activity types at or above LANDING in enum order.
                if (RW_Main.Activity.Type >= RW_FlightActivityType.LANDING)
                {
                    if (RW_Main.Flight == null)
                    {
                        Debug.LogError("Manager Awake : RW_Main.Flight is null");
                    }
                    else if (RW_Main.Flight.FlightPath == null)
                    {
                        Debug.LogError("Manager Awake : RW_Main.FlightPath is null " + RW_Main.Flight.flightID);
                    }
                    else if (RW_Main.Flight.FlightPath[RW_Main.Flight.NextFlightPointIndex].FlightTime - (float)RW_Main.Flight.ElapsedSeconds < SafeTimeWaypoint)
                    {
                        // A next point at FlightTime 130 with 115 s elapsed is 15 s ahead, under
                        // 20, so -20 is passed to UpdateTimeUtc and the flight status is
                        // recomputed.
                        RW_Main.UpdateTimeUtc(-20f);
                        RW_Main.Flight.RefreshFlightStatus();
                    }
                }
            }
            // Ticks truncated to int seed Unity's random generator.
            UnityEngine.Random.InitState((int)System.DateTime.Now.Ticks);
            Master.GameState = eGameState.INTRO;
            RW_Main.Flight = RW_Main.Activity.Flight;
            RW_Main.Airport = RW_Main.Activity.ActivtyAirport;
            // The prefab path is Levels/ followed by LevelName; a missing prefab is only logged.
            GameObject gameObject = Resources.Load(StringExt.Format("Levels/{0}",RW_Main.Activity.LevelName)) as GameObject;
            if (gameObject == null)
            {
                Debug.LogError("Manager Awake with levelgo == null" + RW_Main.Activity.LevelName);
            }
            GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(gameObject);
            if (gameObject2 == null)
            {
                Debug.LogError("Manager Awake with go == null" + RW_Main.Activity.LevelName);
            }
            if (RW_Main.Activity.isExam)
            {
                // LevelClass is a type held by the activity; the as cast gives null when it is not
                // a Level_LiveBase, and that is logged.
                Level_LiveBase level_LiveBase = gameObject2.AddComponent(RW_Main.Activity.LevelClass) as Level_LiveBase;
                if (level_LiveBase != null)
                {
                    // The true argument lets inactive children be found.
                    level_LiveBase.taxiwayPathRibbon = gameObject2.GetComponentInChildren<TaxiwayPathRibbon>(true);
                    level_LiveBase.flightPathRibbon = gameObject2.GetComponentInChildren<FlightPathRibbon>(true);
                    level_LiveBase.takeoffAndLandingCheck = gameObject2.GetComponentInChildren<TakeoffAndLandingCheck>(true);
                }
                else
                {
                    Debug.LogError("Manager awake level (Level_LiveBase) is null!");
                }
            }
            else if (RW_Main.Activity.isChallenge)
            {
                Level_ChallengeBase level_ChallengeBase = gameObject2.AddComponent(RW_Main.Activity.LevelClass) as Level_ChallengeBase;
                if (level_ChallengeBase != null)
                {
                    // Challenges keep only the flight path ribbon; the taxiway ribbon and landing
                    // check stay null.
                    level_ChallengeBase.taxiwayPathRibbon = null;
                    level_ChallengeBase.flightPathRibbon = gameObject2.GetComponentInChildren<FlightPathRibbon>(true);
                    level_ChallengeBase.takeoffAndLandingCheck = null;
                }
                else
                {
                    Debug.LogError("Manager awake level (Level_ChallengeBase) is null!");
                }
            }
            // The level is activated only after its component and references are set; activities
            // that are neither exam nor challenge get no component here.
            gameObject2.SetActive(true);
            // The start timestamp comes from the game clock as set above.
            RW_Main.Activity.ActivityGameStartTS = RW_Main.TimeUtc.ToTimeStamp();
        }
    }

    public void showPanelSelector(bool left, bool right)
    {
        // Looks up the children SwitchR and SwitchL by name under AirplaneControls.
        this.AirplaneControls.transform.Find("SwitchR").gameObject.SetActive(right);
        this.AirplaneControls.transform.Find("SwitchL").gameObject.SetActive(left);
    }

    /// <summary>
    /// Returns null and logs the name when the active level has no control under that key.
    /// </summary>
    public SingleControlManager getControl(string name)
    {
        SingleControlManager result;
        try
        {
            result = Level.ActiveLevel.SingleControls[name];
        }
        catch (KeyNotFoundException ex)
        {
            Debug.LogError(ex.ToString() + " " + name + " non trovato nel dizionario controlli.");
            result = null;
        }
        return result;
    }

    public void ShowDarkBGPause(bool show)
    {
        this.DarkBGPause.SetActive(show);
    }
}
