/*
 * Scripts an altitude-change exercise. The aircraft is placed 1000 above the next flight point's
 * altitude, and the tower calls for a new altitude offset from that point, to be reached within a
 * timed window. The player must then hold it, resume to the next waypoint and return to the
 * point's altitude. When an exam licence is active, the offset grows with its skill level. Each
 * timed change is bracketed by LevelStep_Do steps that start and stop the countdown.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/**
 * Level M042 - Change altitude
 */
public class Level_M042 : Level_Mission {

	public enum Phases {INTRO, CHANGE_ALT, FINISH};
	/// <summary>
	/// Offsets added to the next flight point's altitude, one per skill level.
	/// </summary>
	private static readonly float[] deltaAltitudeLevels = new float[] { 500f, 800f, 1100f };
	private const float timeToReach = 90f; // secs
	private const float timeToMantain = 25f;
	/// <summary>
	/// Band around the new altitude inside which it must be held for timeToMantain seconds.
	/// </summary>
	private const float mantainDeltaAltitude = 250;

	// INTERNAL STEPS
	private	LevelPhase intro = new LevelPhase((int)Phases.INTRO);
	private LevelPhase changeAltitude = new LevelPhase((int)Phases.CHANGE_ALT);
	private LevelPhase finish = new LevelPhase((int)Phases.FINISH);

	#region Unity methods

	protected override void Awake() {

		// The level phases
		phaseDescriptions.Add("INTRO");
		phaseDescriptions.Add("CHANGE_ALT");
		phaseDescriptions.Add("FINISH");

		base.Awake();

		// SETUP the game world
		startView = 0; // Cockpit view
		rightFuelStartQuantity = leftFuelStartQuantity = 0.25f;
		ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
	}

	/// <summary>
	/// nextTarget is read only after the base method has run. The aircraft keeps its horizontal
	/// position and is lifted to 1000 above that target's altitude.
	/// </summary>
	protected override void createFlightPointTargets() {

		base.createFlightPointTargets();

		// Adjust the starting altitude
		ActiveAircraft.SetPosition(new Vector3(
			ActiveAircraft.transform.position.x,
			nextTarget.Altitude + 1000f,
			ActiveAircraft.transform.position.z
		));
	}

	#endregion

	#region Level steps and phases

	protected override void createLevelSteps() {
		
		// Without an exam licence the first offset is used. With one, Skill.Level 2 gives index 1
		// and 800, Level 0 clamps to index 0 and 500, and Level 7 clamps to index 2 and 1100.
		int deltaAltitudeLevel = 0;
		float deltaAltitude = deltaAltitudeLevels.GetAt(0);

		// Because the start is target + 1000, an offset of 500 means descending 500, while 1100
		// means climbing 100.
		if(RW_Main.Activity.ExamLicense != null) {
			deltaAltitudeLevel = RW_Main.Activity.ExamLicense.Skill.Level - 1; // We need a 0 base
			deltaAltitudeLevel = Mathf.Clamp(deltaAltitudeLevel, 0, deltaAltitudeLevels.Length - 1);
			deltaAltitude = deltaAltitudeLevels.GetAt(deltaAltitudeLevel);
		}

		// INTRO -----------------------------------------------------------------------------------------------
		intro.Add(new LevelStep_Wait(2.0f));
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m042_msg_01")));
		intro.Add(new LevelStep(TextMessageEntity.CreateLocalized("m042_msg_02")));
		intro.Add(new LevelStep_Wait(5.0f));

		// CHANGE ALT ------------------------------------------------------------------------------------------
		// Initiate countdown timer
		changeAltitude.Add(new LevelStep_Do(() => {
			ActivateTimer(timeToReach);
		}));

		// ATC: Change altitude to XXXX ft.
		changeAltitude.Add(new LevelStep_ReachAltitudeInTime(
			TextMessageEntity.CreateLocalized("com_changealtitude", TextMessageEntity.Character.Tower, 8f),
			nextTarget.Altitude + deltaAltitude, timeToReach,
			new TextMessagePool(10f, false, new TextMessageEntity[] {
				TextMessageEntity.CreateLocalized("m042_msg_03"),
				TextMessageEntity.CreateLocalized("m042_msg_04")
			})
		));

		// Disable countdown timer
		changeAltitude.Add(new LevelStep_Do(() => {
			DisableTimer();
		}));

		// Maintain Altitude
		changeAltitude.Add(new LevelStep_MaintainAltitude(
			TextMessageEntity.CreateLocalized(String.Format(
				Localization.Get("com_maintain_altitude"), RW_Main.Flight.flightNumber
			), TextMessageEntity.Character.Tower),
			mantainDeltaAltitude, timeToMantain,
			new TextMessagePool(10f, false, new TextMessageEntity[] {
				TextMessageEntity.CreateLocalized("m042_msg_05")
			})
		));

		// Resume Flight
		int index = RW_Main.Flight.NextFlightPointIndex;
		// The waypoint index is read when the steps are built, not when this step runs, so the
		// message and the target stay fixed to the next flight point as it was at setup.
		changeAltitude.Add(new LevelStep_SetWaypoint(
			TextMessageEntity.CreateLocalized(String.Format(
				Localization.Get("com_resume_to_waypoint"), RW_Main.Flight.flightNumber, RW_Main.Flight.FlightPath[index].Ident
			), TextMessageEntity.Character.Tower),
			index
		));
		
		// Initiate countdown timer
		changeAltitude.Add(new LevelStep_Do(() => {
			ActivateTimer(timeToReach);
		}));

		  // Return to current Altitude
		changeAltitude.Add(new LevelStep_ReachAltitudeInTime(
			TextMessageEntity.CreateLocalized("m042_msg_06"), // Return to Altitude
			nextTarget.Altitude, timeToReach
		));

		// Disable countdown timer
		changeAltitude.Add(new LevelStep_Do(() => {
			DisableTimer();
		}));

		finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m042_msg_07")));

		Steps.AddRange(intro);
		Steps.AddRange(changeAltitude);
		Steps.AddRange(finish);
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
		// Fog under an overcast layer, loaded at time 0 with dynamic weather off, so it stays
		// fixed.
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(
			RW_Main.TimeUtc, RW_WeatherType.Fog, RW_CloudType.Overcast,
			2500f, 0f,
			0f
		), timeStart);
	}

	#endregion
}
