/*
 * Builds an in-air approach mission that starts at StartSpeed 250 with full power. The intro
 * reduces throttle, uses the air brake and shows a target speed labelled VLO. The flaps phase
 * lowers flaps to 12.5 and then 25, waits for VLO, lowers the gear and switches the target to
 * VREF. The finish phase runs the landing and reverser tutorials. InstantiateControls hides the
 * target speed widgets until an intro step reveals them. If the aircraft state becomes ATERRA
 * before FINISH, LateUpdate replaces the remaining steps with a two-step landing-stop sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_M004 : Level_Mission {

    #region Phases
    public enum Phases {
        INTRO = 0,
        FLAPS = 1,
        FINISH = 2
    }
    #endregion

    LevelPhase intro = new LevelPhase((int)Phases.INTRO);
    LevelPhase flaps = new LevelPhase((int)Phases.FLAPS);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    #region overridden
    LevelStep stepAfterTakeOff;
    int stepAfterTakeOffIndex;

    /// <summary>
    /// Found under the first panel's Speed child and may stay null. Every use of it is
    /// null-checked.
    /// </summary>
    GUI_ILS_DeltaLabel_Speed vInfo;

    protected override void InstantiateControls()
    {
        base.InstantiateControls();

        Manager.instance.showPanelSelector(false, true);

        // The label is emptied and its widgets hidden until the intro LevelStep_Do sets "VLO".
        RW_NavigationManager.instance.NavigationState.CSpeedLabel = string.Empty;

        var speed = ControlPanels[0].transform.Find("Speed");
        if (speed != null)
        {
            vInfo = speed.GetComponentInChildren<GUI_ILS_DeltaLabel_Speed>();

            if (vInfo != null)
            {
                vInfo.CSpeedLabel.gameObject.SetActive(false);
                vInfo.CSpeedValue.gameObject.SetActive(false);
            }

        }

        // Landing flaps are left to the player, which the flaps phase relies on.
        AutoFlapsLanding = false;
    }


    RW_Airport airport;
    protected override void Awake() {
        phaseDescriptions.Add("INTRO");
        phaseDescriptions.Add("FLAPS");
        phaseDescriptions.Add("FINISH");

        // These values are assigned after base.Awake. The fuel level is therefore also pushed
        // directly into the aircraft's fuel manager.
        base.Awake(); 


        rightFuelStartQuantity = leftFuelStartQuantity = 1;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);

        StartPotenza = 1;
        StartSpeed = 250;
    }

    #endregion

    #region LevelSteps
    protected override void createLevelSteps() {
        #region intro

        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m004_msg_01", 5)));
        intro.Add(new LevelStep_ELThrottleDown(TextMessageEntity.CreateLocalized("m004_msg_02", false), 0.6f, null));

        intro.Add(new LevelStep_Wait(1));

        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m004_msg_03", false), "0_Gear_And_AirBrakeBR", "brake"));
        intro.Add(new LevelStep_Wait(1));
        // Shows the target speed widgets and sets them to VLO from AircraftModel. The later flaps
        // step waits for this same speed.
        intro.Add(new LevelStep_Do(() => {
            if (vInfo != null)
            {
                vInfo.CSpeedLabel.gameObject.SetActive(true);
                vInfo.CSpeedValue.gameObject.SetActive(true);
            }

            RW_NavigationManager.instance.NavigationState.CSpeedLabel = "VLO";
            RW_NavigationManager.instance.NavigationState.CSpeedValue = AircraftModel.VLO;
        }));

        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m004_msg_04", 4)));
        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m004_msg_05", false)));
        #endregion

        #region FLAPS

        flaps.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m004_msg_06", false), (int)RW_ControlManager.PanelsType.FULL, false));
        flaps.Add(new LevelStep_FlapsDown(TextMessageEntity.CreateLocalized("m004_msg_07", false), 12.5f, false, "2_Flaps"));

        // Hides the message shown by the previous step before the 12-second wait.
        flaps.Add(new LevelStep_Do(() => {
            TextMessageEntity.Hide();
        }));

        flaps.Add(new LevelStep_Wait(12));
        flaps.Add(new LevelStep_FlapsDown(TextMessageEntity.CreateLocalized("m004_msg_08", false), 25, false, "2_Flaps"));
        flaps.Add(new LevelStep_ReachSpeed(TextMessageEntity.CreateLocalized("m004_msg_airbrake_sol", false), AircraftModel.VLO, false));
        flaps.Add(new LevelStep_GearDown(TextMessageEntity.CreateLocalized("m004_msg_08", false), "2_GearSwitch"));

        flaps.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m004_msg_09", false), (int)RW_ControlManager.PanelsType.DEFAULT, false));

        // Switches the target speed from VLO to the model's landing speed, labelled VREF, once the
        // gear is down.
        flaps.Add(new LevelStep_Do(() => {
            RW_NavigationManager.instance.NavigationState.CSpeedLabel = "VREF";
            RW_NavigationManager.instance.NavigationState.CSpeedValue = AircraftModel.landingSpeed;
        }));
        #endregion

        #region finish
        finish.Add(new LevelStep_ELLandingAirbaseTutorial(TextMessageEntity.CreateLocalized("m004_msg_10", 8), RW_Main.Airport.Ident));
        finish.Add(new LevelStep_InversoriTutorial(TextMessageEntity.CreateLocalized("m004_msg_11", 8), RW_Main.Airport.Ident));
        var msgFinish = TextMessageEntity.CreateLocalized("m004_msg_12");
        msgFinish.duration = 5f;
        finish.Add(new LevelStep(msgFinish));
        #endregion

        Steps.AddRange(intro);
        Steps.AddRange(flaps);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }
    #endregion

    void LateUpdate()
    {
        // LateUpdate skips every frame while a GUI message is still being processed, as well as
        // during a stall.
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage() )
            return;

        if (isStallInProgress())
        {
            return;
        }

        // Covers the intro and flaps phases only (IDs 0 and 1). A touchdown there drops the rest
        // of the script, including the landing tutorials in finish.
        if (CurrentStep != null && CurrentStep.levelPhaseID < (int)Phases.FINISH)
        {
            if (ActiveAircraft.Stato == eAereoState.ATERRA)
            {
                CurrentStep.Stop();
                Steps.Clear();
                // These are new step objects that belong to no phase list. Steps then holds
                // exactly these two, and SetStep(0) starts the first.
                Steps.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m004_msg_speed_landing_01", false), RW_Main.Airport.Ident));
                Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m004_msg_speed_landing_02")));

                SetStep(0);
            }
        }
    }

    protected override void LoadWeatherSet() {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Few,
                                                         RW_Main.Airport.Elevation + 1500f, 0, 0
        ));
    }
}
