/*
 * Builds a landing mission that puts the aircraft in the air at speed 100 with power 0.4. It then
 * lowers the gear and runs a landing tutorial, a stopping tutorial and a success step.
 * stepAtterraggio is the landing tutorial step. LateUpdate polls it while the first phase is
 * current, and once it completes LateUpdate swaps Steps for a fresh list holding only the stopping
 * and finish phases.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_M006 : Level_Mission {

    #region Phases
    public enum Phases {
        ATTERRAGGIO = 0,
        STOPPING = 1,
        FINISH = 2,
    }
    #endregion

    LevelPhase atterragio = new LevelPhase((int)Phases.ATTERRAGGIO);
    LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);

    #region overridden
    /// <summary>
    /// The landing tutorial step, kept so LateUpdate can detect completion while it is still the
    /// current step.
    /// </summary>
    LevelStep stepAtterraggio;

    protected override void InstantiateControls()
    {
        base.InstantiateControls();
        Manager.instance.showPanelSelector(false, true);
    }


    protected override void Awake() {
        phaseDescriptions.Add("ATTERRAGGIO");
        phaseDescriptions.Add("STOPPING");
        phaseDescriptions.Add("FINISH");

        base.Awake();

        StartPotenza = 0.4f;
        StartSpeed = 100f;
        // Applied after base.Awake directly to the aircraft's speed and the input manager's power,
        // not only to the Start fields.
        ActiveAircraft.Velocita = StartSpeed;
        InputManager.ActiveInputManager.Potenza = StartPotenza;
    }

    #endregion

    #region LevelSteps
    protected override void createLevelSteps() {
        #region Atterraggio
        atterragio.Add(new LevelStep(TextMessageEntity.CreateLocalized("m006_msg_01")));
        atterragio.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m006_msg_02"), (int)RW_ControlManager.PanelsType.FULL, false));
        atterragio.Add(new LevelStep_GearDown(TextMessageEntity.CreateLocalized("m006_msg_03")));

        stepAtterraggio = atterragio.Add(new LevelStep_ELLandingAirbaseTutorial(TextMessageEntity.CreateLocalized("m006_msg_04"), RW_Main.Airport.Ident));
        #endregion

        #region Stopping
        stopping.Add(new LevelStep_ELLandingStopTutorial(TextMessageEntity.CreateLocalized("m006_msg_05"), RW_Main.Airport.Ident, null, null, null));
        #endregion

        #region Finish
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m006_msg_06")));
        #endregion

        Steps.AddRange(atterragio);
        Steps.AddRange(stopping);
        Steps.AddRange(finish);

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

        // Only the ATTERRAGGIO phase (ID 0) qualifies. After the swap the current step belongs to
        // STOPPING, so this branch runs once.
        if (CurrentStep.levelPhaseID < (int)Phases.STOPPING )
        {

            if (stepAtterraggio.isAccomplished())
            {
                Debug.Log("Atterrato avvio gli step di stop");

                CurrentStep.Stop();

                // A new list object replaces Steps instead of clearing the old one. Any other
                // reference to the previous list keeps its contents.
                Steps = new List<LevelStep>();
                Steps.AddRange(stopping);
                Steps.AddRange(finish);

				SetStep(0);

            }
        }
    }

    protected override void LoadWeatherSet() {
        RW_WeatherSet.DynamicWeather = false;
        // No clouds here, with a base elevation offset of 700 instead of 1500.
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.None,
                                                         RW_Main.Airport.Elevation + 700f, 0, 0
        ));
    }
}
