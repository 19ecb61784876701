/*
 * Scripts an autopilot exercise: the player engages speed, heading and altitude hold, then the
 * tower calls for new autopilot targets that must be reached, held and undone within timed
 * windows. createLevelSteps queues only the intro and a short set-autopilot phase. LateUpdate
 * swaps in the reach phase when SET_AUTOPILOT becomes current, and swaps in the maintain and
 * finish phases once the held reachAutopilotStep is accomplished. InitAutopilotSteps builds those
 * later lists from reachAutopilotStep's targets. This relies on an intro step having already
 * recorded the rounded start altitude and initialised that step, so the intro must run first.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/**
 * Level M043 - Change autopilot to previous value after 100 secs.
 */
public class Level_M043 : Level_Mission {

	public enum Phases {INTRO, SET_AUTOPILOT, REACH_AUTOPILOT, MAINTAIN_AUTOPILOT, FINISH};

	/// <summary>
	/// Seconds for each timed change, and also the step in feet that startAltitude is rounded down
	/// to.
	/// </summary>
	private const float timeChange = 100f; // secs
	private const float timeMantain = 30f;

	/// <summary>
	/// One column per skill level, all indexed together by deltaParamIdx. A -1 in the heading or
	/// speed row leaves that control out of the reach phase, because InitAutopilotSteps adds those
	/// steps only for values above -1.
	/// </summary>
	private static readonly float[] deltaAltitudeLevels  = new float[] {  500f,  800f, 1100f };
	private static readonly float[] deltaHeadingLevels   = new float[] {   -1f,   60f,  100f };
	/// <summary>
	/// Only the sign of an entry is read: a positive entry enables a speed target, and the value
	/// used is then computed from MaxSpeed.
	/// </summary>
	private static readonly float[] deltaSpeedLevels     = new float[] {   -1f,   -1f,  250f };

	private float deltaAltitude = deltaAltitudeLevels[0];
	private float deltaHeading  = deltaHeadingLevels[0];
	/// <summary>
	/// Starts at -1, the off value, so speed is targeted only when the exam level enables it.
	/// </summary>
	private float targetSpeed   = deltaSpeedLevels[0];

	// INTERNAL STEPS
	private	LevelPhase intro = new LevelPhase((int)Phases.INTRO);
	private LevelPhase reachAutopilot = new LevelPhase((int)Phases.REACH_AUTOPILOT);
	private LevelPhase setAutopilot = new LevelPhase((int)Phases.SET_AUTOPILOT);
	private LevelPhase maintainAutopilot = new LevelPhase((int)Phases.MAINTAIN_AUTOPILOT);
	private LevelPhase finish = new LevelPhase((int)Phases.FINISH);

	/// <summary>
	/// This step is never placed in Steps. Its message and targets feed InitAutopilotSteps, and its
	/// isAccomplished result drives the switch to the maintain phase.
	/// </summary>
	LevelStep_ReachAutopilot reachAutopilotStep;
	float startAltitude; // modulus timeChange

	#region Unity methods

	protected override void Awake() {

		// The level phases
		phaseDescriptions.Add("INTRO");
		phaseDescriptions.Add("AUTOPILOT");
		phaseDescriptions.Add("FINISH");

		base.Awake();

		// SETUP the game world
		startView = 0; // Cockpit view
		StartPotenza = 1f; // Full power
		StartSpeed = ActiveAircraft.MaxSpeed * 0.90f; // Start at the maximun possible speed.
		rightFuelStartQuantity = leftFuelStartQuantity = 0.25f;
		ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
	}

	#endregion

	#region Level steps and phases

	protected override void createLevelSteps() {

		// Index 0 is used when there is no exam licence. Otherwise Skill.Level 3 gives index 2,
		// which means 1100 altitude, 100 heading and a speed target.
		int deltaParamIdx = 0;

		if(RW_Main.Activity.ExamLicense != null) {
			deltaParamIdx = RW_Main.Activity.ExamLicense.Skill.Level - 1; // We need a 0 base
			deltaParamIdx = Mathf.Clamp(deltaParamIdx, 0, deltaAltitudeLevels.Length - 1);
			deltaAltitude = deltaAltitudeLevels.GetAt(deltaParamIdx);
			deltaHeading  = deltaHeadingLevels.GetAt(deltaParamIdx);
			if (deltaSpeedLevels.GetAt(deltaParamIdx) > 0) { // NOTE: we can't connect autopilot to speed in laminar flight Model
				// Stored in knots and rounded: a MaxSpeed of 100 m/s gives 80 m/s divided by
				// KtsToMpsRatio. InitAutopilotSteps multiplies by the ratio again to get back to
				// m/s.
				targetSpeed = Mathf.Round(ActiveAircraft.MaxSpeed * 0.8f / Conversions.KtsToMpsRatio);
			}
		}
		
		// INTRO ----------------------------------------------------------------------------------------
		intro.Add(new LevelStep_Wait(0.5f));
		intro.Add (new LevelStep( TextMessageEntity.CreateLocalized ("m043_msg_01") ));

		intro.Add(new LevelStep_ELChangePanel(
			TextMessageEntity.CreateLocalized("m043_msg_02", false)
		, 3, false));

		// Explain autopilot buttons
		intro.Add(new LevelStep_Autopilot(
			TextMessageEntity.CreateLocalized("m043_msg_03", false),
			LevelStep_Autopilot.AutoPilot.SPD, true, "3_SPD", "click0"));

		intro.Add(new LevelStep_Autopilot(null, LevelStep_Autopilot.AutoPilot.HDG, true, "3_HDG", "click0"));
		intro.Add(new LevelStep_Autopilot(null, LevelStep_Autopilot.AutoPilot.ALT, true, "3_ALT", "click0"));

		intro.Add(new LevelStep_Wait(1.0f));

		// We start to count down the timeChange
		intro.Add( new LevelStep(TextMessageEntity.CreateLocalized ("m043_msg_04")) );

		intro.Add(new LevelStep_Wait( 1.0f));

		// The message key appends the 1-based level, so index 0 uses com_changeautopilot1.
		reachAutopilotStep = new LevelStep_ReachAutopilot (
		  TextMessageEntity.CreateLocalized ("com_changeautopilot" + (deltaParamIdx+1),
		   TextMessageEntity.Character.Tower, false),
		  deltaAltitude, deltaHeading, targetSpeed, timeChange, null);

		// Runs as the last intro step, so startAltitude and the step's initial state are set
		// before LateUpdate calls InitAutopilotSteps.
		intro.Add(new LevelStep_Do(() => {
			// Round altitude modulus timeChange
			startAltitude = ActiveAircraft.Altitude / Conversions.FeetToMeters;
			// Subtracting the remainder rounds down to a multiple of 100 ft, so 4567 becomes 4500.
			startAltitude -= startAltitude % timeChange;

			ActivateTimer(timeChange);
			reachAutopilotStep.Init();
		}));

		// SET_AUTOPILOT -------------------------------------------------------------------------------
		setAutopilot.Add(new LevelStep_Wait(1.0f));

		// FINISH -------------------------------------------------------------------------------------
		finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m043_msg_08")));

		Steps.AddRange(intro);
		Steps.AddRange(setAutopilot);
	}

	private void LateUpdate() {
		if(CurrentStep == null) {
			return;
		}

		if (isStallInProgress()) {
			return;
		}
		
		// The later phases are built here rather than in createLevelSteps, so they see
		// startAltitude and reachAutopilotStep after Init.
		if(CurrentStep.levelPhaseID == (int)Phases.SET_AUTOPILOT) {
			// Wait until autopilot modes are stabilized
			CurrentStep.Stop();
			Steps.Clear();
			// InitAutopilotSteps adds to the reach and maintain phases on every call. This branch
			// runs only once, because after the clear Steps holds no SET_AUTOPILOT step.
			InitAutopilotSteps();

			// Next, REACH_AUTOPILOT ---------------------------------------------------------------------
			Steps.AddRange(reachAutopilot);

			SetStep(0);
		}

		// The reach phase ends with a one-hour wait, so this check is what moves the mission on to
		// maintain and finish.
		if(CurrentStep.levelPhaseID == (int)Phases.REACH_AUTOPILOT && reachAutopilotStep.isAccomplished()) {
			CurrentStep.Stop();
			Steps.Clear();

			// Next, MAINTAIN_AUTOPILOT --------------------------------------------------------------------------
			Steps.AddRange(maintainAutopilot);

			// Finally FINISH -------------------------------------------------------------------------------------
			Steps.AddRange(finish);

			SetStep(0);
		}
	}

	private void InitAutopilotSteps() {
		// Reach alt modes steps
		reachAutopilot.Add(new LevelStep_Autopilot_ALT(
			reachAutopilotStep.message, reachAutopilotStep.targetAltitude,
			false,"3_ALT", "rotation"
		));

		if(reachAutopilotStep.targetHeading > -1) {
			reachAutopilot.Add(new LevelStep_Autopilot_HDG(
				reachAutopilotStep.message,
				reachAutopilotStep.targetHeading,
				"3_HDG", "rotation"
			));
		}

		// Speed is stored in knots, and multiplying by KtsToMpsRatio gives the m/s value the step
		// takes.
		if(reachAutopilotStep.targetSpeed > -1) {
			reachAutopilot.Add(new LevelStep_Autopilot_SPD(
				reachAutopilotStep.message,
				reachAutopilotStep.targetSpeed * Conversions.KtsToMpsRatio,
				false, "3_SPD", "rotation"
			));
		}

		// Wait 1 hour till change in reachAutopilotStep ends
		reachAutopilot.Add(new LevelStep_Wait(3600));

		// MAINTAIN_AUTOPILOT --------------------------------------------------------
		maintainAutopilot.Add(new LevelStep_Do(() => {
			DisableTimer();
		}));

		// Maintain autopilot on messages
		maintainAutopilot.Add(new LevelStep_MaintainAutopilot(
			TextMessageEntity.CreateLocalized (String.Format(
				Localization.Get ("com_maintain_autopilot"), RW_Main.Flight.flightNumber
			), TextMessageEntity.Character.Tower),
			true, true, true, timeMantain,
			new TextMessagePool(10f, false, new TextMessageEntity[]{
				TextMessageEntity.CreateLocalized("m043_msg_05"),
				TextMessageEntity.CreateLocalized("m043_msg_06")
			})
		));

		// Resume Flight
		int index = RW_Main.Flight.NextFlightPointIndex;
		maintainAutopilot.Add(new LevelStep_SetWaypoint(
			TextMessageEntity.CreateLocalized(String.Format(
				Localization.Get("com_resume_to_waypoint"), RW_Main.Flight.flightNumber, RW_Main.Flight.FlightPath[index].Ident
			), TextMessageEntity.Character.Tower),
			index
		));

		// Formatted when this method runs, after the intro has set startAltitude.
		string startAltStr =  String.Format("{0:N0}", startAltitude);

		// Initiate countdown timer
		maintainAutopilot.Add(new LevelStep_Do(() => {
			// A second timed window covers the return. Its negated offset asks for a change back
			// by the same amount the tower requested.
			ActivateTimer(timeChange);
		}));

		// Back to original altitude if not done before.
		maintainAutopilot.Add(new LevelStep_ReachAltitudeDelta(
			TextMessageEntity.CreateLocalized("m043_msg_07", false, new string[] { startAltStr }), //Autopilot's gone, Unable to remain on Altitude
			-deltaAltitude, timeChange));

		// Disable countdown timer
		maintainAutopilot.Add(new LevelStep_Do(() => {
			DisableTimer();
		}));

		// Back to initial position
		maintainAutopilot.Add(new LevelStep_AlignNextFlightPoint(
			TextMessageEntity.CreateLocalized ("m043_msg_align")));
	}

	#endregion

	#region Specific level settings

	/**
	  * Sets the weather to stable overcast weather
	  */
	protected override void LoadWeatherSet() {

		// Disable dynamic weather
		RW_WeatherSet.DynamicWeather = false;

		// Default weather in first part
		float timeStart = 0f;
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(
			RW_Main.TimeUtc, RW_WeatherType.Rain, RW_CloudType.Overcast,
			3000f, 0f, 0f
		), timeStart);
	}

	#endregion
}
