/*
 * Scripts a mission that starts airborne and walks the player through landing, taxiing to a gate
 * and shutting down the engines. Awake sets the starting speed and fuel, and InstantiateControls
 * sets flaps and gear and wires up the air-brake slider. createLevelSteps fills four phase lists
 * and queues them in order. LateUpdate watches the running step: a touchdown while still in the
 * intro phase requeues from landing onward, and any fired or broken engine ends the mission.
 * Hiding the parking camera jumps straight to the finish steps.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level_M045
/// </summary>
public class Level_M045 : Level_Mission
{
	public enum Phases
	{
		INTRO = 0,
		LANDING = 1,
		TAXI = 2,
		FINISH = 3
	};
	private GUI_BrakeSlider_NGUI gearAndAirBr;
	private UISlider airbrakeSlider;
	private EventDelegate edEnableBrakeWhenRelease;
	/// <summary>
	/// Each phase list carries its Phases value as ID, which LateUpdate compares against the
	/// running step's levelPhaseID.
	/// </summary>
	private LevelPhase intro = new LevelPhase((int)Phases.INTRO);
	private LevelPhase landing = new LevelPhase((int)Phases.LANDING);
	private LevelPhase taxi = new LevelPhase((int)Phases.TAXI);
	private LevelPhase finish = new LevelPhase((int)Phases.FINISH);
	protected override void InstantiateControls()
	{
		base.InstantiateControls();
		AutoFlapsTakeOff = true;
		AutoFlapsLanding = true;
		// Starts set up for landing: flaps at 40 and the gear animated and recorded as down.
		InputManager.ActiveInputManager.SetFlapTo(40f);
		InputManager.ActiveInputManager.AnimLandingGearDown();
		InputManager.ActiveInputManager.StatoLandingGear = eGearState.DOWN;

		gearAndAirBr = ControlPanels[0].transform.Find("Gear_And_AirBrakeBR").GetComponent<GUI_BrakeSlider_NGUI>();
		if (gearAndAirBr == null)
		{
			Debug.LogError("Level_M045: Gear_And_AirBrakeBR is null");
		}
		airbrakeSlider = gearAndAirBr.transform.Find("Slider").gameObject.GetComponent<UISlider>();
		if (airbrakeSlider == null)
		{
			Debug.LogError("Level_M045: airbrakeSlider is null");
		}
		// Kept as one instance so the same delegate can be added once and later removed from the
		// slider's change list.
		edEnableBrakeWhenRelease = new EventDelegate(EnableBrakeWhenRelease);

		// The autopilot panel is hidden for this mission when it is found.
		Transform autoPilot = ControlPanels[0].transform.parent.Find("Autopilot");
		if (autoPilot != null)
		{
			autoPilot.gameObject.SetActive(false);
		}
	}

	public override void StartMission()
	{
		base.StartMission();
		// Deactivates every cross-path navigation object held by the taxiway manager.
		TaxiwayManager.instance.crossPathManager.m_crossPath.ForEach(delegate(CrossPathAINav c)
    {
      c.gameObject.SetActive(false);
    });
	}

	protected override void Awake()
	{
		// Added in the same order as the Phases values, so indices 0 to 3 line up with the phase
		// IDs.
		phaseDescriptions.Add("INTRO");
		phaseDescriptions.Add("LANDING");
		phaseDescriptions.Add("TAXI");
		phaseDescriptions.Add("FINISH");
		base.Awake();

		StartSpeed = 100;
		StartPotenza = .38f;

		//1.0: Set the maximum fuel quantity
		rightFuelStartQuantity = leftFuelStartQuantity = 1f;
		ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);

	}

	protected override void start_PARKING()
	{
		// Clears any message on screen before the parking sequence starts.
		TextMessageEntity.Hide();
		base.start_PARKING();
	}

	protected override TaxiwayPoint LockFreeGate()
	{
		// Picks the last gate of type GATEHD in the gate list and locks it by its ID.
		TaxiwayPoint hdGate = TaxiwayManager.instance.TaxiGates.FindLast(p => p.PointType == TaxiwayPoint.TaxiwayPointType.GATEHD);
		return TaxiwayManager.instance.LockFreeGate(hdGate.ID);
	}

	protected override void HideParkingCamera()
	{
		base.HideParkingCamera();
		// Ends the running step first so its cleanup runs, then restarts at the first finish step.
		CurrentStep.Stop();
		Steps.Clear();
		Steps.AddRange(finish);
		SetStep(0);
	}

	#region LEVEL STEPS
	/// <summary>
	/// Create all steps of level_M045
	/// </summary>
	protected override void createLevelSteps()
	{
		//1.1 PREPROCEDURA DI DECOLLO
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m045_msg_01", 6f)));

		//1.2 DECOLLO
		string __maxSpeed = string.Format("{0:N0}", ActiveAircraft.VRef / 0.514444f);
		// VRef is divided by 0.514444, the metres per second in one knot, so the message shows
		// whole knots (N0 format) while the step gets the raw value.
		intro.Add(new LevelStep_ReachSpeed(TextMessageEntity.CreateLocalized("m045_msg_02", false, __maxSpeed), ActiveAircraft.VRef, "0_Gear_And_AirBrakeBR", "brake"));

		//qui abilita la gestione vera e propria dei freni
		intro.Add(new LevelStep_Do(delegate()
		{
			// AddIfNew stops repeated runs from stacking the listener; once the slider reaches
			// 0.95, EnableBrakeWhenRelease removes it and turns the control back on.
			airbrakeSlider.onChange.AddIfNew(edEnableBrakeWhenRelease);
			TextMessageEntity.CreateLocalized("m045_msg_02b").Show();
		}));

		// Turns the brake control off right after the listener is attached, so it stays off until
		// that handler re-enables it.
		intro.Add(new LevelStep_Do(DisableAirBrake));

		//1.3 LANDING
		intro.Add(new LevelStep_ELLandingAirbaseTutorial(null, RW_Main.Airport.Ident));

		//2 ATTERRAGGIO
		landing.Add(new LevelStep_Do(EnableAirBrake));
		landing.Add(new LevelStep(TextMessageEntity.CreateLocalized("m045_msg_03")));

		// 25.7222 is 50 knots in metres per second, the same unit as VRef above.
		landing.Add(new LevelStep_ReachSpeed(TextMessageEntity.CreateLocalized("m045_msg_04"), 25.7222f, false, true));

		//3 RULLAGGIO
		taxi.Add(new LevelStep_Wait(20f));
		taxi.Add(new LevelStep(TextMessageEntity.CreateLocalized("m045_msg_05", true)));

		taxi.Add(new LevelStep_Wait(20f));
		taxi.Add(new LevelStep(TextMessageEntity.CreateLocalized("m045_msg_06", true)));

		taxi.Add(new LevelStep_Wait(12f));
		taxi.Add(new LevelStep_ReachTaxiPoint(null, -2));

		taxi.Add(new LevelStep(TextMessageEntity.CreateLocalized("m045_msg_07")));
		taxi.Add(new LevelStep(TextMessageEntity.CreateLocalized("m045_msg_08")));

		taxi.Add(new LevelStep_LiveLandingGate(null));


		//4: FERMATA MOTORE
		finish.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m045_msg_09"), 1, false));

		// Engine 0 and then engine 1 are switched off, each step highlighting its own switch
		// control.
		finish.Add(new LevelStep_EngineOneSwitch(TextMessageEntity.CreateLocalized("m045_msg_10", false), 0, false, "1_EngineSwitch1", "click0"));
		finish.Add(new LevelStep_EngineOneSwitch(TextMessageEntity.CreateLocalized("m045_msg_11", false), 1, false, "1_EngineSwitch2", "click0"));
		TextMessageEntity __m045_msg_12 = TextMessageEntity.CreateLocalized("m045_msg_12");
		// Replaces the computed duration with a fixed 5 seconds, which also drops the hide time
		// CreateLocalized added.
		__m045_msg_12.duration = 5.0f;
		finish.Add(new LevelStep(__m045_msg_12));
		finish.Add(new LevelStep_LiveLandingGate());

		// Phases are queued intro, landing, taxi, finish before the base class finishes setup.
		Steps.AddRange(intro);
		Steps.AddRange(landing);
		Steps.AddRange(taxi);
		Steps.AddRange(finish);
		base.createLevelSteps();
	}

	void DisableAirBrake()
	{
		// Guarded on the enabled flag so repeat calls don't reset the airbrake value again.
		if (gearAndAirBr.enabled)
		{
			gearAndAirBr.enabled = false;
			InputManager.ActiveInputManager.Airbrake = 0f;
		}
	}

	void EnableAirBrake()
	{
		if (!gearAndAirBr.enabled)
		{
			gearAndAirBr.enabled = true;
			InputManager.ActiveInputManager.Airbrake = 0f;
		}
	}

	void EnableBrakeWhenRelease()
	{
		// Called on every slider change; acts only once the value reaches 0.95, then unsubscribes
		// so the control is enabled a single time.
		if (airbrakeSlider.value >= 0.95f)
		{
			airbrakeSlider.onChange.Remove(edEnableBrakeWhenRelease);
			EnableAirBrake();
		}
	}

	void LateUpdate()
	{
		// Skips every check while no step is running or a message is still being shown.
		if (CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage())
		{
			return;
		}
		if (isStallInProgress())
		{
			return;
		}

		//HACK pending hit the ground steps are landing, taxi and finish, instead of intro
		if (CurrentStep.levelPhaseID < (int)Phases.LANDING && ActiveAircraft.Stato == eAereoState.ATERRA)
		{
			// A touchdown during the intro phase drops the remaining intro steps and restarts at
			// the first landing step.
			CurrentStep.Stop();
			Steps.Clear();
			Steps.AddRange(landing);
			Steps.AddRange(taxi);
			Steps.AddRange(finish);
			SetStep(0);
		}

		//game over if an engine is on fire or broken
		Engine[] goEngines = ActiveAircraft.goEngineManager.engines;
		bool isAnEngineBroke = false;
		// The comma-separated update tests engine i before incrementing, and the loop condition
		// stops at the first fired or broken engine.
		for (int i = 0; !isAnEngineBroke && i < goEngines.Length; isAnEngineBroke = goEngines[i].state == Engine.EngineState.Fired ||
			goEngines[i].state == Engine.EngineState.Broken, i++) ;
		if (isAnEngineBroke)
		{
			GameOver(Localization.Get("mission_fail_exam"));
		}
	}

	#endregion

	#region WEATHER
	protected override void LoadWeatherSet()
	{
		// Turns off dynamic weather and loads one fixed clear sky with few clouds at airport
		// elevation plus 1500, at the current UTC time.
		RW_WeatherSet.DynamicWeather = false;
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Few, RW_Main.Airport.Elevation + 1500, 0, 0), 0);
	}

	#endregion
}
