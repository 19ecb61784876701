/*
 * Scripts a guided emergency flight. InstantiateControls trims the control panel, and StartMission
 * locks the controls and sets the aircraft's attitude. createLevelSteps then fills eight
 * LevelPhase lists and appends seven of them to Steps, in an order that differs from their
 * numbers. Each frame, LateUpdate checks for touchdown: if the aircraft reaches ATERRA before
 * phase 7, it replaces Steps with the stopping steps alone and restarts at index 0. From phase 7
 * on, it holds airbrake and reversers at full. OnPanelSelect overrides the panel choice during
 * phases 2 and 4.
 */
using UnityEngine;

public class Level_M000 : Level_Mission
{
	/// <summary>
	/// These values match the numbers passed to the LevelPhase fields below, but LateUpdate and
	/// OnPanelSelect compare levelPhaseID with the raw numbers 7, 2 and 4, so renumbering must
	/// change those checks too.
	/// </summary>
	public enum Phases
	{
		INTRO = 0,
		GUASTO = 1,
		SOTTOSISTEMI = 2,
		CHIUDISIST = 3,
		MOTORI = 4,
		VIRATA = 5,
		ATTERRAGGIO = 6,
		STOPPING = 7
	}

	private LevelPhase intro = new LevelPhase(0);

	private LevelPhase guasto = new LevelPhase(1);

	private LevelPhase sottosistemi = new LevelPhase(2);

	private LevelPhase chiudisist = new LevelPhase(3);

	private LevelPhase motori = new LevelPhase(4);

	private LevelPhase virata = new LevelPhase(5);

	private LevelPhase atterragio = new LevelPhase(6);

	/// <summary>
	/// This phase is not appended to Steps at build time; LateUpdate installs it alone once the
	/// aircraft is on the ground.
	/// </summary>
	private LevelPhase stopping = new LevelPhase(7);

	private GameObject tutorialDirection;

	protected override void InstantiateControls()
	{
		base.InstantiateControls();
		InstantiateTutorial("Tutorial_Roll_And_Pitch");
		tutorialDirection = InstantiateTutorial("Tutorial_Direction");
		base.AutoFlapsTakeOff = true;
		base.AutoFlapsLanding = true;
		Manager.instance.showPanelSelector(false, false);
		// Each child of the first panel with neither a KeyBinder nor a JoyBinder is switched off,
		// so only children carrying a binding component stay active.
		for (int i = 0; i < base.ControlPanels[0].transform.childCount; i++)
		{
			Transform child = base.ControlPanels[0].transform.GetChild(i);
			if (child.GetComponent<KeyBinder>() == null && child.GetComponent<JoyBinder>() == null)
			{
				child.gameObject.SetActive(false);
			}
		}
		Manager.instance.AlarmButton.SetActive(false);
		Manager.instance.ViewButton.SetActive(false);
		InputManager.ActiveInputManager.Potenza = 0.9f;
	}

	public override void StartMission()
	{
		// The controls stay locked through the intro and panel steps and are released only by the
		// first Do step of the VIRATA phase.
		base.ActiveAircraft.ControlsDisabled = true;
		base.StartMission();
		// Pitch becomes 3 degrees and heading turns 1.8 degrees from where base.StartMission left
		// it; roll is kept.
		base.ActiveAircraft.transform.eulerAngles = new Vector3(3f, base.ActiveAircraft.transform.eulerAngles.y + 1.8f, base.ActiveAircraft.transform.eulerAngles.z);
	}

	protected override void createLevelSteps()
	{
		//////////////////////////////// INTRO /////////////////////////////////
		intro.Add(new LevelStep_Do(delegate
		{
			CameraTouch.instance.InteractionEnabled = false;
		}));
		intro.Add(new LevelStep_Wait(1f));
		intro.Add(new LevelStep_Do(delegate
		{
			InputManager.ActiveInputManager.SetFlapTo(40f); //imposta flap al 40%
			InputManager.ActiveInputManager.AnimLandingGearDown(); //abbassa carrelli di atterraggio
			Level.ActiveLevel.ActiveAircraft.fuelManager.rightQuantity /= 10f; //divide per 10 quantitativo serbatoio destro di carburante
		}));
		intro.Add(new LevelStep_Wait(2f));
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_01")));

		//////////////////////////////// SOTTOSISTEMI /////////////////////////////////
		LevelStep step_ELChangePanel = new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m000_msg_02", _hideAtEnd: true), 4, true);
		step_ELChangePanel.pauseWithDarkBGOnExecute = true;
		sottosistemi.Add(step_ELChangePanel);
		sottosistemi.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_03a", 3f)));
		///////// Chiudi i sottosistemi di tutti i motori e così evita il panel selector
		chiudisist.Add(new LevelStep_Do((LevelStep_Do.StepAction)delegate
		{
			Manager.instance.showPanelSelector(false, false);
			Level.ActiveLevel.CurrentPanelIndex = 0;	
		}));
		chiudisist.Add(new LevelStep_Wait(0.5f));
		/////////// HUD Pannello Motori //////////////
		LevelStep step_ELChangePanel_motori = new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m000_msg_04", _hideAtEnd: true), 1, true);
		step_ELChangePanel_motori.pauseWithDarkBGOnExecute = true;
		motori.Add(step_ELChangePanel_motori);
		//////////////////////////////// GUASTO /////////////////////////////////
		guasto.Add(new LevelStep_Do((LevelStep_Do.StepAction)delegate
		{
			Manager.instance.showPanelSelector(false, false);
		}));
		guasto.Add(new LevelStep_DamageMotor(1, LevelStep_DamageMotor.DamageType.ExplodeDontDie, 0f)); // damage to engine 1 with explosoin
		guasto.Add(new LevelStep_Wait(1.5f));
		guasto.Add(new LevelStep_Do((LevelStep_Do.StepAction)delegate
		{
			Level.ActiveLevel.CurrentPanelIndex = 0;
		}));

		//////////////////////////////////////////////////////////////// VIRATA ///////////////////////////////////////////////
		virata.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_05")));
		virata.Add(new LevelStep_Do(delegate
		{
			Manager.instance.showPanelSelector(false, false);
			tutorialDirection.SetActive(true);
			Level.ActiveLevel.CurrentPanelIndex = 0;
			Level.ActiveLevel.ActiveAircraft.ControlsDisabled = false;
			InputManager.ActiveInputManager.SetCalibration();
		}));
		// Six steps alternate the pitch_help and rotate_help highlights with the same localized
		// text; only the last one passes true as its third argument.
		virata.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_06",1.33f,false), "Tutorial_Roll_And_Pitch", "pitch_help"));
        virata.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_06", 1.33f, false), "Tutorial_Roll_And_Pitch", "rotate_help"));
        virata.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_06", 1.33f, false), "Tutorial_Roll_And_Pitch", "pitch_help"));
        virata.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_06", 1.33f, false), "Tutorial_Roll_And_Pitch", "rotate_help"));
        virata.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_06", 1.33f, false), "Tutorial_Roll_And_Pitch", "pitch_help"));
		virata.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_06", 1.33f, true), "Tutorial_Roll_And_Pitch", "rotate_help"));
		virata.Add(new LevelStep_Do((LevelStep_Do.StepAction)delegate
		{
			// Engine index 1 is the one damaged in the GUASTO steps.
			Level.ActiveLevel.ActiveAircraft.goEngineManager[1].FakeRepairEngine(); // Anticipa il ripristino del motore prima dell'atterraggio.
			InputManager.ActiveInputManager.Potenza = 0.5f;
		}));

		///////////////////////////////////////////////ATTERRAGGIO ////////////////////////////////
		atterragio.Add(new LevelStep_LiveLanding());

		atterragio.Add(new LevelStep_Do(delegate
		{
			tutorialDirection.SetActive(false);
		}));

		stopping.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_07")));
		stopping.Add(new LevelStep_LiveLanding());
		stopping.Add(new LevelStep(TextMessageEntity.CreateLocalized("m000_msg_08")));

        // The appended phase order is 0, 2, 3, 4, 1, 5, 6, so GUASTO plays after MOTORI and
        // levelPhaseID does not rise steadily through the list.
        Steps.AddRange(intro);
        Steps.AddRange(sottosistemi);
        Steps.AddRange(chiudisist);
        Steps.AddRange(motori);
        Steps.AddRange(guasto);
        Steps.AddRange(virata);
		Steps.AddRange(atterragio);
	}

	protected override void LoadWeatherSet()
	{
		RW_WeatherSet.DynamicWeather = false;
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Few, 700f));
	}

	private void LateUpdate()
	{
		// Nothing is checked while there is no step, a GUI message is in progress or a stall is in
		// progress, so a touchdown at such a moment is handled in a later frame.
		if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
		{
			return;
		}
		if (isStallInProgress())
		{
			return;
		}
		else if (CurrentStep.levelPhaseID < 7)
		{
			// Reaching ATERRA in any earlier phase stops the running step and drops all remaining
			// steps in favour of the stopping list.
			if (ActiveAircraft.Stato == eAereoState.ATERRA)
			{
				CurrentStep.Stop();
				Steps = new System.Collections.Generic.List<LevelStep>();
				Steps.AddRange(stopping);
				SetStep(0);
			}
		}
		else
		{
			// From phase 7 on, this runs every frame and overrides whatever airbrake and reverser
			// values the player sets.
			InputManager.ActiveInputManager.Airbrake = 1f;
			InputManager.ActiveInputManager.Inversori = 1f;
		}
	}

	protected override void OnPanelSelect(int panelIndex)
	{
		// The panelIndex argument is ignored: phase 2 forces panel 4, phase 4 forces panel 1, and
		// every other phase does nothing here.
		if (CurrentStep.levelPhaseID == 2)
		{
			Level.ActiveLevel.CurrentPanelIndex = 4;
		}
		else if (CurrentStep.levelPhaseID == 4)
		{
			Level.ActiveLevel.CurrentPanelIndex = 1;
		}
	}
}
