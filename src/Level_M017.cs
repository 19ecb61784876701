/*
 * Scripts a crosswind landing with the right main gear set up as damaged: the player lowers the
 * gear, works through repair attempts, and then lands and stops at the airport. createLevelSteps
 * queues the gear, landing, stopping and finish phases and sets the damage values on the
 * aircraft's damage manager. LateUpdate watches the landing step each frame and rebuilds Steps in
 * two cases: when the player lands during the gear phase, or when the stopping phase is reached
 * without that landing step being accomplished.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_M017 : Level_Mission
{
    public enum Phases
    {
        GEAR,
        ATTERRAGGIO,
        STOPPING,
        FINISH
    }

    LevelStep stepAtterraggio;

    LevelPhase gear = new LevelPhase((int)Phases.GEAR);
    LevelPhase atterragio = new LevelPhase((int)Phases.ATTERRAGGIO);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    protected override void InstantiateControls()
    {
        base.InstantiateControls();
        // Runs after the base creates the controls, so the mission opens on panel 5.
        CurrentPanelIndex = 5;
    }

    protected override void Awake()
    {
        // Descriptions are added before base.Awake, in the same order as Phases; StartPotenza and
        // StartSpeed are also set before base.Awake here.
        phaseDescriptions.Add("GEAR");
        phaseDescriptions.Add("ATTERRAGGIO");
        phaseDescriptions.Add("STOPPING");
        phaseDescriptions.Add("FINISH");
        StartPotenza = 0.30f;
        StartSpeed = 100f;
        base.Awake();
    }

    protected override void createLevelSteps()
    {
        gear.Add(new LevelStep(TextMessageEntity.CreateLocalized("m017_msg_01")));
        gear.Add(new LevelStep(TextMessageEntity.CreateLocalized("m017_msg_02", 10.0f), "5_02_ND_MaskAndInfo", "EvidenceWind"));
        gear.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m017_msg_03"), 2,false));
        gear.Add(new LevelStep_FlapsDown(TextMessageEntity.CreateLocalized("m017_msg_04"), 35f, false, "2_Flaps", "down", null));
        gear.Add(new LevelStep_GearDown(TextMessageEntity.CreateLocalized("m017_msg_05"), "2_GearSwitch", "click0", true));

        // The first repair step uses the gear switch with the "clickr" verb as its tutorial
        // target. The second repair step has no tutorial target and is given a 5-second
        // delayFromStart.
        gear.Add(new LevelStep_GearRepair(TextMessageEntity.CreateLocalized("m017_msg_06"), true, "2_GearSwitch", "clickr", null));

        var step = gear.Add(new LevelStep_GearRepair(TextMessageEntity.CreateLocalized("m017_msg_07"), false));
        step.delayFromStart = 5.0f;

        atterragio.Add(new LevelStep(TextMessageEntity.CreateLocalized("m017_msg_08"), "2_Rudder", "slider"));

        // Kept in stepAtterraggio because LateUpdate checks it and, on a restart, rewrites its
        // message and tutorial fields.
        stepAtterraggio = atterragio.Add(new LevelStep_ELLandingAirbaseTutorial(
            (TextMessageEntity)null, RW_Main.Airport.Ident
            ));

        stopping.Add(new LevelStep_ELLandingStopTutorial(
          TextMessageEntity.CreateLocalized("m017_msg_09"), RW_Main.Airport.Ident
          ));

        finish.Add(new LevelStep_Success(
            TextMessageEntity.CreateLocalized("m017_msg_10")));

        // impostiamo il danno al carrello di destra
        ActiveAircraft.damageManager.gear.isCurrentyDamaged = true;
        ActiveAircraft.damageManager.gear.numberOfAttemForRecovery = 3;
        ActiveAircraft.damageManager.gear.probability = 1f;
        ActiveAircraft.damageManager.gear.recoverableProbability = 1f;
        ActiveAircraft.damageManager.gearInvolved = DamagesManager.GearInvolved.Right;


        Steps.AddRange(gear);
        Steps.AddRange(atterragio);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(
             RW_Main.TimeUtc,
             RW_WeatherType.Clear,
             RW_CloudType.Few,
             RW_Main.Airport.Elevation + 1500.0f,
             3.5f,
             190.0f),0);
    }

    void LateUpdate()
    {
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
            return;
        if (isStallInProgress())
            return;

        // A landing while still in the GEAR phase skips the remaining gear steps. The queue
        // becomes a no-gear landing message followed by the stopping and finish phases, started at
        // index 0.
        if (CurrentStep.levelPhaseID == (int)Phases.GEAR && stepAtterraggio.isAccomplished())
        {
            Debug.Log("Atterraggio senza carello");
            CurrentStep.Stop();
            Steps.Clear();
            Steps.Add(new LevelStep(
            TextMessageEntity.CreateLocalized("m017_msg_landnogear")));


            Steps.AddRange(stopping);
            Steps.AddRange(finish);
            SetStep(0);
        }
        // Reaching the stopping phase while stepAtterraggio is not accomplished sends the player
        // back to the landing phase. The step gets a new message, and its tutorial control and
        // verb are cleared, so the restart uses the new message without a tutorial target.
        // atterragio, stopping and finish are then queued again from index 0.
        if (CurrentStep.levelPhaseID == (int)Phases.STOPPING && !stepAtterraggio.isAccomplished())
        {

            Debug.Log("Riparto dal takeoff");
            CurrentStep.Stop();
            Steps.Clear();
            stepAtterraggio.message = TextMessageEntity.CreateLocalized("m017_msg__newland");
            stepAtterraggio.tutorialControlName = null;
            stepAtterraggio.tutorialVerb = null;
            Steps.AddRange(atterragio);
            Steps.AddRange(stopping);
            Steps.AddRange(finish);
            SetStep(0);
        }
    }
}
