/*
 * Runs a landing mission that starts 200 units higher with StartPotenza 0.7 and StartSpeed 130.
 * The intro steps lead through throttle reduction, flaps, gear and an approach held by the speed
 * autopilot, up to a live landing; the stopping steps then cover throttle-off and the reversers.
 * All steps are queued at once. LateUpdate cuts to the stopping steps alone if the aircraft
 * reaches the ground while phase 0 or 1 is current.
 */
using UnityEngine;

public class Level_M002 : Level_Mission
{
	public enum Phases
	{
		INTRO = 0,
		ATTERRAGGIO = 1,
		STOPPING = 2
	}

	/// <summary>
	/// This is the throttle target for the first ThrottleDown step in the intro.
	/// </summary>
	private const float kTargetApproachPower = 0.6f;

	private LevelPhase intro = new LevelPhase(0);

	private LevelPhase atterraggio = new LevelPhase(1);

	private LevelPhase stopping = new LevelPhase(2);

	private LevelStep stepAvvicinamento;

	private LevelStep stepAllineamento;

	private LevelStep stepCarrelliGiu;

	private LevelStep stepAtterraggio;

	protected override void Awake()
	{
		base.Awake();
		StartPotenza = 0.7f;
		StartSpeed = 130f;
	}

	protected override void InstantiateControls()
	{
		base.InstantiateControls();
		base.AutoFlapsTakeOff = true;
		base.AutoFlapsLanding = true;
		base.AutoGearBreak = true;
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
		// The Autopilot object is looked up as a sibling of the first panel and may be absent,
		// hence the null check.
		Transform autopilot = base.ControlPanels[0].transform.parent.Find("Autopilot");
		if (autopilot != null)
		{
			autopilot.gameObject.SetActive(false);
		}
	}

	protected override void setInitialPosition()
	{
		base.setInitialPosition();
		// Pitch is set to 3 degrees, then the aircraft is moved 200 units up along world y from
		// where base.setInitialPosition placed it.
		base.ActiveAircraft.transform.eulerAngles = new Vector3(3f, base.ActiveAircraft.transform.eulerAngles.y, base.ActiveAircraft.transform.eulerAngles.z);
		base.ActiveAircraft.SetPosition(new Vector3(base.ActiveAircraft.transform.position.x, base.ActiveAircraft.transform.position.y + 200f, base.ActiveAircraft.transform.position.z));
	}

	protected override void createLevelSteps()
	{
		//////////////// intro ///////////////////////
		intro.Add(new LevelStep_Wait(2.5f));
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m002_msg_01"), "0_Altitude", "Value"));
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m002_msg_02", _hideAtEnd: true), "0_Altitude", "pulse"));
		intro.Add(new LevelStep_Wait(5f));
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m002_msg_03", 5f), "0_Radar", "Radar"));
		intro.Add(new LevelStep_Wait(2f));
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m002_msg_04"), "0_Speed", "Value"));
		intro.Add(new LevelStep_ELThrottleDown(TextMessageEntity.CreateLocalized("m002_msg_05", _hideAtEnd: true), kTargetApproachPower, new TextMessagePool(14f, new TextMessageEntity[3]
		{
			TextMessageEntity.CreateLocalized("msg_mss_00_powerdown_sol_a"),
			TextMessageEntity.CreateLocalized("msg_mss_00_powerdown_sol_b"),
			TextMessageEntity.CreateLocalized("msg_mss_00_powerdown_sol_c")
		})));
		intro.Add(new LevelStep_Do(delegate
		{
			// The speed autopilot holds VRef from here; after the 300 runway-distance step the
			// target drops to VRef - 8, and it is switched off after the live landing.
			InputManager.ActiveInputManager.setAutoPilot_SPD_Value(base.ActiveAircraft.VRef);
			InputManager.ActiveInputManager.setAutoPilot_SPD_On(true);
			base.ActiveAircraft.SetFlaps(40f);
		}));
		intro.Add(new LevelStep_Do(TextMessageEntity.Hide));
		intro.Add(new LevelStep_Wait(1f));
		// VLO is shown in knots with N0 (no decimals, culture group separators); e.g. 72.02 m/s
		// gives "140". The same text key is shown alone first and then reused by the gear-down
		// step.
		string vLO = $"{base.ActiveAircraft.VLO / 0.514444f:N0}";
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m002_msg_06", 2.5f, false, new string[1] { vLO })));
		intro.Add(new LevelStep_GearDown(TextMessageEntity.CreateLocalized("m002_msg_06", _hideAtEnd: true, new string[1] { vLO }), "0_Gear_And_AirBrakeBR", "gear",false));
		string vRef = $"{base.ActiveAircraft.VRef / 0.514444f:N0}";
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m002_msg_07", new string[1] { vRef })));
		intro.Add(new LevelStep_ReachAirportRunwayDistance(null, 300f, false));
		intro.Add(new LevelStep_Do(delegate
		{
			InputManager.ActiveInputManager.setAutoPilot_SPD_Value(base.ActiveAircraft.VRef - 8f);
		}));
		intro.Add(new LevelStep_LiveLanding());
		intro.Add(new LevelStep_Do(delegate
		{
			InputManager.ActiveInputManager.setAutoPilot_SPD_On(false);
		}));

		// In normal play the stopping steps follow the intro; they also run alone when LateUpdate
		// swaps them in.
		stopping.Add(new LevelStep_ELThrottleDown(TextMessageEntity.CreateLocalized("m002_msg_08", _hideAtEnd: true), 0.08f, new TextMessagePool(14f, new TextMessageEntity[2]
		{
			TextMessageEntity.CreateLocalized("msg_mss_00_poweroff_sol_a"),
			TextMessageEntity.CreateLocalized("msg_mss_00_poweroff_sol_b")
		})));
		stopping.Add(new LevelStep_Inversor(TextMessageEntity.CreateLocalized("m002_msg_09"), 0.85f));
		stopping.Add(new LevelStep_InversoriTutorial(TextMessageEntity.CreateLocalized("m002_msg_10"), RW_Main.Airport.Ident));
		stopping.Add(new LevelStep(TextMessageEntity.CreateLocalized("m002_msg_11")));

		Steps.AddRange(intro);
		Steps.AddRange(atterraggio);
		Steps.AddRange(stopping);
	}

	protected override void LoadWeatherSet()
	{
		RW_WeatherSet.DynamicWeather = false;
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Few, RW_Main.Airport.Elevation + 1500f));
	}

	private void LateUpdate()
	{
		if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
		{
			return;
		}
		if (isStallInProgress())
		{
			return;
		}
		else if (CurrentStep.levelPhaseID < 2)
		{
			// If the aircraft touches down while phase 0 or 1 is current, LateUpdate restarts on
			// the stopping steps. It switches the speed autopilot off itself, because the intro Do
			// step that normally does this is discarded with the rest of the list.
			if(ActiveAircraft.Stato == eAereoState.ATERRA || ActiveAircraft.Stato == eAereoState.ATTERRATO)
			{
				CurrentStep.Stop();
				InputManager.ActiveInputManager.setAutoPilot_SPD_On(false);
				Steps = new System.Collections.Generic.List<LevelStep>();
				Steps.AddRange(stopping);
				SetStep(0);
			}
		}
	}
}
