/*
 * Runs a crosswind landing lesson. The main event shows messages, applies one of three wind steps
 * chosen by the exam licence skill level, and switches to panel 5 and then panel 2 around the
 * messages that point at the wind and rudder items. The stopping phase then waits for the aircraft
 * to stop at the mission airport. LateUpdate jumps straight to the finish if that stop is
 * accomplished while the main event is still running.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M028 : Level_Mission
{
    #region Phases

    public enum Phases
    {
        MAINEVENT,
        STOPPING,
        FINISH
    }

    private LevelStep stopStep;
    private LevelPhase mainevent = new LevelPhase((int)Phases.MAINEVENT);
    private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    private LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    /// <summary>
    /// Holds one wind step per skill level. Only the entry picked in createLevelSteps is ever added
    /// to a phase.
    /// </summary>
    private LevelStep_WeatherWind[] weatherWindsLevels =
    {
        new LevelStep_WeatherWind(null, 3.0f, 1f, 5.0f),
        new LevelStep_WeatherWind(null, 14.0f, 4.0f, 5.0f),
        new LevelStep_WeatherWind(null, 25.0f, 6.0f, 5.0f)
    };

    #endregion Phases

    #region Initialization

    protected override void Awake()
    {
        base.Awake();

        StartPotenza = 0.35f; //Throttle
        StartSpeed = 200.0f; //Initial speed

        rightFuelStartQuantity = leftFuelStartQuantity = 0.25f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    protected override void createLevelSteps()
    {
        #region MAINEVENT

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m028_msg_01")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m028_msg_02")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m028_msg_03", false), "0_Wind", "WindForce"));

        // Without an exam licence the first entry is used. Otherwise skill level 1 maps to index
        // 0, and out-of-range values are clamped. For example, level 5 gives 4, clamped to 2, and
        // level 0 gives -1, clamped to 0.
        int index = 0;
        if (RW_Main.Activity.ExamLicense != null)
        {
            index = RW_Main.Activity.ExamLicense.Skill.Level - 1;
            index = Mathf.Clamp(index, 0, weatherWindsLevels.Length - 1);
        }
        mainevent.Add(weatherWindsLevels[index]);

        mainevent.Add(new LevelStep_Wait(2.0f));

        // The panel switch is wrapped in a step so it happens at this point in the sequence rather
        // than when the list is built.
        mainevent.Add(new LevelStep_Do(delegate
        {
            //Changes to the ND Page
            CurrentPanelIndex = 5;

        }));

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m028_msg_04"), "5_02_ND_MaskAndInfo", "EvidenceWind"));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m028_msg_05")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m028_msg_06")));

        mainevent.Add(new LevelStep_Do(delegate
        {
            //Changes to the rudder panel
            CurrentPanelIndex = 2;
        }));

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m028_msg_07"), "2_Rudder", "slider"));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m028_msg_08")));
        #endregion MAINEVENT

        #region STOPPING

        // Saved so LateUpdate can detect a stop that happens before the stopping phase is reached.
        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m028_msg_09"), RW_Main.Airport.Ident));

        #endregion STOPPING

        #region FINISH

        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m028_msg_10")));

        #endregion FINISH

        Steps.AddRange(mainevent);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);
    }

    #endregion Initialization

    private void LateUpdate()
    {
        // Nothing is checked while a GUI message is still being processed or a stall is in
        // progress. The jump waits until both have cleared.
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage()) return;

        if (isStallInProgress()) return;

        // When the aircraft stops while still in the main event, the current step is stopped and
        // Steps is replaced with a new list holding only the finish phase, run from its first
        // step.
        if (CurrentStep.levelPhaseID == (int)Phases.MAINEVENT && stopStep.isAccomplished())
        {
            CurrentStep.Stop();
            Steps = new List<LevelStep>();
            Steps.AddRange(finish);
            SetStep(0);
        }
    }

    protected override void LoadWeatherSet()
    {
        // Dynamic weather is switched on here, unlike the fixed weather loaded by the other
        // missions.
        RW_WeatherSet.DynamicWeather = true;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.None,
                                                          1800f, 2.0f, 150), 0.0f);
    }
}
