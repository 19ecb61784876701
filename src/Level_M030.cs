/*
 * Runs an engine start and takeoff lesson. Awake leaves the engines switched off. The main event
 * opens panel 1 and has all engines started. The takeoff phase then waits for rotation speed, the
 * takeoff, gear up, a 1000 altitude target and a throttle cut to 0.6. LateUpdate jumps to the
 * finish if that altitude step is accomplished while the main event is still current.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M030 : Level_Mission
{
    #region Phases

    public enum Phases
    {
        MAINEVENT,
        TAKEOFF,
        FINISH
    }

    private LevelStep takeoffStep;
    private LevelPhase mainevent = new LevelPhase((int)Phases.MAINEVENT);
    private LevelPhase takeoff = new LevelPhase((int)Phases.TAKEOFF);
    private LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    #endregion Phases

    #region Initialization

    protected override void Awake()
    {
        // Set before base.Awake() runs, so the value is already in place when it runs.
        hasTargetOnTakeoff = false;

        base.Awake();
        rightFuelStartQuantity = leftFuelStartQuantity = 0.25f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
        // Every engine's efficiency is set to 0.99 before the switches are turned off.
        ActiveAircraft.goEngineManager.SetEfficencyForAllEngines(0.99f);

        //Turn off engines
        for (int i = 0; i < ActiveAircraft.goEngineManager.engines.Length; i++)
            InputManager.ActiveInputManager.setEngineSwitch(i, false);
    }

    protected override void createLevelSteps()
    {
        #region MAINEVENT

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m030_msg_01")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m030_msg_02")));
        mainevent.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m030_msg_03", false), 1, false));
        mainevent.Add(new LevelStep_EngineStartAll(TextMessageEntity.CreateLocalized("m030_msg_03", false)));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m030_msg_04")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m030_msg_05")));
        #endregion MAINEVENT

        #region TAKEOFF

        // Uses the aircraft's own VR, so the target speed changes with the aircraft.
        takeoff.Add(new LevelStep_ReachSpeed(null, ActiveAircraft.VR, true));
        takeoff.Add(new LevelStep_TakeOff(TextMessageEntity.CreateLocalized("m030_msg_06"), 500f));
        takeoff.Add(new LevelStep_GearUp(null));
        // Saved so LateUpdate can detect the 1000 altitude target being reached.
        takeoffStep = takeoff.Add(new LevelStep_ReachAltitude(TextMessageEntity.CreateLocalized("m030_msg_07"), 1000f));
        takeoff.Add(new LevelStep_Wait(2));

        takeoff.Add(new LevelStep_ELThrottleDown(TextMessageEntity.CreateLocalized("m030_msg_08", false), 0.6f, null));

        #endregion TAKEOFF

        #region FINISH

        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m030_msg_09")));

        #endregion FINISH

        Steps.AddRange(mainevent);
        Steps.AddRange(takeoff);
        Steps.AddRange(finish);
    }

    #endregion Initialization

    private void LateUpdate()
    {
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage()) return;

        if (isStallInProgress()) return;

        // A takeoffStep accomplished during the main event drops every remaining step and runs
        // only the finish phase from its first step.
        if (CurrentStep.levelPhaseID == (int)Phases.MAINEVENT && takeoffStep.isAccomplished())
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
        // Unlike M027 and M031, which pass a fixed 1800, the fourth argument here is offset by the
        // airport elevation.
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.None, RW_Main.Airport.Elevation + 1800f, 3.0f, 150), 0.0f);
    }
}
