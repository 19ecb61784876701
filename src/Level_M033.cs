/*
 * Runs a lesson that applies "turn" damage at the start and shows a series of messages. It then
 * hands over to a landing tutorial and a stop tutorial at the mission airport. LateUpdate skips
 * straight to the finish phase if the stop is accomplished while the main event is still running.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M033 : Level_Mission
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

    #region Initialitazion

    protected override void Awake()
    {
        // Names go in enum order and are added before base.Awake() runs.
        phaseDescriptions.Add("MAINEVENT");
        phaseDescriptions.Add("STOPPING");
        phaseDescriptions.Add("FINISH");
        base.Awake();

        rightFuelStartQuantity = leftFuelStartQuantity = 0.25f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    protected override void createLevelSteps()
    {
        #region MAINEVENT

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m033_msg_01")));
        // Uses the same argument pattern as the flap and airbrake damage steps of the other
        // missions.
        mainevent.Add(new LevelStep_Damage("turn", 0, 1, 1, 1, 1.0f));
        mainevent.Add(new LevelStep_Wait(1.0f));

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m033_msg_02")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m033_msg_03")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m033_msg_04")));
        mainevent.Add(new LevelStep_Wait(5));

        #endregion MAINEVENT

        #region STOPPING

        stopping.Add(new LevelStep_ELLandingAirbaseTutorial(TextMessageEntity.CreateLocalized("m033_msg_05"), RW_Main.Airport.Ident));
        // Has no message of its own and is saved so LateUpdate can test it.
        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(null, RW_Main.Airport.Ident));

        #endregion STOPPING

        #region FINISH

        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m033_msg_06")));

        #endregion FINISH

        Steps.AddRange(mainevent);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);
    }

    #endregion Initialitazion

    private void LateUpdate()
    {
        // Nothing is checked while a GUI message is being processed or a stall is in progress.
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage()) return;

        if (isStallInProgress()) return;

        // A stop accomplished during the main event clears the list and runs only the finish phase
        // from its first step.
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
        // Dynamic weather is turned off and the fourth argument is offset by the airport
        // elevation.
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.None, RW_Main.Airport.Elevation + 3000f, 10.0f, 140f), 0.0f);
    }
}
