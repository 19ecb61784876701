/*
 * Scripts an icing mission: the main event shows messages and runs a LevelStep_WeatherIce step,
 * and then the anti-ice step in its own ICE phase comes before the stopping and success steps. The
 * weather is snow with overcast cloud 700 above the airport, and TempAtSeaLevel is set to -25 as
 * the steps are built. During MAINEVENT, LateUpdate lets the player jump ahead: finishing the stop
 * leads to finish, and finishing the anti-ice step leads to stopping and then finish.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M022 : Level_Mission
{
    public enum Phases
    {
        MAINEVENT,
        STOPPING,
        FINISH,
        ICE
    };

    private LevelStep stopStep;
    private LevelStep iceStep;

    private LevelPhase mainevent = new LevelPhase((int)Phases.MAINEVENT);
    private LevelPhase ice = new LevelPhase((int)Phases.ICE);
    private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    private LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    protected override void InstantiateControls()
    {
        base.InstantiateControls();
        // This is set after the base call, so index 5 replaces whatever the base set.
        CurrentPanelIndex = 5;
    }

    protected override void Awake()
    {
        base.Awake();
        StartPotenza = 0.5f;
        StartSpeed = 150f;
        rightFuelStartQuantity = leftFuelStartQuantity = 0.9f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    protected override void createLevelSteps()
    {
        TempAtSeaLevel = -25;
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m022_msg_01")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m022_msg_02")));
        mainevent.Add(new LevelStep_Wait(3f));
        mainevent.Add(new LevelStep_WeatherIce(null));
        mainevent.Add(new LevelStep_Wait(3f));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m022_msg_03")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m022_msg_04")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m022_msg_05")));
        mainevent.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m022_msg_06"), 4, false));
        // The returned step is kept so LateUpdate can see it accomplished while the list is still
        // in MAINEVENT.
        iceStep = ice.Add(new LevelStep_AntiIce_Ok(TextMessageEntity.CreateLocalized("m022_msg_07", false), "4_AntiICE", "click0", null));
        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m022_msg_08"), RW_Main.Airport.Ident));
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m022_msg_09")));

        // The phase order here sets the play order: MAINEVENT, ICE, STOPPING, FINISH.
        Steps.AddRange(mainevent);
        Steps.AddRange(ice);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }

    override protected void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Snow, RW_CloudType.Overcast, RW_Main.Airport.Elevation + 700, 3, 10), 0);
    }

    private void LateUpdate()
    {
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
            return;

        if (isStallInProgress())
            return; // stallo in corso no check

        switch ((Phases)CurrentStep.levelPhaseID)
        {
            case Phases.MAINEVENT:
                if (stopStep.isAccomplished())
                {
                    CurrentStep.Stop();
                    Steps.Clear();
                    Steps.AddRange(finish);
                    SetStep(0);
                }

                // CurrentStep is read again because the block above may already have replaced the
                // list with finish, and without this test the ice jump could overwrite that jump.
                // The rebuilt list leaves out ICE, since its step is already done.
                if (CurrentStep.levelPhaseID == (int)Phases.MAINEVENT && iceStep.isAccomplished())
                {
                    CurrentStep.Stop();
                    Steps.Clear();
                    Steps.AddRange(stopping);
                    Steps.AddRange(finish);
                    SetStep(0);
                }
                break;
        }
    }
}
