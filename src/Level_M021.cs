/*
 * Scripts a mission where the left tank is emptied and damaged in flight: the main event zeroes
 * the left tank, runs a LevelStep_MoveFuel step on it, then leads into a stopping step and a
 * success step. A fourth phase, NOBENZ, is built but not put into Steps, and LateUpdate swaps to
 * it when both tanks read exactly zero. LateUpdate also skips to the finish phase if the kept
 * stopping step is already accomplished while the list is still in MAINEVENT.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_M021 : Level_Mission
{
    public enum Phases {
        MAINEVENT,
        STOPPING,
        FINISH,
        NOBENZ
    };

    private LevelStep stopStep;

    private LevelPhase mainevent = new LevelPhase((int)Phases.MAINEVENT);
    private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    private LevelPhase finish = new LevelPhase((int) Phases.FINISH);
    private LevelPhase nobenz = new LevelPhase((int)Phases.NOBENZ);

    protected override void Awake()
    {
        base.Awake();
        StartPotenza = 0.5f;
        StartSpeed = 150f;
        // Each tank starts at 0.3, so once the left one is zeroed, the right tank's 0.3 is all the
        // fuel left.
        rightFuelStartQuantity = leftFuelStartQuantity = 0.3f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    protected override void createLevelSteps()
    {
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m021_msg_01")));

        // The delegate is handed to a step rather than run here, so the tank is not touched while
        // createLevelSteps builds the list.
        mainevent.Add(
            new LevelStep_Do(
                delegate
                {
                    Level.ActiveLevel.ActiveAircraft.fuelManager.leftQuantity = 0;
                    Level.ActiveLevel.ActiveAircraft.damageManager.leftTank.isCurrentyDamaged = true;
                }
            )
           );
        mainevent.Add(new LevelStep_Wait(4f));

        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m021_msg_02")));

        mainevent.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m021_msg_03"), 1, false));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m021_msg_04")));
        mainevent.Add(new LevelStep_Wait(2f));
        mainevent.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m021_msg_05"), 4, false));

        mainevent.Add(new LevelStep_MoveFuel(TextMessageEntity.CreateLocalized("m021_msg_06"), FuelManager.TankPosition.Left, 0.035f));
        mainevent.Add(new LevelStep(TextMessageEntity.CreateLocalized("m021_msg_07",6)));
        mainevent.Add(new LevelStep_Wait(1f));

        // landing_base
        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m021_msg_08"), RW_Main.Airport.Ident));
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m021_msg_09")));

        nobenz.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m021_msg_noengine1", false), 4, false));
        nobenz.Add(new LevelStep_ApuOn(TextMessageEntity.CreateLocalized("m021_msg_noengine1", false)));
        nobenz.Add(new LevelStep_Wait(1f));
        nobenz.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m021_msg_noengine2"), RW_Main.Airport.Ident));
        nobenz.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m021_msg_noengine3")));

        Steps.AddRange(mainevent);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }

    override protected void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Few, RW_Main.Airport.Elevation + 1500, 0, 0), 0);
    }

    private void LateUpdate()
    {
        // While a message is being processed or a stall is in progress, neither the finish
        // shortcut nor the fuel check below runs.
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
                break;
        }

        // The phase test stops this from firing again once the NOBENZ steps are running. From
        // every other phase, FINISH included, two empty tanks replace the step list with NOBENZ
        // and restart at its first step. The comparison is exact, so a tank reading just above 0
        // does not trigger it.
        if (ActiveAircraft.fuelManager.leftQuantity == 0 && ActiveAircraft.fuelManager.rightQuantity == 0 && CurrentStep.levelPhaseID != (int)Phases.NOBENZ) 
        {
            CurrentStep.Stop();
            Steps.Clear();
            Steps.AddRange(nobenz);
            SetStep(0);
        }
    }
}
