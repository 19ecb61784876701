using System.Collections.Generic;

using UnityEngine;

/**
 * Level M044 - Laminar - Mechanical Failure.
 */
public class Level_M044 : Level_Mission {

	public enum Phases {MAINEVENT, STOPPING, FINISH};

	// Internal steps and phases
	private LevelStep stopStep;
	private LevelPhase mainevent = new LevelPhase((int)Phases.MAINEVENT);
	private LevelPhase stopping = new LevelPhase((int)Phases.STOPPING);
	private LevelPhase finish = new LevelPhase((int)Phases.FINISH);

	#region Unity methods

	protected override void Awake() {

		// The level phases
		phaseDescriptions.Add("MAINEVENT");
		phaseDescriptions.Add("STOPPING");
		phaseDescriptions.Add("FINISH");

		base.Awake();

		// SETUP the game world
		StartPotenza = 1f; // Full power
		// Mission begins airborne at full power and 90% of MaxSpeed.
		StartSpeed = ActiveAircraft.MaxSpeed * 0.90f; // Start at the maximun possible speed.
		rightFuelStartQuantity = leftFuelStartQuantity = 0.95f;
		ActiveAircraft.fuelManager.SetInitialQuantity(leftFuelStartQuantity, rightFuelStartQuantity);
	}

	/// <summary>
	/// extraMass is set after base.StartMission, e.g. a 60000 mass adds 20000.
	/// </summary>
	public override void StartMission() {
		base.StartMission();

		// Initial fuel can stop the aircraft.... so we add fuel cells.
		// Why we found some race condition with bool mass updates.
		ActiveAircraft.fuelManager.extraMass = ActiveAircraft.RigidBody.mass / 3;
	}

	#endregion

	#region Level steps and phases

	protected override void createLevelSteps() {

		// PHASE MAINEVENT -----------------------------------------------------------
		mainevent.Add(new LevelStep_Wait(0.2f));
		mainevent.Add(new LevelStep( TextMessageEntity.CreateLocalized ("m044_msg_01") ));
		// The failure starts right after the first message.
		mainevent.Add(new LevelStep_Damage("inversor", 0f, 1f, 1, 1, 1f,false));
		mainevent.Add(new LevelStep_Wait(2.0f));
		mainevent.Add(new LevelStep(
			TextMessageEntity.CreateLocalized ("m044_msg_02", 4f, false),
			"0_Throttle", "down"
		));

		// Reduce throttle
		mainevent.Add(new LevelStep_Inversor(
			 TextMessageEntity.CreateLocalized ("m044_msg_02"), 0.8f, null)
		);

		// Holds until the thrust reverser alarm is raised.
		mainevent.Add(new LevelStep_WaitFail(null, GUI_Alarm_Manager.ALR_INVERSOR));
		mainevent.Add(new LevelStep( TextMessageEntity.CreateLocalized ("m044_msg_03") ));
		// Applied only when this step runs, after the alarm message.
		mainevent.Add(new LevelStep_Do(() => {
			Level.ActiveLevel.ActiveAircraft.damageManager.IceCondition = true;
			Level.ActiveLevel.ActiveAircraft.damageManager.IceConditionFactor = 0f;
		}));
		mainevent.Add(new LevelStep( TextMessageEntity.CreateLocalized ("m044_msg_04") ));
		mainevent.Add(new LevelStep( TextMessageEntity.CreateLocalized ("m044_msg_05") ));

		// PHASE STOPPING -----------------------------------------------------------
		stopStep = stopping.Add(new LevelStep_ELLandingStopTutorial(
			TextMessageEntity.CreateLocalized("m044_msg_06"), RW_Main.Airport.Ident));

		// PHASE FINISH -------------------------------------------------------------
		finish.Add(new LevelStep_Success(TextMessageEntity.CreateLocalized("m044_msg_07")));

		Steps.AddRange(mainevent);
		Steps.AddRange(stopping);
		Steps.AddRange(finish);
	}

	private void LateUpdate() {

		if(CurrentStep == null || Manager.instance.GUIMessage.isProcessingAMessage()) {
			return;
		}
		
		if (isStallInProgress()) {
			return;
		}
		
		// If stopStep reports accomplished while MAINEVENT is still running, the remaining
		// messages and the STOPPING phase are dropped and only the success step is left.
		if(CurrentStep.levelPhaseID == (int)Phases.MAINEVENT && stopStep.isAccomplished() ) {
			CurrentStep.Stop();
			Steps.Clear();

			// PHASE FINISH -------------------------------------------------------------
			Steps.AddRange(finish);

			SetStep(0);
		}
	}

	#endregion

	#region Specific level settings

	/**
	  * Sets the weather to Fine Weather
	  */
	protected override void LoadWeatherSet() {

		// Disable dynamic weather
		RW_WeatherSet.DynamicWeather = false;

		// Clear weather in first part
		RW_WeatherSet.instance.LoadWeather(new RW_Weather(
			RW_Main.TimeUtc, RW_WeatherType.Clear, RW_CloudType.Broken,
			RW_Main.Airport.Elevation + 1800 , 0f,
			0f
		), 0f);
	}

	#endregion
}
