/*
 * Scripts a mission with a damaged left landing gear: Awake sets StartPotenza, StartSpeed and 0.4
 * fuel in each tank, createLevelSteps damages the gear and queues the GEAR, STOPPING and FINISH
 * phases in that order, and LoadWeatherSet fixes clear weather with cloud 1500 above the airport
 * elevation. LateUpdate runs every frame, and while the current step belongs to GEAR it jumps
 * straight to the finish phase once the kept stopping step reports accomplished.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M020 : Level_Mission
{
    public enum Phases
    {
        GEAR,
        STOPPING,
        FINISH,
    };

    private LevelStep stopStep;

    private LevelPhase gear = new LevelPhase((int)Phases.GEAR);
    private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    private LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    protected override void Awake()
    {
        base.Awake();
        StartPotenza = 0.5f;
        StartSpeed = 150f;
        rightFuelStartQuantity = leftFuelStartQuantity = 0.4f;
        // Both start fields are written before the call, so the fuel manager gets the same pair
        // the level stores, and the two tanks start equal.
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    protected override void createLevelSteps()
    {
        gear.Add(new LevelStep(TextMessageEntity.CreateLocalized("m020_msg_01")));
        // The gear damage is set while the steps are being built, before any step runs, so the
        // gear steps below meet a gear that is already damaged, with recovery probability 0 and
        // 9999 attempts.
        ActiveAircraft.damageManager.gear.isCurrentyDamaged = true;
        ActiveAircraft.damageManager.gear.numberOfAttemForRecovery = 9999;
        ActiveAircraft.damageManager.gear.recoverableProbability = 0;
        ActiveAircraft.damageManager.gearInvolved = DamagesManager.GearInvolved.Left;
        gear.Add(new LevelStep_GearDown(TextMessageEntity.CreateLocalized("m020_msg_04"), true));
        gear.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m020_msg_05", false), 2, false));
        gear.Add(new LevelStep_GearRepair(
                     TextMessageEntity.CreateLocalized("m020_msg_05", false), true, "2_GearSwitch", "clickl",
                     new TextMessagePool(10, TextMessageEntity.CreateLocalized("msg_mss_20_gear_sola"), TextMessageEntity.CreateLocalized("msg_mss_20_gear_solb"))));
        gear.Add(new LevelStep_Wait(2f));
        gear.Add(new LevelStep(TextMessageEntity.CreateLocalized("m020_msg_06")));
        gear.Add(new LevelStep(TextMessageEntity.CreateLocalized("m020_msg_07")));
        gear.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m020_msg_08"), 4, false));
        gear.Add(new LevelStep(TextMessageEntity.CreateLocalized("m020_msg_09")));
        gear.Add(new LevelStep_Defuel(TextMessageEntity.CreateLocalized("m020_msg_10"), FuelManager.TankPosition.Left, 0.07f));

        // landing_base
        stopping.Add(new LevelStep_ELLandingAirbaseTutorial(TextMessageEntity.CreateLocalized("m020_msg_11"), RW_Main.Airport.Ident));
        // Add hands back the step it stored, and the reference is kept so LateUpdate can poll it
        // whatever list Steps holds at the time.
        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m020_msg_12"), RW_Main.Airport.Ident));
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m020_msg_13")));

        Steps.AddRange(gear);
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
        if (CurrentStep == null  ||  Manager.instance.GUIMessage.isProcessingAMessage())
            return;

        if (isStallInProgress())
            return; // stallo in corso no check

        switch ((Phases)CurrentStep.levelPhaseID)
        {
            case Phases.GEAR:
                if (stopStep.isAccomplished())
                {
                    CurrentStep.Stop();
                    // The list is cleared and refilled with finish alone, so SetStep(0) starts the
                    // success step and the rest of GEAR and STOPPING is dropped.
                    Steps.Clear();
                    Steps.AddRange(finish);
                    SetStep(0);
                }
                break;
        }
    }
}
