/*
 * Scripts a storm mission: the main event shows messages, runs a
 * LevelStep_ReachNextFlightPointDistance step with 7200, then LevelStep_Thunder and the
 * eletricalfault damage step, then more messages and a second distance step with 700 before the
 * stopping and success steps. The weather is a storm with overcast cloud 1500 above the airport,
 * and the weather set's template is then set to 1. LateUpdate jumps to success once the kept
 * stopping step is accomplished during MAINEVENT.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M024 : Level_Mission
{
    public enum Phases {
        MAINEVENT,
        STOPPING,
        FINISH
    };

    private LevelStep stopStep;

    private LevelPhase mainevent = new LevelPhase((int)Phases.MAINEVENT);
    private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    private LevelPhase finish = new LevelPhase((int) Phases.FINISH);
    
    protected override void InstantiateControls()
    {
        base.InstantiateControls();
        // This is set after base.InstantiateControls, so the base does not overwrite index 5.
        CurrentPanelIndex = 5;
    }

    protected override void Awake()
    {
        base.Awake();
        StartPotenza = 0.5f;
        StartSpeed = 150f;
        rightFuelStartQuantity = leftFuelStartQuantity = 0.6f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    protected override void createLevelSteps()
    {
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m024_msg_01")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m024_msg_02")));
        mainevent.Add(new LevelStep_Wait(3f));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m024_msg_03")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m024_msg_04")));
        mainevent.Add(new LevelStep_ReachNextFlightPointDistance(null, 7200));
        // Thunder and damage follow the distance step directly, with no message step between them.
        mainevent.Add(new LevelStep_Thunder());
        mainevent.Add(new LevelStep_Damage("eletricalfault", 0, 1, 1, 1, 1, false));
        
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m024_msg_05")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m024_msg_06")));
        mainevent.Add(new LevelStep_Wait(3f));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m024_msg_07")));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m024_msg_08")));

        mainevent.Add(new LevelStep_ReachNextFlightPointDistance(null, 700));
        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m024_msg_09"), RW_Main.Airport.Ident));


        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m024_msg_10")));

        Steps.AddRange(mainevent);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }

    override protected void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Storm, RW_CloudType.Overcast, RW_Main.Airport.Elevation + 1500, 8, 10), 0);
        // This is written after LoadWeather, on the weather set's currentWeather rather than on
        // the RW_Weather built above.
        RW_WeatherSet.instance.currentWeather.WeatherTemplate = 1;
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
                    // The list is rebuilt with finish alone and restarted at its first step, so
                    // the remaining MAINEVENT and STOPPING steps are skipped.
                    Steps.Clear();
                    Steps.AddRange(finish);
                    SetStep(0);
                }
                break;
        }
    }
}
