/*
 * Scripts a landing mission: the controls start with flaps at 40, Potenza at 0.7, the panel
 * selector hidden and the last flight-path point as target. Intro messages lead into the alignment
 * and landing steps, then the stop step and a final message. LateUpdate jumps to the stopping
 * phase as soon as the aircraft state is ATERRA during INTRO or ATTERRAGGIO, and while in STOPPING
 * it writes Airbrake and Inversori as 1 every frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M026 : Level_Mission
{
    public enum Phases
    {
        INTRO,
        ATTERRAGGIO,
        STOPPING,
    }

    private LevelPhase intro = new LevelPhase((int)Phases.INTRO);
    private LevelPhase atterragio = new LevelPhase((int)Phases.ATTERRAGGIO);
    private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);

    protected override void InstantiateControls()
    {
        base.InstantiateControls();
        AutoFlapsTakeOff = true;
        AutoFlapsLanding = true;
        Manager.instance.showPanelSelector(false, false);
        InputManager.ActiveInputManager.SetFlapTo(40f);
        InputManager.ActiveInputManager.Potenza = 0.7f;

        // Count - 1 is the index of the last flight-path point, so with 4 points, target 3 is
        // selected.
        selectTarget(RW_Main.Flight.FlightPath.Count - 1);
    }

    protected override void createLevelSteps()
    {
        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m026_msg_01")));
        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m026_msg_02")));
        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m026_msg_03"), "0_Radar", "Radar"));
        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m026_msg_04")));
        intro.Add(new LevelStep_Wait(6f));


        atterragio.Add(new LevelStep_ELAlignForLanding(TextMessageEntity.CreateLocalized("m026_msg_05"), null, null, new TextMessagePool(14, TextMessageEntity.CreateLocalized("msg_mss_00_align_sol_a"), TextMessageEntity.CreateLocalized("msg_mss_00_align_sol_b"))));
        atterragio.Add(new LevelStep_ELLandingAirbaseTutorial(TextMessageEntity.CreateLocalized("m026_msg_06"), RW_Main.Airport.Ident));

        stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m026_msg_07"), RW_Main.Airport.Ident,
            new TextMessagePool(14, TextMessageEntity.CreateLocalized("msg_mss_00_poweroff_sol_a"), TextMessageEntity.CreateLocalized("msg_mss_00_poweroff_sol_b"))
            ));
        stopping.Add(new LevelStep(TextMessageEntity.CreateLocalized("m026_msg_08")));

        Steps.AddRange(intro);
        Steps.AddRange(atterragio);
        Steps.AddRange(stopping);
    }

    override protected void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Few, 1500, 0, 0), 0);
    }

    private void LateUpdate()
    {
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
            return;

        if (isStallInProgress())
            return; // stallo in corso no check

        switch ((Phases)CurrentStep.levelPhaseID)
        {
            case Phases.INTRO:
            case Phases.ATTERRAGGIO:
                // Landing cuts the intro and alignment short: the rest of both phases is dropped,
                // and play restarts at the first stopping step.
                if (ActiveAircraft.Stato == eAereoState.ATERRA)
                {
                    CurrentStep.Stop();
                    // A new list replaces Steps rather than the old one being cleared, so any
                    // other holder of the old list keeps its contents.
                    Steps = new List<LevelStep>();
                    Steps.AddRange(stopping);
                    SetStep(0);
                }
                break;
            case Phases.STOPPING:
                // These are written every frame in STOPPING, so input that changes them is set
                // back to 1 on the next LateUpdate.
                InputManager.ActiveInputManager.Airbrake = 1;
                InputManager.ActiveInputManager.Inversori = 1;
                break;
        }

    }
}
