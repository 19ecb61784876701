/*
 * Builds a takeoff-and-turn mission. It lowers the aircraft's power values, places the second
 * flight point ahead of the aircraft and trims the control panel. createLevelSteps adds steps
 * straight into Steps. Steps for the calibration dialogue and the roll-and-pitch helper are added
 * only when the PlayFab server is initialized and reports tutorial mode. LateUpdate keeps pitch at
 * zero while speed is below VR.
 */
using UnityEngine;

public class Level_M001 : Level_Mission
{
	private UIContent calibratePopUp;

	private SingleControlManager tutorialRollAndPitch;

	private GameObject tutorialDirection;

	protected override void createFlightPointTargets()
	{
		base.createFlightPointTargets();
		// The point 3000 to the left, 1000 up and 15000 ahead in the aircraft's local space (x
		// right, y up, z forward) is converted to coordinates; only latitude and longitude go into
		// the second flight point.
		RW_Coordinate rW_Coordinate = RW_WorldManager.instance.CoordsFromWorldPosition(ActiveAircraft.transform.TransformPoint(-3000f, 1000f, 15000f));
		RW_Main.Flight.FlightPath[1].Latitude = rW_Coordinate.Latitude;
		RW_Main.Flight.FlightPath[1].Longitude = rW_Coordinate.Longitude;
	}

	protected override void InstantiateControls()
	{
		base.InstantiateControls();
		GameObject gameObject = InstantiateTutorial("Tutorial_Roll_And_Pitch");
		tutorialRollAndPitch = gameObject.GetComponent<SingleControlManager>();
		tutorialDirection = InstantiateTutorial("Tutorial_Direction");
		base.AutoFlapsTakeOff = true;
		base.AutoFlapsLanding = true;

		// Inside the gear and airbrake control, the Thumb and the first child of Background and of
		// Checkmark are hidden before the loop below hides every panel child without a binder.
		Transform transform = base.ControlPanels[0].transform.Find("Gear_And_AirBrakeBR");
		transform.transform.Find("Thumb").gameObject.SetActive(false);
		transform.transform.Find("Background").GetChild(0).gameObject.SetActive(false);
		transform.transform.Find("Checkmark").GetChild(0).gameObject.SetActive(false);
		Manager.instance.showPanelSelector(false, false);
		for (int i = 0; i < base.ControlPanels[0].transform.childCount; i++)
		{
			Transform child = base.ControlPanels[0].transform.GetChild(i);
			if (child.GetComponent<KeyBinder>() == null && child.GetComponent<JoyBinder>() == null)
			{
				child.gameObject.SetActive(false);
			}
		}
		InputManager.ActiveInputManager.SetFlapTo(15f);
	}

	public override void InitMission()
	{
		base.InitMission();
		ActiveAircraft.MaxPower = 44000f;
		// Example: 44000 * 1.85 gives a corrected maximum of 81400.
		ActiveAircraft.MaxPowerCorrected = ActiveAircraft.MaxPower * 1.85f;
		ActiveAircraft.limitAsseV = 352f;
	}

	protected void LateUpdate()
	{
		// While speed is under VR and Stato is not 0, pitch is reset to 0 each frame with heading
		// and roll kept, so the nose cannot rise early.
		if (ActiveAircraft.Velocita < ActiveAircraft.VR && ActiveAircraft.Stato != 0)
		{
			ActiveAircraft.transform.eulerAngles = new Vector3(0f, ActiveAircraft.transform.eulerAngles.y, ActiveAircraft.transform.eulerAngles.z);
		}
	}

	/// <summary>
	/// This is the callback for the calibration dialogue shown in tutorial mode: it calibrates the
	/// input, then resumes the level that the dialogue step paused.
	/// </summary>
	private void OnCalibrateClick()
	{
		InputManager.ActiveInputManager.SetCalibration();
		SetResumed();
	}

	private void DisableTutorial()
	{
		tutorialRollAndPitch.gameObject.SetActive(false);
	}

	protected override void createLevelSteps()
	{
		//level steps come lista di step
		Steps.Add(new LevelStep_Wait(0.5f));
		string str_pitch_help = null;
		string str_rotate_help = null;
		string tutorial = null;
		// The && keeps serverPlayFab from being read when the server is not initialized.
		bool isTutorial = ApplicationContext.current.isServerPlayfabInitialized && ApplicationContext.current.serverPlayFab.isTutorial;
		if (isTutorial)
		{
			tutorial = "Tutorial_Roll_And_Pitch";
			str_pitch_help = "pitch_help";
			str_rotate_help = "rotate_help";
			Steps.Add(new LevelStep_Do(delegate
			{
				SetPaused(false, true);
				string[] messages = new string[1]{ Localization.Get("m001_msg_calibrate") };
				ApplicationContext.current.ui.ShowDialogues(messages, 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, OnCalibrateClick);
			}));
		}
		Steps.Add(new LevelStep_Wait(1f));
		Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m001_msg_01")));
		Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m001_msg_02"), "0_Speed", "Value"));
		Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m001_msg_03"), "0_Altitude", "Value"));
		Steps.Add(new LevelStep_ELThrottleUp(TextMessageEntity.CreateLocalized("m001_msg_04", _hideAtEnd: true), 0.999f, "0_Throttle", "up", new TextMessagePool(10f, new TextMessageEntity[2]
		{
			TextMessageEntity.CreateLocalized("msg_mss_01_maxpower_sol_a"),
			TextMessageEntity.CreateLocalized("msg_mss_01_maxpower_sol_b")
		})));
		Steps.Add(new LevelStep_Do(delegate
		{
			InputManager.ActiveInputManager.SetCalibration();
		}));
		// VR in m/s is divided by 0.514444 (m/s per knot) and rounded, e.g. 77.17 gives "150"; the
		// value is fixed when the steps are built.
		string arg = Mathf.RoundToInt(ActiveAircraft.VR / 0.514444f).ToString();
		Steps.Add(new LevelStep_ReachSpeed(TextMessageEntity.CreateLocalized("m001_msg_05", new string[1]
		{
			arg
		}), ActiveAircraft.VR, "0_Speed", "pulse"));
		if (isTutorial)
		{
			Steps.Add(new LevelStep_Do(delegate
			{
				tutorialRollAndPitch.gameObject.SetActive(true);
				tutorialRollAndPitch.Evidence(str_pitch_help);
			}));
		}
		Steps.Add(new LevelStep_TakeOff(TextMessageEntity.CreateLocalized("m001_msg_06"), 300f, 18.288f));
		Steps.Add(new LevelStep_Do(delegate
		{
			// Invoke finds DisableTutorial by name after 1.5 seconds, so renaming that method
			// breaks this without a compile error.
			Invoke("DisableTutorial", 1.5f);
		}));
		Steps.Add(new LevelStep_ReachAltitude(TextMessageEntity.CreateLocalized("m001_msg_07", _hideAtEnd: true), 91.44f, "0_Altitude", "pulse", new TextMessagePool(10f, TextMessageEntity.CreateLocalized("m001_msg_07"))));
		Steps.Add(new LevelStep_Wait(2f));
		Steps.Add(new LevelStep_GearUp(TextMessageEntity.CreateLocalized("m001_msg_08", _hideAtEnd: true), "0_Gear_And_AirBrakeBR", "gear"));
		Steps.Add(new LevelStep_Wait(3f));
		Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m001_msg_09", 7f), "0_Radar", "Radar"));
		if (isTutorial)
		{
			Steps.Add(new LevelStep_Do(delegate
			{
				tutorialRollAndPitch.gameObject.SetActive(true);
				tutorialRollAndPitch.Evidence(str_rotate_help);
			}));
		}
		Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("m001_msg_10", 7f, new string[1]
		{
			"TARGET"
		}), "0_Radar", "Radar"));
		Steps.Add(new LevelStep_AlignNextFlightPoint(TextMessageEntity.CreateLocalized("m001_msg_11", _hideAtEnd: true), 2f, "0_Radar", "Radar"));
		Steps.Add(new LevelStep_Wait(1f));
		// The helper is hidden again here because tutorial mode shows it a second time for
		// rotate_help.
		Steps.Add(new LevelStep_Do(DisableTutorial));
		Steps.Add(new LevelStep_Wait(2f));
		TextMessageEntity textMessageEntity = TextMessageEntity.CreateLocalized("m001_msg_12");
		// The duration is set on the entity after creation rather than passed to CreateLocalized.
		textMessageEntity.duration = 5f;
		Steps.Add(new LevelStep(textMessageEntity));
	}

	protected override void LoadWeatherSet()
	{
		RW_WeatherSet.DynamicWeather = false;
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Few, RW_Main.Airport.Elevation + 1500f));
	}
}
