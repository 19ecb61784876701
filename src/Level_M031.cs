/*
 * Runs an airbrake-failure lesson that starts at full throttle and maximum speed. The main event
 * damages the airbrake and waits for its alarm. It then has the player cut the throttle to 0.1,
 * open panel 2 and lower the flaps to 35, before the stopping phase guides a landing and stop at
 * the mission airport. LateUpdate skips to the finish if that stop is accomplished during the main
 * event.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M031 : Level_Mission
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

    #endregion Phases

    #region Initialization

    protected override void Awake()
    {
        // Names go in enum order and are added before base.Awake() runs.
        phaseDescriptions.Add("MAINEVENT");
        phaseDescriptions.Add("STOPPING");
        phaseDescriptions.Add("FINISH");
        base.Awake();

        StartPotenza = 1.0f; //Throttle
        // Starts at the aircraft's full MaxSpeed together with full throttle, which is the
        // condition the failed airbrake leaves the player to handle.
        StartSpeed = ActiveAircraft.MaxSpeed; //Initial speed

        rightFuelStartQuantity = leftFuelStartQuantity = 0.25f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    protected override void createLevelSteps()
    {
        #region MAINEVENT

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m031_msg_01")));
        mainevent.Add(new LevelStep_Damage("airbrake", 0.0f, 1.0f, 1, 1, 1.0f)); //Airbrake
        mainevent.Add(new LevelStep_Wait(2.0f));
        // Damage is applied before this wait, so the airbrake alarm can already be raised when it
        // starts.
        mainevent.Add(new LevelStep_WaitFail(TextMessageEntity.CreateLocalized("m031_msg_02"), GUI_Alarm_Manager.ALR_AIRBRAKE));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m031_msg_03", 3.5f)));
        // The throttle cut, panel change and flaps steps all show the same msg_04 text as one
        // continued instruction.
        mainevent.Add(new LevelStep_ELThrottleDown(TextMessageEntity.CreateLocalized("m031_msg_04"), 0.1f, null));
        mainevent.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m031_msg_04"), 2, false));
        mainevent.Add(new LevelStep_FlapsDown(TextMessageEntity.CreateLocalized("m031_msg_04"), 35f, false, "2_Flaps", "down"));
        #endregion MAINEVENT

        #region STOPPING

        stopping.Add(new LevelStep_ELLandingAirbaseTutorial(TextMessageEntity.CreateLocalized("m031_msg_05"), RW_Main.Airport.Ident,false));
        stopping.Add(new LevelStep_Wait(1.0f));
        // Saved so LateUpdate can detect a stop reached before this phase.
        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m031_msg_06"), RW_Main.Airport.Ident));

        #endregion STOPPING

        #region FINISH

        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m031_msg_07")));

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

        // A stop accomplished during the main event clears the list and runs only the finish
        // phase.
        if (CurrentStep.levelPhaseID == (int)Phases.MAINEVENT && stopStep.isAccomplished())
        {
            CurrentStep.Stop();
            Steps.Clear();
            Steps.AddRange(finish);
            SetStep(0);
        }
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Broken, 1800f, 0.0f, 0), 0.0f);
    }
}
