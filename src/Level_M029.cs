/*
 * Runs a turbulence landing lesson. The main event applies one of three wind steps with turbulence
 * settings, picked by the exam licence skill level. It then has the player open panel 2, lower the
 * flaps to 35 and use the rudder. After a 5-second wait the stopping phase waits for the aircraft
 * to stop at the mission airport. LateUpdate skips to the finish if the stop is accomplished
 * during the main event.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M029 : Level_Mission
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
    /// Holds one step per skill level, each taking six arguments. Only the entry picked in
    /// createLevelSteps is added to the main event.
    /// </summary>
    private LevelStep_WeatherWind[] weatherTurbulanceLevels =
    {
        new LevelStep_WeatherWind(null, 10.0f, 10, 20.0f, 0.6f, 0.2f),
        new LevelStep_WeatherWind(null, 15.0f, 10, 30.0f, 0.7f, 0.3f),
        new LevelStep_WeatherWind(null, 20.0f, 10, 40.0f, 0.8f, 0.4f)
    };

    #endregion Phases

    #region Initialization

    protected override void Awake()
    {
        base.Awake();

        StartPotenza = 0.75f; //Throttle
        StartSpeed = 200.0f; //Initial speed

        rightFuelStartQuantity = leftFuelStartQuantity = 0.25f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    protected override void createLevelSteps()
    {
        #region MAINEVENT

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m029_msg_01")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m029_msg_02")));
        mainevent.Add(new LevelStep_Wait(2.0f));

        // Without an exam licence the middle entry, index 1, is used. With one, skill level 1 maps
        // to index 0 and the result is clamped to 0..2, so level 4 still gives index 2.
        int index = 1;
        if (RW_Main.Activity.ExamLicense != null)
        {
            index = RW_Main.Activity.ExamLicense.Skill.Level - 1;
            index = Mathf.Clamp(index, 0, weatherTurbulanceLevels.Length - 1);
        }
        mainevent.Add(weatherTurbulanceLevels[index]);

        // Gives the chosen wind three seconds to act before the wind force item is pointed out.
        mainevent.Add(new LevelStep_Wait(3.0f));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m029_msg_03"), "0_Wind", "WindForce"));
        mainevent.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m029_msg_04"), 2, false));

        mainevent.Add(new LevelStep_FlapsDown(TextMessageEntity.CreateLocalized("m029_msg_05"), 35f, false, "2_Flaps", "down"));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m029_msg_06")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m029_msg_07"), "2_Rudder", "slider"));
        #endregion MAINEVENT

        #region STOPPING

        // Delays the stop tutorial by five seconds after the rudder message.
        stopping.Add(new LevelStep_Wait(5f));
        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m029_msg_08"), RW_Main.Airport.Ident));

        #endregion STOPPING

        #region FINISH

        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m029_msg_09")));

        #endregion FINISH

        Steps.AddRange(mainevent);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);
    }

    #endregion Initialization

    private void LateUpdate()
    {
        // Nothing is checked while a GUI message is being processed or a stall is in progress.
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage()) return;

        if (isStallInProgress()) return;

        // If the aircraft has already stopped while in the main event, the current step is stopped
        // and only the finish phase is queued in a fresh list.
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
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.None,
                                                          1800f, 3.0f, 150), 0.0f);
    }
}
