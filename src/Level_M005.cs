/*
 * Builds a takeoff mission in three stages. Preparation lowers flaps to 12.5 on the full panel.
 * Decollo sets throttle to 0.999, shows a VR target speed, waits for takeoff, then raises the gear
 * and flaps. Automatic takeoff flaps are switched off so the player sets them. createLevelSteps
 * stores the index of the gear-up step. LateUpdate uses that index to jump straight to
 * post-takeoff steps if the aircraft state reads ATERRA during the earlier ones, inserting two
 * extra messages first.
 */
using UnityEngine;

public class Level_M005 : Level_Mission {

    #region Phases
    public enum Phases {
        INTRO = 0,
        PREPARAZIONE = 1,
        DECOLLO = 2,
        FINISH = 3
    }
    #endregion

    LevelPhase intro = new LevelPhase((int)Phases.INTRO);
    LevelPhase preparazione = new LevelPhase((int)Phases.PREPARAZIONE);
    LevelPhase decollo = new LevelPhase((int)Phases.DECOLLO);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    #region overridden
    /// <summary>
    /// The gear-up step and its index in Steps. The index is computed once after Steps is
    /// assembled, and LateUpdate uses it both as a bound and as an insertion point.
    /// </summary>
    LevelStep stepAfterTakeOff;
    int stepAfterTakeOffIndex;

    GUI_ILS_DeltaLabel_Speed vInfo;

    protected override void InstantiateControls()
    {
        base.InstantiateControls();

        Manager.instance.showPanelSelector(false, true);

        // The target speed is blanked and its widgets hidden until the decollo LevelStep_Do fills
        // them with VR.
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

        AutoFlapsTakeOff = false;
    }


    protected override void Awake() {
        phaseDescriptions.Add("INTRO");
        phaseDescriptions.Add("PREPARAZIONE");
        phaseDescriptions.Add("DECOLLO");
        phaseDescriptions.Add("FINISH");

        base.Awake(); 
    }

    #endregion

    #region LevelSteps
    protected override void createLevelSteps() {
        #region intro

        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m005_msg_01")));

        intro.Add(new LevelStep_Wait(1));
        #endregion

        #region Preparazione

        preparazione.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m005_msg_02"), (int)RW_ControlManager.PanelsType.FULL, false));

        TextMessagePool flapsPool = new TextMessagePool(14f, TextMessageEntity.CreateLocalized("msg_mss_01_flap_sol_a"), TextMessageEntity.CreateLocalized("msg_mss_01_flap_sol_b"));
        // The flaps step is given a 14-second pool of two hint messages in addition to its main
        // message.
        preparazione.Add(new LevelStep_FlapsDown(TextMessageEntity.CreateLocalized("m005_msg_03"), 12.5f, true, "2_Flaps", "down", flapsPool));

        preparazione.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m005_msg_04", false), (int)RW_ControlManager.PanelsType.DEFAULT, false));
        #endregion

        #region decollo

        TextMessagePool maxTrustPool = new TextMessagePool(14f, TextMessageEntity.CreateLocalized("msg_mss_01_maxpower_sol_a"), TextMessageEntity.CreateLocalized("msg_mss_01_maxpower_sol_b"));
        // Throttle must reach 0.999, with a 14-second pool of two hint messages.
        decollo.Add(new LevelStep_ELThrottleUp(TextMessageEntity.CreateLocalized("m005_msg_05"), 0.999f, "0_Throttle", "up", maxTrustPool));
        decollo.Add(new LevelStep_Do(() => {

            if (vInfo != null)
            {
                vInfo.CSpeedLabel.gameObject.SetActive(true);
                vInfo.CSpeedValue.gameObject.SetActive(true);
            }

            // The target speed comes from ActiveAircraft.VR, the same value used for the knots
            // text below.
            RW_NavigationManager.instance.NavigationState.CSpeedLabel = "VR";
            RW_NavigationManager.instance.NavigationState.CSpeedValue = ActiveAircraft.VR;
        }));

        decollo.Add(new LevelStep(TextMessageEntity.CreateLocalized("m005_msg_06")));

        // VR is divided by 0.514444, the number of m/s in one knot, and rounded for the message.
        // For example, a VR of 61.7 m/s becomes "120".
        string vr = Mathf.Round(ActiveAircraft.VR / 0.514444f).ToString();
        decollo.Add(new LevelStep_TakeOff(TextMessageEntity.CreateLocalized("m005_msg_07", vr)));

        // Gear-up directly follows TakeOff in decollo. The TakeOff step therefore sits at
        // stepAfterTakeOffIndex - 1 in Steps.
        stepAfterTakeOff = decollo.Add(new LevelStep_GearUp(TextMessageEntity.CreateLocalized("m005_msg_08", false)));

        decollo.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m005_msg_09", false), (int)RW_ControlManager.PanelsType.FULL, false));
        TextMessagePool upPool = new TextMessagePool(14f,
                                                     TextMessageEntity.CreateLocalized("msg_mss_01_flapoff_sol_a"),
                                                     TextMessageEntity.CreateLocalized("msg_mss_01_flapoff_sol_b")
                                                    );
        decollo.Add(new LevelStep_FlapsUp(TextMessageEntity.CreateLocalized("m005_msg_10"),  "2_Flaps", "up", upPool));
        #endregion

        #region finish
        var msg = TextMessageEntity.CreateLocalized("m005_msg_11", 8);
        finish.Add(new LevelStep(msg));
        #endregion

        Steps.AddRange(intro);
        Steps.AddRange(preparazione);
        Steps.AddRange(decollo);
        Steps.AddRange(finish);

        // Computed before base.createLevelSteps runs, from the list as assembled here.
        stepAfterTakeOffIndex = Steps.IndexOf(stepAfterTakeOff);

        base.createLevelSteps();
    }
    #endregion

    void LateUpdate()
    {
        if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
            return;

        if (isStallInProgress())
        {
            return;
        }

        // The check covers index 1 up to two before gear-up, so neither the first step nor the
        // TakeOff step itself triggers the jump.
        if (CurrentStepIndex > 0 && CurrentStepIndex < stepAfterTakeOffIndex - 1)
        {
            if (ActiveAircraft.Stato == eAereoState.ATERRA)
            {
                CurrentStep.Stop();
                // Both inserts use the same index, so the second ends up first. The order becomes
                // the selftakeoff message, then the panel change, then the gear-up step, and
                // SetStep starts at the message.
                Steps.Insert(stepAfterTakeOffIndex,new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("msg_mss_01_selftakeoff_panel2"), (int)RW_ControlManager.PanelsType.FULL, false));
                Steps.Insert(stepAfterTakeOffIndex, new LevelStep(TextMessageEntity.CreateLocalized("msg_mss_01_selftakeoff")));
                SetStep(stepAfterTakeOffIndex);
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
