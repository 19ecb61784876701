/*
 * Scripts a fuel-loss mission: the left tank is emptied in flight, the player is guided through
 * the fuel panels and an engine restart, and then lands and stops at the airport. Awake sets up
 * the airport and the start values. createLevelSteps queues four phases and keeps the landing
 * step. LateUpdate ends the mission in a game over if that landing is accomplished before the
 * stopping phase begins.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_M019 : Level_Mission
{
    public enum Phases
    {
        STARTING,
        NO_FUEL,
        STOPPING,
        FINISH
    }

    LevelStep landing;

    LevelPhase starting = new LevelPhase((int)Phases.STARTING);
    LevelPhase noFuel = new LevelPhase((int)Phases.NO_FUEL);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    protected override void Awake()
    {
        phaseDescriptions.Add("STARTING");
        phaseDescriptions.Add("NO_FUEL");
        phaseDescriptions.Add("STOPPING");
        phaseDescriptions.Add("FINISH");
        // SetupForAirport is called before base.Awake, while throttle and speed are set after it.
        SetupForAirport("Tutorial 10", RW_Main.Airport.Ident);
        base.Awake();
        StartPotenza = 0.75f;
        StartSpeed = 120f;
    }

    protected override void createLevelSteps()
    {
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m019_msg_01")));
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m019_msg_02")));

        noFuel.Add(new LevelStep_Wait(5.0f));
        // Fuel is removed from the left tank only, 5 seconds into the phase, with a 3.5-second
        // pause before the next message.
        noFuel.Add(new LevelStep_RemoveFuel(FuelManager.TankPosition.Left));
        noFuel.Add(new LevelStep_Wait(3.5f));

        noFuel.Add(new LevelStep(TextMessageEntity.CreateLocalized("m019_msg_04")));
        noFuel.Add(new LevelStep_ELChangePanel(
            TextMessageEntity.CreateLocalized("m019_msg_05") ,1,false
            ));
        noFuel.Add(new LevelStep(TextMessageEntity.CreateLocalized("m019_msg_06")));

        noFuel.Add(new LevelStep_ELChangePanel(
            TextMessageEntity.CreateLocalized("m019_msg_07"), 4,false
            ));
        noFuel.Add(new LevelStep_Wait(1.0f));
        noFuel.Add(new LevelStep(TextMessageEntity.CreateLocalized("m019_msg_08")));
        // This step uses the "4_MoveFuel" control with the "down" verb as its tutorial target, on
        // panel 4, which is selected two steps earlier.
        noFuel.Add(new LevelStep_ASY(
            TextMessageEntity.CreateLocalized("m019_msg_09"), "4_MoveFuel", "down"
            ));
        noFuel.Add(new LevelStep_EngineStartAll(
            TextMessageEntity.CreateLocalized("m019_msg_10"), false,false
            ));

        // Kept in landing so LateUpdate can check it while the earlier phases are running.
        landing = stopping.Add(new LevelStep_ELLandingAirbaseTutorial(
                    (TextMessageEntity)null, RW_Main.Airport.Ident
                    ));

        stopping.Add(new LevelStep_ELLandingStopTutorial((TextMessageEntity)null, RW_Main.Airport.Ident));

        finish.Add(new LevelStep_Success(
            TextMessageEntity.CreateLocalized("m019_msg_11")));

        Steps.AddRange(starting);
        Steps.AddRange(noFuel);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }

    void LateUpdate()
    {
        if (CurrentStep == null)
            return;
        if (isStallInProgress())
            return;

        // Relies on enum order: STARTING and NO_FUEL are below STOPPING, so a landing accomplished
        // during either of them triggers this branch. finish is cleared and refilled with a
        // message and a Do that calls GameOver, so the success step can no longer run. Steps then
        // holds only these two steps, started at index 0.
        if (CurrentStep.levelPhaseID < (int)Phases.STOPPING && landing.isAccomplished())
        {
            CurrentStep.Stop();
            Steps.Clear();
            finish.Clear();
            finish.Add(new LevelStep(TextMessageEntity.CreateLocalized("m019_msg_land_half_engines")));
            finish.Add(new LevelStep_Do(() =>
            {
                GameOver(Localization.Get("mission_fail_exam"));
            }));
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
             RW_CloudType.Scattered,
             RW_Main.Airport.Elevation + 800.0f,
             0, 0
             ), 0);
    }
}
