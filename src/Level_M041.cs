/*
 * Scripts a mission in which the player takes off, raises gear and flaps, then sets autopilot
 * altitude, heading, vertical speed and speed until success. Awake registers phase labels before
 * base.Awake and gives each tank a start quantity of 0.25. createLevelSteps fills each LevelPhase
 * and appends them to Steps in order, but leaves the align phase out. Each frame, LateUpdate acts
 * only when a step is current and no GUI message or stall is in progress, and then rewrites Steps:
 * it skips past the flaps phase once the flaps step is done, and in the autopilot phase it inserts
 * a realign message while the held align step is unaccomplished.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/**
 * Level M041 - Leveling in Autopilot
 */
public class Level_M041 : Level_Mission {

	/// <summary>
	/// Enum values double as the IDs given to each LevelPhase and compared with
	/// CurrentStep.levelPhaseID in LateUpdate, so reordering them changes those checks.
	/// </summary>
	public enum Phases {INTRO, TAKEOFF, FLAPS_UP, START_AUTOPILOT, AUTOPILOT, ALIGN, FINISH};

	// Internal steps and phases
	private LevelStep stepFlapUp;
	/// <summary>
	/// Held only so LateUpdate can query isAccomplished; createLevelSteps never appends the align
	/// phase to Steps.
	/// </summary>
	private LevelStep alignNextWaypoint;
	private LevelPhase intro = new LevelPhase((int)Phases.INTRO);
	private LevelPhase takeoff = new LevelPhase((int)Phases.TAKEOFF);
	private LevelPhase flapsUp = new LevelPhase((int)Phases.FLAPS_UP);
	private LevelPhase startAutopilot = new LevelPhase((int)Phases.START_AUTOPILOT);
	private LevelPhase autopilot = new LevelPhase((int)Phases.AUTOPILOT);
	private LevelPhase align = new LevelPhase((int)Phases.ALIGN);
	private LevelPhase finish = new LevelPhase((int)Phases.FINISH);

	#region Unity methods

	protected override void Awake() {

		// The level phases
		phaseDescriptions.Add("INTRO");
		phaseDescriptions.Add("TAKEOFF");
		phaseDescriptions.Add("FLAPS_UP");
		phaseDescriptions.Add("AUTOPILOT");
		phaseDescriptions.Add("FINISH");

		base.Awake();

		// SETUP the game world
		startView = 0; // Cockpit view

		rightFuelStartQuantity = leftFuelStartQuantity = 0.25f;
		ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
	}

	#endregion

	#region Level steps and phases

	protected override void createLevelSteps() {

		// INTRO -----------------------------------------------------------------------------------------------

		intro.Add(new LevelStep_Wait(2.0f));
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m041_msg_01")));

		// Takeoff
		takeoff.Add(new LevelStep_TakeOff(TextMessageEntity.CreateLocalized("m041_msg_02"), 1000f, 200f));

		// Gear up
		takeoff.Add(new LevelStep_GearUp(TextMessageEntity.CreateLocalized("m041_msg_03")));

		// FLAPS UP -----------------------------------------------------------------------------------------------
		flapsUp.Add(new LevelStep_Wait(2.0f));

		// Put the flaps pannel in landing configuration
		flapsUp.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m041_msg_04"), 2, false));

		// Flaps up
		stepFlapUp = flapsUp.Add(new LevelStep_FlapsUp(TextMessageEntity.CreateLocalized("m041_msg_05"), "2_Flaps", "up",
			new TextMessagePool(14f, new TextMessageEntity[] {
				TextMessageEntity.CreateLocalized("msg_mss_50_closenose_sol1"),
				TextMessageEntity.CreateLocalized("msg_mss_50_closenose_sol2")
			})
		));

		// START AUTOPILOT -------------------------------------------------------------------------------------
		startAutopilot.Add(new LevelStep_ELChangePanel(TextMessageEntity.CreateLocalized("m041_msg_06"), 3, true));

		// Select altitude
		float targetAltitudeFt = 5000f;
		// N0 formats with group separators and no decimals under the current culture, so 5000
		// reads as 5,000 in an English culture; this string only fills the localized message.
		string targetAltitude = String.Format("{0:N0}", targetAltitudeFt);
		// The step takes meters while the message shows feet, so the same target is kept in both
		// units.
		float targetAltitudeMt = targetAltitudeFt * Conversions.FeetToMeters;
		startAutopilot.Add(new LevelStep_Autopilot_ALT(
			TextMessageEntity.CreateLocalized("m041_msg_07", false, new string[] { targetAltitude }),
			targetAltitudeMt,
			false,"3_ALT", "rotation"
		));
		startAutopilot.Add(new LevelStep(TextMessageEntity.CreateLocalized("m041_msg_08")));
		startAutopilot.Add(new LevelStep_Wait(2.0f));

		// Select heading
		startAutopilot.Add(new LevelStep_Autopilot_HDG(
			TextMessageEntity.CreateLocalized("m041_msg_09", false),
			"3_HDG", "rotation"
		));
		startAutopilot.Add(new LevelStep_Wait(2.0f));

		// AUTOPILOT --------------------------------------------------------------------------------------------
		float targetVSAlt = 7500f;					// ft
		string targetVSAltStr = String.Format("{0:N0}", targetVSAlt);
		float targetVSaltMt = targetVSAlt * Conversions.FeetToMeters;	
		float targetVS = 3000f;						// ft / minutes
		string targetVSStr = String.Format("{0:N0}", targetVS);
		// Converts ft/min to m/s: 3000 / 60 is 50 ft/s, and the feet-to-meters factor then turns
		// that into meters per second.
		float targetVSMt = targetVS * Conversions.FeetToMeters / 60f; // ft / min to m / sec

		// Select VS
		autopilot.Add(new LevelStep_Autopilot_VS(
			TextMessageEntity.CreateLocalized("m041_msg_10", false, new string[] { targetVSStr, targetVSAltStr }),
			targetVSaltMt,
			targetVSMt,
			false,
			true,
			"3_VS", "rotation"
		));

		// Explain VS and ALT
		autopilot.Add(new LevelStep_Autopilot_VS(
			TextMessageEntity.CreateLocalized("m041_msg_11", new string[] { targetVSStr, targetVSAltStr }),
			targetVSaltMt,
			targetVSMt,
			true,
			true //REQ_9.6: enable VS too
		));

		// Then push VS button
		autopilot.Add(new LevelStep_Autopilot(
			TextMessageEntity.CreateLocalized("m041_msg_12", false),
			LevelStep_Autopilot.AutoPilot.VS,
			false, "3_VS", "click0"
		));
		autopilot.Add(new LevelStep_Wait(5.0f));

		// Push ALT button
		autopilot.Add(new LevelStep_Autopilot(
			TextMessageEntity.CreateLocalized("m041_msg_13", false),
			LevelStep_Autopilot.AutoPilot.ALT, 
			true, "3_ALT", "click0"
		));
		autopilot.Add(new LevelStep_Wait(5.0f));

		// Select SPEED
		float targetSpeed = ActiveAircraft.MaxSpeed * 0.9f; // m/sec
		// targetSpeed is in m/s, and dividing by KtsToMpsRatio gives knots for display only. For
		// example, a MaxSpeed of 100 gives 90 m/s, and the step receives that 90 m/s.
		float targetSpeedKts = targetSpeed / Conversions.KtsToMpsRatio;
		string targetSpeedKtsStr = String.Format("{0:N0}", targetSpeedKts);
		autopilot.Add(new LevelStep_Autopilot_SPD(
			TextMessageEntity.CreateLocalized("m041_msg_14", false, new string[] { targetSpeedKtsStr }),
			targetSpeed,
			false,
			"3_SPD", "rotation"
		));
		autopilot.Add(new LevelStep_Wait(5.0f));

		finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m041_msg_15")));

		// ALIGN --------------------------------------------------------------------------------------------------
		alignNextWaypoint = align.Add(new LevelStep_AlignNextFlightPoint(null, 4f));

		Steps.AddRange(intro);
		Steps.AddRange(takeoff);
		Steps.AddRange(flapsUp);
		Steps.AddRange(startAutopilot);
		Steps.AddRange(autopilot);
		Steps.AddRange(finish);
	}

	private void LateUpdate() {

		if(CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage()) {
			return;
		}

		if (isStallInProgress()) {
			return;
		}

		// Check if flaps are up, so force a update due speed changes
		if(CurrentStep.levelPhaseID == (int)Phases.FLAPS_UP && stepFlapUp.isAccomplished()) {

			// The current step is stopped before the list is rebuilt. The new list begins with
			// START_AUTOPILOT, so SetStep(0) lands on its first step and any flaps steps that are
			// left are dropped.
			CurrentStep.Stop();
			Steps.Clear();
			Steps.AddRange(startAutopilot);
			Steps.AddRange(autopilot);
			Steps.AddRange(finish);
			SetStep(0);

		} else if(CurrentStep.levelPhaseID == (int)Phases.AUTOPILOT && !alignNextWaypoint.isAccomplished()) {

			// If player change the autopilot in this phase, we will show a message before align again
			CurrentStep.Stop();
			// Inserting at the current index pushes the stopped step back one place, so SetStep on
			// the same index shows the align message first and then replays the interrupted step.
			// The isProcessingAMessage guard above stops this branch from running again while that
			// message is on screen.
			Steps.Insert(
				CurrentStepIndex,
				new LevelStep(TextMessageEntity.CreateLocalized("m041_msg_align"))
			);
			SetStep(CurrentStepIndex);
		}
	}

	#endregion

	#region Specific level settings

	/**
	  * Sets the weather to Clear
	  */
	protected override void LoadWeatherSet() {

		// Disable dynamic weather
		RW_WeatherSet.DynamicWeather = false;

		// Clear weather in second part
		float timeStart = 0f;
		// With dynamic weather off, this single clear set loaded at time 0 stays in place for the
		// whole mission.
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(
			RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.None,
			2000f, 2f,
			180f
		), timeStart);
	}

	#endregion
}
