/*
 * Runs a landing mission in which the flaps are damaged at the start. createLevelSteps fills four
 * phase lists and queues them into Steps in enum order. LateUpdate watches two saved step
 * references and rebuilds Steps to jump ahead. If flapsBrk is accomplished during FLAPS, play
 * moves to stopping. If stopStep is accomplished before stopping, play goes straight to the
 * finish. A one-time block also hides the speed cue.
 */
using System.Collections.Generic;
using UnityEngine;

public class Level_M027 : Level_Mission
{
    #region Phases
    public enum Phases
    {
        INTRO,
        FLAPS,
        STOPPING,
        FINISH
    }

    /// <summary>
    /// Saved so LateUpdate can check, while still in INTRO or FLAPS, whether the landing stop was
    /// already accomplished.
    /// </summary>
    private LevelStep stopStep;
    /// <summary>
    /// Saved so LateUpdate can cut the FLAPS phase short as soon as this alarm wait is
    /// accomplished.
    /// </summary>
    private LevelStep flapsBrk;
    private LevelPhase intro = new LevelPhase((int)Phases.INTRO);
    private LevelPhase flaps = new LevelPhase((int)Phases.FLAPS);
    private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    private LevelPhase finish = new LevelPhase((int)Phases.FINISH);
    #endregion Phases

    /// <summary>
    /// Set once the speed cue has been hidden, so that block in LateUpdate runs at most once per
    /// level instance.
    /// </summary>
    private bool gearDown = false;

    #region Initialitazion

    protected override void Awake()
    {
        // Names go in enum order and are added before base.Awake() runs, so they are already
        // present when it runs.
        phaseDescriptions.Add("INTRO");
        phaseDescriptions.Add("FLAPS");
        phaseDescriptions.Add("STOPPING");
        phaseDescriptions.Add("FINISH");
        base.Awake();

        StartPotenza = 0.9f; //Throttle
        // For example, a MaxSpeed of 300 starts the aircraft at 255.
        StartSpeed = ActiveAircraft.MaxSpeed * 0.85f; //Initial speed

        rightFuelStartQuantity = leftFuelStartQuantity = 0.25f;
        ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
    }

    protected override void createLevelSteps()
    {
        #region INTRO

        //Breaks the flaps
        intro.Add(new LevelStep_Damage("flaps", 0.0f, 1.0f, 1, 1, 1.0f)); //Flaps

        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m027_msg_01")));
        intro.Add(new LevelStep_Wait(2.0f));
        intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m027_msg_02")));
        intro.Add(new LevelStep_Wait(7.0f));

        #endregion INTRO

        #region FLAPS

        flaps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m027_msg_03")));
        flaps.Add(new LevelStep_Wait(4.0f));

        flaps.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m027_msg_04", false), 2, false));

        flaps.Add(new LevelStep_FlapsSlider(TextMessageEntity.CreateLocalized("m027_msg_04", false), 40f, "2_Flaps", "down"));

        flapsBrk = flaps.Add(new LevelStep_WaitFail(null, GUI_Alarm_Manager.ALR_FLAPS));

        #endregion FLAPS

        #region STOPPING

        stopping.Add(new LevelStep(TextMessageEntity.CreateLocalized("m027_msg_05")));
        stopping.Add(new LevelStep(TextMessageEntity.CreateLocalized("m027_msg_06")));
        stopping.Add(new LevelStep_Wait(1.0f));

        // Treats VRef as metres per second and converts it to knots (1 kn = 0.514444 m/s), then
        // adds 25. For example, VRef 70 gives 136.07 + 25 = 161.07. That is shown as "161",
        // because N0 drops decimals and adds group separators.
        string vRefStr = ((ActiveAircraft.VRef / 0.514444f) + 25).ToString("N0");

        stopping.Add(new LevelStep_ELLandingAirbaseTutorial(TextMessageEntity.CreateLocalized("m027_msg_06b", false, vRefStr),
                     RW_Main.Airport.Ident));

        stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(null, RW_Main.Airport.Ident));

        #endregion STOPPING

        #region FINISH

        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m027_msg_07")));

        #endregion FINISH

        // The phase objects stay alive after this, because LateUpdate clears Steps and refills it
        // from them.
        Steps.AddRange(intro);
        Steps.AddRange(flaps);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);
    }

    #endregion Initialitazion

    private void LateUpdate()
    {
        if (CurrentStep == null) return;

        if (isStallInProgress()) return;

        // Phase ids 0 and 1 are INTRO and FLAPS. If the landing stop is already done, every
        // remaining step is dropped and only the finish phase runs from its first step.
        if ((int)CurrentStep.levelPhaseID < 2 && stopStep.isAccomplished())
        {
            CurrentStep.Stop();
            Steps.Clear();
            Steps.AddRange(finish);
            SetStep(0);
        }

        // While in FLAPS, the flap steps are abandoned and the list restarts with a 3-second wait,
        // followed by stopping and finish.
        if ((int)CurrentStep.levelPhaseID == 1 && flapsBrk.isAccomplished())
        {
            CurrentStep.Stop();
            Steps.Clear();
            Steps.Add(new LevelStep_Wait(3.0f));
            Steps.AddRange(stopping);
            Steps.AddRange(finish);
            SetStep(0);
        }

        // This runs on the first frame the gear state is anything but DOWN. It blanks the
        // navigation speed label and hides the label and value under the "Speed" child of the
        // first control panel. Any part that is not found is skipped.
        if (!gearDown && ActiveAircraft.LandingGearState != eGearState.DOWN)
        {
            RW_NavigationManager.instance.NavigationState.CSpeedLabel = string.Empty;

            Transform _panel = ControlPanels[0].transform.Find("Speed");
            if (_panel != null)
            {
                var _delta = _panel.GetComponentInChildren<GUI_ILS_DeltaLabel_Speed>();
                if (_delta != null)
                {
                    _delta.CSpeedLabel.gameObject.SetActive(false);
                    _delta.CSpeedValue.gameObject.SetActive(false);
                }
            }

            gearDown = true;
        }
    }

    protected override void LoadWeatherSet()
    {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Broken,
                                                          1800f, 0.0f, 0), 0.0f);
    }
}
