/*
 * Builds an engine-failure mission for engine index 1 while in flight at speed 200 and power 0.4.
 * The engine is stopped and restarted twice, and the second stop is given an extra value of 0.010.
 * The player must then bring that engine down to 0.30 with a hint pool. The fire and broken-engine
 * steps are created separately and never added to Steps. LateUpdate polls them every frame during
 * MOTORE and, if either reports not accomplished, replaces the script with a failure message, a
 * four-second wait and a GameOver call.
 */
using UnityEngine;
using System.Collections.Generic;

public class Level_M007 : Level_Mission {

    #region Phases
    public enum Phases {
        MOTORE = 0,
        FINISH = 1,
        /// <summary>
        /// GAMEOVER has the highest ID, so once its steps run, the phase checks in LateUpdate
        /// against FINISH (ID 1) stop matching.
        /// </summary>
        GAMEOVER = 2,
    }
    #endregion

    LevelPhase motore = new LevelPhase((int)Phases.MOTORE);
    LevelPhase finish = new LevelPhase((int)Phases.FINISH);
    LevelPhase gameover = new LevelPhase((int)Phases.GAMEOVER);

    #region overridden
    /// <summary>
    /// Both are polled directly by LateUpdate instead of being run as steps in the sequence.
    /// </summary>
    LevelStep stepFire, stepMotoreRotto;

    protected override void InstantiateControls()
    {
        base.InstantiateControls();
        Manager.instance.showPanelSelector(false, true);
    }


    protected override void Awake() {
        phaseDescriptions.Add("MOTORE");
        phaseDescriptions.Add("FINISH");
        phaseDescriptions.Add("GAMEOVER");

        StartPotenza = 0.4f;
        StartSpeed = 200;

        base.Awake();
    }

    #endregion

    #region LevelSteps
    protected override void createLevelSteps()
    {
        #region Motore
        motore.Add(new LevelStep(TextMessageEntity.CreateLocalized("m007_msg_01")));
        // Engine index 1 is the one damaged, restarted and shut down throughout this phase.
        motore.Add(new LevelStep_DamageMotor(1, LevelStep_DamageMotor.DamageType.Stop));
        motore.Add(new LevelStep(TextMessageEntity.CreateLocalized("m007_msg_02")));
        motore.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m007_msg_03"), (int)RW_ControlManager.PanelsType.HIGH, false));
        motore.Add(new LevelStep(TextMessageEntity.CreateLocalized("m007_msg_04")));
        motore.Add(new LevelStep_EngineOneStart(TextMessageEntity.CreateLocalized("m007_msg_05"), 1));

        motore.Add(new LevelStep(TextMessageEntity.CreateLocalized("m007_msg_06")));
        motore.Add(new LevelStep_DamageMotor(1, LevelStep_DamageMotor.DamageType.Stop, 0.010f));
        motore.Add(new LevelStep(TextMessageEntity.CreateLocalized("m007_msg_07")));
        motore.Add(new LevelStep_EngineOneStart(TextMessageEntity.CreateLocalized("m007_msg_08"), 1));

        motore.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m007_msg_03"), (int)RW_ControlManager.PanelsType.HIGH, false));
        TextMessagePool shutdownMessagesPool = new TextMessagePool(15f, TextMessageEntity.CreateLocalized("m007_msg_10"), TextMessageEntity.CreateLocalized("m007_msg_11"));
        // The engine must be brought down to 0.30, with a 15-second pool of two hint messages.
        motore.Add(new LevelStep_EngineDown(TextMessageEntity.CreateLocalized("m007_msg_09"), 1, 0.30f, "1_Engine2", "down", shutdownMessagesPool));

        motore.Add(new LevelStep(TextMessageEntity.CreateLocalized("m007_msg_12")));
        #endregion

        #region Finish
        finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m007_msg_13")));
        #endregion

        #region GAMEOVER
        // The gameover phase is not added to Steps here. LateUpdate adds it only on failure.
        gameover.Add(new LevelStep_Wait(4));
        gameover.Add(new LevelStep_Do(() =>
										{
										GameOver(Localization.Get("mission_fail_exam")); 
										}));
		#endregion

		// Both steps target engine index 1 and exist only for LateUpdate's per-frame checks.
		stepFire = new LevelStep_EngineFire(TextMessageEntity.CreateLocalized("m007_msg_fire0"),1);
		stepMotoreRotto = new LevelStep_EngineBroked(1);


        Steps.AddRange(motore);
        Steps.AddRange(finish);

        base.createLevelSteps();
    }
    #endregion

    void LateUpdate()
    {
        if (CurrentStep == null)
            return;

        if (isStallInProgress())
        {
            return;
        }

		// The fire check comes first and returns, so at most one failure path runs per frame. The
		// rebuilt list is in phase GAMEOVER (2), which stops both checks afterwards.
		if(!stepFire.isAccomplished() && CurrentStep.levelPhaseID< (int)Phases.FINISH)
		{
			Debug.Log("A fuoco!");
            CurrentStep.Stop();

            Steps.Clear();
            // The failure message is put ahead of the wait and the GameOver call, so the player
            // reads it before the mission ends.
            gameover.Insert(0, new LevelStep(TextMessageEntity.CreateLocalized("m007_msg_fire0")));
            Steps.AddRange(gameover);

			SetStep(0);
			return;
		}

		if(!stepMotoreRotto.isAccomplished() && CurrentStep.levelPhaseID< (int)Phases.FINISH)
		{
			Debug.Log("rotto! isAccomplished " + stepMotoreRotto.isAccomplished() + " CurrentStep.levelPhaseID " + CurrentStep.levelPhaseID + " (int)Phases.FINISH " + (int)Phases.FINISH);

			CurrentStep.Stop();

			Steps.Clear();
			// Same rebuild as the fire branch, but with the broken-engine message in front of the
			// gameover steps.
			gameover.Insert(0, new LevelStep(TextMessageEntity.CreateLocalized("m007_msg_broken")));
			Steps.AddRange(gameover);

			SetStep(0);
			return;
		}
    }

    protected override void LoadWeatherSet() {
        RW_WeatherSet.DynamicWeather = false;
        RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Few,
                                                         RW_Main.Airport.Elevation + 1500f, 0, 0
        ));
    }
}
