/*
 * Scripts a mission that starts in flight with half the aircraft's rigid-body mass added as extra
 * load, asks the player to lower the gear, and then requires a landing and stop at the airport.
 * createLevelSteps keeps a reference to the stopping step. LateUpdate checks that step each frame,
 * so a landing made before the gear phase is done skips straight to the finish.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_M016 : Level_Mission
{
    public enum Phases
    {
        GEAR,
        STOPPING,
        FINISH
    }

    LevelStep stopStep;

    LevelPhase gear = new LevelPhase((int)Phases.GEAR);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    protected override void Awake()
    {
        base.Awake();
        StartPotenza = 0.35f;
        StartSpeed = 150f;
        rightFuelStartQuantity = leftFuelStartQuantity = 0.98f;
        ActiveAircraft.fuelManager.SetInitialQuantity(
             leftFuelStartQuantity,
             rightFuelStartQuantity
             );
    }

    public override void StartMission()
    {
        base.StartMission();
        // Runs after base.StartMission, so the extra mass is set on top of the base setup; with a
        // rigid-body mass of 40000 the extra mass is 20000.
        ActiveAircraft.fuelManager.extraMass = ActiveAircraft.RigidBody.mass/2;
    }

    protected override void createLevelSteps()
    {
        gear.Add(new LevelStep(TextMessageEntity.CreateLocalized("m016_msg_01")));
        gear.Add(new LevelStep(TextMessageEntity.CreateLocalized("m016_msg_02")));
        gear.Add(new LevelStep(TextMessageEntity.CreateLocalized("m016_msg_03")));

        gear.Add(new LevelStep_GearDown(TextMessageEntity.CreateLocalized("m016_msg_04"), true));

        // The step returned by stopping.Add is kept so LateUpdate can query it while an earlier
        // phase is running.
        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(
            TextMessageEntity.CreateLocalized("m016_msg_05"), RW_Main.Airport.Ident
            ));

        finish.Add(new LevelStep_Success(
            TextMessageEntity.CreateLocalized("m016_msg_06")));

        Steps.AddRange(gear);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        base.createLevelSteps();

    }

    void LateUpdate()
    {
        // Nothing is checked while there is no step, while a GUI message is still being processed,
        // or during a stall.
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
            return;
        if (isStallInProgress())
            return;
        // stopStep is checked even though it lies in a later phase. If it is accomplished while
        // the GEAR phase is still running, the queue is replaced by a new list holding only the
        // finish steps, which restarts at index 0.
        if (CurrentStep.levelPhaseID == (int)Phases.GEAR && stopStep.isAccomplished())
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
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(
             RW_Main.TimeUtc,
             RW_WeatherType.Clear,
             RW_CloudType.Few,
             RW_Main.Airport.Elevation + 1500.0f,
             0, 0
             ), 0);
    }
}
