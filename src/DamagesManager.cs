/*
 * Keeps one Damage record per aircraft system and turns failure skill IDs into effects on the
 * active aircraft. SetFailure flags the matching record or acts directly on engines, fuel, input,
 * cockpit displays or the level's step list, and returns the record when there is one. DamagePool
 * may pick a random Failure skill from the aircraft model while the aircraft state is INVOLO and
 * pass it to SetFailure. damageCount, raised by every SetFailure call, lowers that chance.
 * RepairWillSuccess decides repair attempts from a record's probability and attempt counter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Damage {
	public float probability;
	public int maxOccur;
	public float recoverableProbability;
	public int numberOfAttemForRecovery;
	public bool isCurrentyDamaged;
	public float damageAmount;
	public bool rendered;

	public Damage() {
		DamageInit(false);
	}

	public Damage(bool startDamaged) {
		DamageInit(startDamaged);
	}

	/// <summary>
	/// With a 9999 attempt count and zero recoverable probability, a fresh record cannot be
	/// repaired until SetFailure configures it.
	/// </summary>
	public void DamageInit(bool startDamaged) {
		probability = 0f;
		maxOccur = 0;
		damageAmount = 0f;
		rendered = false;
		recoverableProbability = 0f;
		numberOfAttemForRecovery = 9999;
		isCurrentyDamaged = startDamaged;
	}

	public bool RepairWillSuccess() {
		// Dividing Range(0,100) by 100 gives a roll in 0..1, so success chance is about
		// recoverableProbability. With 0.3, only rolls above 0.7 pass; with 0, none pass, because
		// the top value 1.0 is not greater than 1.
		bool success = (UnityEngine.Random.Range(0.0f, 100.0f) / 100) > 1 - recoverableProbability;
		Debug.Log ("Repair Try, success:" + success + "recoverableProbability:" + recoverableProbability + " numberOfAttemp:" + numberOfAttemForRecovery);
		if (!success) {
			return false;
		}

		// Failed rolls cost nothing, and the repair completes on the success that finds the
		// counter at 1. A counter of 3 needs three successful rolls: the first two lower it to 2,
		// then 1, and return false.
		if ( numberOfAttemForRecovery == 1) {
			return true;
		}
		numberOfAttemForRecovery--;

		return false;
	}
}

public class DamagesManager {
	public enum GearInvolved { Front, Right, Left, Back }

	public Damage gear = new Damage();
	public Damage leftTank = new Damage();
	public Damage rightTank = new Damage();
	public Damage speedSensor = new Damage();
	public Damage altitudeSensor = new Damage();
	public Damage asm = new Damage();
	public Damage airBrake = new Damage();
	public Damage brake = new Damage();
	public Damage flaps = new Damage();
	public Damage inversor = new Damage();
	public Damage turn = new Damage();
	public Damage control = new Damage();
	public Damage wheelDeflated = new Damage();
	public Damage rudder = new Damage();
	public Damage radar = new Damage();
	/// <summary>
	/// Set only by the gear and geartank failures, which pick Right, Left or Front, never Back.
	/// </summary>
	public GearInvolved gearInvolved;
	public Boolean IceCondition;

	public float IceConditionFactor = 0.6f;

	 // damages
	List<SkillData> damages; // lista of possible Failures that I can create
	/// <summary>
	/// Raised at the start of every SetFailure call, unknown IDs included.
	/// </summary>
	public int damageCount; // number of failures created.

	public DamagesManager() {
	}

	public void Init() {
		rudder.rendered = false;
	}
	/// <summary>
	/// Little Damages in the aircraft not affecting game play really.
	/// These damages Is just to show a realistic state of the aircraft
	/// </summary>
	public void DamagePool() {
		if (Level.ActiveLevel.ActiveAircraft.Stato != eAereoState.INVOLO) {
			return;
		}
		// This is a percentage compared against a 0–100 roll. It is 0.01% with no failures, 0.005%
		// after one, and 0 after two. The roll can never be below 0, so random failures stop after
		// any two.
		float prob = 0.01f - ( (float)damageCount  * 0.005f);
		if ( UnityEngine.Random.Range (0.0f, 100.0f) < prob) {
			if ( damages == null) {
				// create our first list of damages
				damages = Level.ActiveLevel.AircraftModel.GetSkillsAvailable().FindAll(s => (s.ClassEnum == SkillData.SkillClass.Failure));
			}
			if ( damages.Count > 0) {
				// Integer Range excludes the upper bound, so every index can be drawn.
				SkillData skill = damages[UnityEngine.Random.Range(0, damages.Count)];
				SetFailure(skill.SkillID);
			}
		}
	}

	public bool IsDamageEmergency() {
		// Only damaged gear, engines without power or an enabled level timer count as an
		// emergency; other damaged systems do not.
		if ( gear.isCurrentyDamaged) {
			return true;
		}
		if (!Level.ActiveLevel.ActiveAircraft.goEngineManager.hasPower()) {
			return true;
		}
		if ( Level.ActiveLevel.timerEnabled) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Setter to create serious Damage in the aircraft.
	/// return the damage created to allow more configuration for some damages.
	/// </summary>
	public Damage SetFailure(string skillID) {
		// Stays null for sensorall, engine, enginestop, enginefire, enginepressure, apu,
		// eletricalfault and unrecognised IDs, so callers get null there.
		Damage damage = null;
		Engine engine = null;
		Level level = Level.ActiveLevel;

		damageCount++;

		// One draw shared by the tank and gear cases to choose a side.
		float nRand = UnityEngine.Random.value;
		Debug.Log("Damage: " + skillID);
		switch (skillID) {
			case "sensorspeed":
			speedSensor.isCurrentyDamaged = true;
			damage = speedSensor;
			break;
			case "sensoraltitude":
			altitudeSensor.isCurrentyDamaged = true;
			damage = altitudeSensor;
			break;
			case "sensorall":
			speedSensor.isCurrentyDamaged = true;
			altitudeSensor.isCurrentyDamaged = true;
			break;
			case "asm":
			asm.isCurrentyDamaged = true;
			// Integer Range gives 5 to 29 successful rolls needed, each succeeding with chance 0.1
			// to 1.0.
			asm.numberOfAttemForRecovery = UnityEngine.Random.Range(5, 30);
			asm.recoverableProbability = UnityEngine.Random.Range(0.1f, 1.0f);
			damage = asm;
			break;
			case "tankempty":
			// Drains one side's fuel without flagging the record, unlike tankbroken.
			if ( nRand < 0.5f) {
				Level.ActiveLevel.ActiveAircraft.fuelManager.leftQuantity = 0;
				damage = leftTank;
			} else {
				Level.ActiveLevel.ActiveAircraft.fuelManager.rightQuantity = 0;
				damage = rightTank;
			}
			break;
			case "tankbroken":
			if ( nRand < 0.5f) {
				leftTank.isCurrentyDamaged = true;
				damage = leftTank;
			} else {
				rightTank.isCurrentyDamaged = true;
				damage = rightTank;
			}
			break;
			case "airbrake":
			InputManager.ActiveInputManager.Airbrake = 0.0f;
			airBrake.isCurrentyDamaged = true;
			damage = airBrake;
			break;
			case "brake":
			InputManager.ActiveInputManager.Airbrake = 0.0f;
			brake.isCurrentyDamaged = true;
			damage = brake;
			break;
			case "gear":
			gear.isCurrentyDamaged = true;
			// Split 40/40/20: nRand 0.55 gives Left, 0.85 gives Front.
			if ( nRand < 0.4f) {
				gearInvolved = GearInvolved.Right;
			} else if ( nRand < 0.8f) {
				gearInvolved = GearInvolved.Left;
			} else {
				gearInvolved = GearInvolved.Front;
			}
			gear.recoverableProbability = 0.3f;
			// Range(1,4) needs 1 to 3 successful rolls at 30% each.
			gear.numberOfAttemForRecovery = UnityEngine.Random.Range (1, 4);

			damage = gear;
			break;
			case "geartank":
			gear.isCurrentyDamaged = true;
			if ( nRand < 0.4f) {
				gearInvolved = GearInvolved.Right;
			} else if ( nRand < 0.8f) {
				gearInvolved = GearInvolved.Left;
			} else {
				gearInvolved = GearInvolved.Front;
			}
			gear.numberOfAttemForRecovery = 9999;// can't be repaired
			// Zero probability makes every RepairWillSuccess call fail, so this gear stays broken.
			gear.recoverableProbability = 0.0f;
			damage = gear;
			break;
			case "engine":
			// Indices 0..n-1 are shuffled so engines are taken in random order: one breaks now and
			// the inserted steps draw the rest.
			List<int> randomEngine = new List<int>();
			for (int i = 0; i < level.ActiveAircraft.goEngineManager.engines.Length; i++) {
				randomEngine.Add(i);
			}
			randomEngine.Shuffle();
			engine = level.ActiveAircraft.goEngineManager.engines.GetAt(randomEngine.Pop());
			engine.BrokeEngine(1f);

			TextMessageEntity.Character messageSource = RW_Main.Activity.isExam ? TextMessageEntity.Character.Fireman : TextMessageEntity.Character.Tower;
			LevelStep textEntity = new LevelStep(TextMessageEntity.CreateLocalized("com_" + skillID.ToLower(), messageSource, TextMessageEntity.MessageUrgency.Priority));
			List<LevelStep> steps = new List<LevelStep>();
			steps.Add(new LevelStep_Wait(2f));
			// With four engines the steps wait 2 s, damage an engine, wait 3 s, and damage
			// another. They then send the message, wait for the 2000 runway-distance step and
			// damage one more. Otherwise they only send the message, wait for that step and damage
			// one engine.
			if (Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length == 4) {
				steps.Add(new LevelStep_DamageMotor(randomEngine.Pop(), LevelStep_DamageMotor.DamageType.Damage, 1f));
				steps.Add(new LevelStep_Wait(3f));
				steps.Add(new LevelStep_DamageMotor(randomEngine.Pop(), LevelStep_DamageMotor.DamageType.Damage, 1f));
				steps.Add(textEntity);
                steps.Add(new LevelStep_ReachAirportRunwayDistance((TextMessageEntity)null, 2000f, false));
				steps.Add(new LevelStep_DamageMotor(randomEngine.Pop(), LevelStep_DamageMotor.DamageType.Damage, 1f));
			} else {
				steps.Add(textEntity);
                steps.Add(new LevelStep_ReachAirportRunwayDistance((TextMessageEntity)null, 2000f, false));
				steps.Add(new LevelStep_DamageMotor(randomEngine.Pop(), LevelStep_DamageMotor.DamageType.Damage, 1f));
			}
			// Inserting at CurrentStepIndex puts these steps ahead of the step that was current.
			level.Steps.InsertRange(level.CurrentStepIndex, steps);
			damage = null;
			break;

			case "enginestop":
			// Engine index is 0-based but control names are 1-based, so index 0 maps to
			// "1_EngineSwitch1". Both the cockpit switch and the input switch are cleared so they
			// agree.
			int engineToStop = UnityEngine.Random.Range(0, Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length);

			(Manager.instance.getControl("1_EngineSwitch"+(engineToStop+1).ToString()) as SingleControlManager_Switch).Checked = false;
			InputManager.ActiveInputManager.setEngineSwitch(engineToStop, false);
			Level.ActiveLevel.ActiveAircraft.goEngineManager.engines[engineToStop].Efficency = 0.99f;
			Level.ActiveLevel.ActiveAircraft.goEngineManager.engines[engineToStop].SmokePuff();
			damage = null;
			break;
			case "enginefire":
			
			engine = Level.ActiveLevel.ActiveAircraft.goEngineManager.engines[UnityEngine.Random.Range(0, Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length)];
			engine.FireEngine();
			damage = null;//not repairable;
			break;

			case "enginepressure":
			Engine randomEngine1 = Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.GetRandom();
			randomEngine1.Efficency = 0.99f;
			break;
			case "apu":
			// Clears every engine's cockpit switch and input switch.
			for (int i = 0; i < Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length; i++) {
				(Manager.instance.getControl("1_EngineSwitch" + (i+1).ToString()) as SingleControlManager_Switch).Checked = false;
				InputManager.ActiveInputManager.setEngineSwitch(i, false);
			}
			break;
			case "flaps":
			flaps.isCurrentyDamaged = true;
			damage = flaps;
			break;
			case "turn":
			turn.isCurrentyDamaged = true;
			damage = turn;
			break;
			case "inversor":
			inversor.isCurrentyDamaged = true;
			damage = inversor;
			break;
			case "deflate":
			List<LevelStep> tempSteps = new List<LevelStep>
			{
				new LevelStep_Wait(0.2f),
				new LevelStep_WaitGearDown(),
				new LevelStep_Do( () => { wheelDeflated.isCurrentyDamaged = true; } ),
			};
			var idx = level.CurrentStepIndex;
			// A current LevelStep_Damage stays first; the new steps go right after it.
			if (level.Steps.GetAt(idx) is LevelStep_Damage)
				idx++;
			level.Steps.InsertRange(idx, tempSteps);
			// Returned unflagged; the Do step sets the flag once the gear is down.
			damage = wheelDeflated;
			break;
			case "rudder":
			// Only the first rudder failure sets a deflection of 0.5–1.0 with random sign, so 0.7
			// becomes -0.7 half the time. Later calls keep it.
			if (!rudder.isCurrentyDamaged) {
				rudder.isCurrentyDamaged = true;
				rudder.damageAmount = UnityEngine.Random.Range(0.5f, 1.0f);
				if (UnityEngine.Random.value < 0.5f) {
					rudder.damageAmount *= -1;
				}
			}
			damage =  rudder;
			break;
			case "eletricalfault":
			// These displays are hidden, then child 1 of each LCD panel is shown.
			SingleControlManager[] controlRadar = {
				Manager.instance.getControl("5_01_ND_Radar"),
				Manager.instance.getControl("5_02_ND_MaskAndInfo"),
				Manager.instance.getControl("5_01_PFD_HorizontalDisplay"),
				Manager.instance.getControl("5_02_PFD_MaskAndInfo"),
				Manager.instance.getControl("2_01_HorizontalDisplay"),
				Manager.instance.getControl("2_01_MaskAndInfo"),
				Manager.instance.getControl("0_Radar")
			};
			foreach (SingleControlManager radar1 in controlRadar) {
				radar1.gameObject.SetActive(false);
			}

			Manager.instance.getControl("5_00_PFD_LCD_Panel").transform.GetChild(1).gameObject.SetActive(true);
			Manager.instance.getControl("5_00_ND_LCD_Panel").transform.GetChild(1).gameObject.SetActive(true);
			Manager.instance.getControl("2_00_LCD_Panel").transform.GetChild(1).gameObject.SetActive(true);

			// The same hide-and-show is repeated on displays found by name under the level's
			// cockpit instrument object, each lookup null-checked.
			GameObject objPrimaryFlightDisplay = Master.FindGO (level.cockpitInstrument, "PrimaryFlightDisplay");
			if (objPrimaryFlightDisplay != null) {
				Transform controlHD = objPrimaryFlightDisplay.transform.Find ("01_PFD_HorizontalDisplay");
				if (controlHD != null) {
					controlHD.gameObject.SetActive (false);
				}
				controlHD = objPrimaryFlightDisplay.transform.Find ("02_PFD_MaskAndInfo");
				if (controlHD != null) {
					controlHD.gameObject.SetActive (false);
				}
				controlHD = objPrimaryFlightDisplay.transform.Find ("00_PFD_LCD_Panel");
				if (controlHD != null) {
					controlHD.GetChild (1).gameObject.SetActive (true);
				}
			}
			GameObject objNavigationDisplay = Master.FindGO (level.cockpitInstrument, "NavigationDisplay");
			if (objNavigationDisplay != null) {
				Transform controlHD = objNavigationDisplay.transform.Find ("01_ND_Radar");
				if (controlHD != null) {
					controlHD.gameObject.SetActive (false);
				}
				controlHD = objNavigationDisplay.transform.Find ("02_ND_MaskAndInfo");
				if (controlHD != null) {
					controlHD.gameObject.SetActive (false);
				}
				controlHD = objNavigationDisplay.transform.Find ("00_ND_LCD_Panel");
				if (controlHD != null) {
					controlHD.GetChild (1).gameObject.SetActive (true);
				}
			}
			// Also flags both sensors, though no record is returned.
			speedSensor.isCurrentyDamaged = true;
			altitudeSensor.isCurrentyDamaged = true;
			break;
			case "radar":
				radar.isCurrentyDamaged = true;
				damage = radar;
			break;
		}

		return damage;
	}
}
