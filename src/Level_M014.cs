/*
 * Scripts a flight mission in which the aircraft loses its engines one after another, and the
 * player must get the APU running and then land and stop at the mission airport. Awake sets the
 * starting throttle and speed, createLevelSteps builds three phases of steps in order and hands
 * them to the base class, and LoadWeatherSet sets the weather. Some steps are Do callbacks that
 * check the APU state when they run and splice extra steps into Steps right after CurrentStep, so
 * the final queue depends on what the player has already done.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Level_M014 : Level_Mission
{
    public enum Phases
    {
        STARTING,
        STOPPING,
        FINISH
    }

    LevelStep stepStopConAsm;
    LevelStep stepStopSenzaAsm;
    LevelStep stepASM;
    LevelStep stepAtterraggio;

    LevelPhase starting = new LevelPhase((int)Phases.STARTING);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    protected override void Awake()
    {
        base.Awake();
        StartPotenza = 0.95f;
        // StartSpeed comes from the aircraft itself: with a MaxSpeed of 300 the mission starts at
        // 225.
        StartSpeed = ActiveAircraft.MaxSpeed * 0.75f;
    }

    protected override void createLevelSteps()
    {
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m014_msg_01")));
        starting.Add(new LevelStep_Wait(5.0f));

        // Engine index 1 is damaged with factor 1.0 first, in both branches below; each branch
        // then damages the remaining engines.
        starting.Add(new LevelStep_DamageMotor(1, LevelStep_DamageMotor.DamageType.Damage, 1.0f));

        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m014_msg_02")));
        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m014_msg_03")));

        // Four-engine aircraft lose engines 1, 2, 0 and 3 in that order. Any other engine count
        // takes the else branch, which damages only engine 0 after engine 1, so a twin ends with
        // both engines out.
        if (ActiveAircraft.goEngineManager.engines.Length == 4)
        {

            starting.Add(new LevelStep_Wait(2.0f));
            starting.Add(new LevelStep_DamageMotor(2, LevelStep_DamageMotor.DamageType.Damage, 1.0f));

            starting.Add(new LevelStep_Do(() =>
            {
                if (!InputManager.ActiveInputManager.isApuOn)
                {
                    // Inserting at idx + 1 puts the panel change directly after the step now
                    // running, so it plays before the remaining queued waits and damages. If the
                    // APU is already on, nothing is inserted.
                    int idx = Steps.IndexOf(CurrentStep);
                    Steps.Insert(idx + 1, new LevelStep_ELChangePanel(
                        TextMessageEntity.CreateLocalized("m014_msg_04_4engines", false),
                        4,
                        false));
                }
            }));

            starting.Add(new LevelStep_Wait(3.0f));
            starting.Add(new LevelStep_DamageMotor(0, LevelStep_DamageMotor.DamageType.Damage, 1.0f));

            starting.Add(new LevelStep_Wait(2.0f));

            starting.Add(new LevelStep_DamageMotor(3, LevelStep_DamageMotor.DamageType.Damage, 1.0f));

        }
        else
        {

            starting.Add(new LevelStep_Wait(5.0f));
            starting.Add(new LevelStep_DamageMotor(0, LevelStep_DamageMotor.DamageType.Damage, 1.0f));

            starting.Add(new LevelStep_Do(() =>
            {
                if (!InputManager.ActiveInputManager.isApuOn)
                {
                    int idx = Steps.IndexOf(CurrentStep);
                    Steps.Insert(idx + 1, new LevelStep_ELChangePanel(
                        TextMessageEntity.CreateLocalized("m014_msg_04_2engines", false),
                        4,
                        false));
                }
            }));

            starting.Add(new LevelStep_Wait(6.0f));

        }
        // Runs after all engine damage. With the APU still off, it queues an ApuOn step. A switch
        // to panel 4 goes ahead of it only when that panel isn't already shown, because the
        // earlier Do may already have moved there. The offsets idx + 1 and idx + 2 keep the panel
        // change ahead of the APU step.
        starting.Add(new LevelStep_Do(() =>
        {
            if (!InputManager.ActiveInputManager.isApuOn)
            {
                int idx = Steps.IndexOf(CurrentStep);
                if (Level.ActiveLevel.CurrentPanelIndex != 4)
                {
                    Steps.Insert(idx + 1, new LevelStep_ELChangePanel(
                      null,
                      4,
                      false));
                    Steps.Insert(idx + 2, new LevelStep_ApuOn(
                         TextMessageEntity.CreateLocalized("m014_msg_05"))
                     );
                }
                else
                {
                    Steps.Insert(idx + 1, new LevelStep_ApuOn(
                        TextMessageEntity.CreateLocalized("m014_msg_05"))
                    );
                }
            }
        }));

        starting.Add(new LevelStep(TextMessageEntity.CreateLocalized("m014_msg_06")));

        stopping.Add(new LevelStep_ELLandingStopTutorial(
          TextMessageEntity.CreateLocalized("m014_msg_07"), RW_Main.Airport.Ident
          ));

        finish.Add(new LevelStep_Success(
            TextMessageEntity.CreateLocalized("m014_msg_08")));

        // Phases are appended in enum order, and base.createLevelSteps is called only after Steps
        // is filled.
        Steps.AddRange(starting);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        // DynamicWeather is cleared before a fixed clear-sky weather is loaded, with few clouds at
        // 1500 above the airport elevation.
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(
             RW_Main.TimeUtc,
             RW_WeatherType.Clear,
             RW_CloudType.Few,
             RW_Main.Airport.Elevation + 1500.0f,
             0, 0
             ), 0);
    }
}
