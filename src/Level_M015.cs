/*
 * Scripts a mission that starts 2000 units higher, shuts down every engine, and walks the player
 * through starting the APU, waiting out a stall, restarting the engines and climbing. Awake moves
 * the aircraft and sets throttle and fuel. createLevelSteps hides the HUD flight-point pins and
 * queues the intro, stall and finish phases, and LoadWeatherSet sets a cloudless sky. Several Do
 * steps change CurrentPanelIndex or the panel selector directly, so their position between the
 * panel-change steps matters.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_M015 : Level_Mission
{
    public enum Phases
    {
        INTRO,
        STALL,
        FINISH
    }

    LevelStep stepStopConAsm;
    LevelStep stepStopSenzaAsm;
    LevelStep stepASM;
    LevelStep stepAtterraggio;

    LevelPhase intro = new LevelPhase((int)Phases.INTRO);
    LevelPhase stall = new LevelPhase((int)Phases.STALL);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    protected override void Awake()
    {
        base.Awake();
        // The aircraft is moved straight up by 2000 world units from its spawn position, after
        // base.Awake has run.
        ActiveAircraft.transform.position += Vector3.up * 2000;
        StartPotenza = 0.8f;
        rightFuelStartQuantity = leftFuelStartQuantity = 0.75f;
        // Both tanks get 0.75, and the same pair is handed to the fuel manager, so the stored
        // fields and the tank contents agree.
        ActiveAircraft.fuelManager.SetInitialQuantity(
                        leftFuelStartQuantity,
                        rightFuelStartQuantity
                        );
    }

    protected override void createLevelSteps()
    {

        // Walks every child of the HUD flight-point container and deactivates those that have a
        // HudPinFlightPoint component; other children keep their state.
        for (int i = 0; i < Manager.instance.ContainerHUDFlightPoint.childCount; i++)
        {
            GameObject goHFP = Manager.instance.ContainerHUDFlightPoint.GetChild(i).gameObject;
            var hudPinFlightPoint = goHFP.GetComponent<HudPinFlightPoint>();
            if (hudPinFlightPoint != null)
                hudPinFlightPoint.gameObject.SetActive(false);
        }

        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m015_msg_01")));
        intro.Add(new LevelStep_Wait(3.0f));
        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m015_msg_02")));
        intro.Add(new LevelStep_Wait(5.0f));
        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m015_msg_03")));

        stall.Add(new LevelStep_Do(() => {
            // For engine index i the matching switch control is named with i + 1, so engine 0 maps
            // to "1_EngineSwitch1". The engine state, the on-screen switch and the input manager's
            // switch flag are all set to off together.
            for (int i = 0; i < ActiveAircraft.goEngineManager.engines.Length; i++)
            {
                ActiveAircraft.goEngineManager.engines[i].state = Engine.EngineState.Off;
                var sw = Manager.instance.getControl("1_EngineSwitch" + (i + 1)) as SingleControlManager_Switch;
                sw.Checked = false;
                InputManager.ActiveInputManager.setEngineSwitch(i, false);
            }
            // Only panel 1 is moved to panel 0 here; any other panel stays as it is.
            if (CurrentPanelIndex == 1)
            {
                CurrentPanelIndex = 0;
            }
            Manager.instance.showPanelSelector(true, false);
        }));

        stall.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m015_msg_04", false), 4, false));
        stall.Add(new LevelStep_ApuOn(TextMessageEntity.CreateLocalized("m015_msg_04", true), "4_APU", "click0"));

        stall.Add(new LevelStep_Wait(0.5f));
        // After the APU step and a half-second pause, the message is hidden and panel 0 is shown
        // before the stall wait begins.
        stall.Add(new LevelStep_Do(() => {
            TextMessageEntity.Hide();
            CurrentPanelIndex = 0;
        }));

        stall.Add(new LevelStep_Wait(1.0f));

        stall.Add(new LevelStep_WaitForStall(TextMessageEntity.CreateLocalized("m015_msg_05", false)));

        // Calls showPanelSelector with true as its second argument, where it was false when the
        // engines were cut.
        stall.Add(new LevelStep_Do(() => {
            Manager.instance.showPanelSelector(true, true);
        }));

        stall.Add(new LevelStep(TextMessageEntity.CreateLocalized("m015_msg_06")));

        stall.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m015_msg_07", false), 1, false));
        stall.Add(new LevelStep_EngineStartAll(TextMessageEntity.CreateLocalized("m015_msg_07"), false, true));

        finish.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m015_msg_08", false), 0, false));
        // After a switch to panel 0, the finish phase requires the altitude step with 500 and 300
        // before the success step.
        finish.Add(new LevelStep_ReachAltitudeDelta(TextMessageEntity.CreateLocalized("m015_msg_08"), 500.0f, 300.0f));


        finish.Add(new LevelStep_Success(
            TextMessageEntity.CreateLocalized("m015_msg_09")));

        Steps.AddRange(intro);
        Steps.AddRange(stall);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(
             RW_Main.TimeUtc,
             RW_WeatherType.Clear,
             RW_CloudType.None,
             RW_Main.Airport.Elevation + 2500.0f,
             0, 0
             ), 0);
    }
}
