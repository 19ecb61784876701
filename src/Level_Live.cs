/*
 * Runs a live flight activity as a list of level steps, adding random emergencies drawn from the
 * aircraft's skills. Awake calls InitSkills to pick up to three skills, one per class, before
 * base.Awake runs. createLevelSteps may fire the first skill at once and then queues the takeoff
 * and/or landing steps for the activity type. Update advances a failure clock only during the
 * cruise or landing steps. When the clock reaches timeFailure, Update fires the first queued skill
 * by splicing failure, weather or ATC steps in at CurrentStepIndex. The interrupted step resumes
 * after the spliced steps.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Level_Live : Level_LiveBase {

	/// <summary>
	/// Skills drawn for this flight, in draw order. createLevelSteps reads entry 0 without removing
	/// it, and Update removes entry 0 when it fires it.
	/// </summary>
	List<SkillData> activeSkills = new List<SkillData>();

	/// <summary>
	/// Seconds of counted flight time before the next event fires. It is built up in parts: 3 to 7
	/// s in exams (InitSkills), plus 10 s for a Communications skill on takeoff (Awake), plus 5 to
	/// 11 s (createLevelSteps). Each fired emergency adds another 30 to 89 s.
	/// </summary>
	private float timeFailure;

	/// <summary>
	/// Grows by Time.deltaTime only while the failure clock runs and the total is still below
	/// timeFailure.
	/// </summary>
	private float inFlightTime;

	/// <summary>
	/// Class of the emergency that already fired. Update only fires a queued skill while this is
	/// None, so at most one skill fires per flight. Any later entries in activeSkills stay unused.
	/// </summary>
	private SkillData.SkillClass firstEmergencyDone;

	/// <summary>
	/// Lower bound for the altitude the tower asks the pilot to resume after an altitude or
	/// autopilot alert.
	/// </summary>
	const float minAutopilotAltitude = 304.8f;
	/// <summary>
	/// Largest climb above the current altitude allowed for a resume target; it is also the delta
	/// used by changealtitude3.
	/// </summary>
	const float maxAltitudeDelta = 1000f;
	/// <summary>
	/// Distance to the arrival ILS below which altitude and autopilot alerts are dropped.
	/// </summary>
	const float ilsSafeDistance = 2400f;

	public Level_Live() {
	}
	
	/// <summary>
	/// activeSkills must be filled before base.Awake. A leading Communications skill gets 10 extra
	/// seconds on takeoff and clears hasTargetOnTakeoff.
	/// </summary>
	protected override void Awake() {
		this.InitSkills();
		SkillData skillData = this.activeSkills.FirstOrDefault<SkillData>();
		if (skillData != null && skillData.ClassEnum == SkillData.SkillClass.Communications) {
			if (RW_FlightActivityEnum.IsTakeoff(RW_Main.Activity.Type)) {
				this.timeFailure += 10f;
			}
			this.hasTargetOnTakeoff = false;
		}
		base.Awake();
	}

	/// <summary>
	/// The failure clock gets 5 to 11 s here, since the integer Range excludes 12.
	/// </summary>
	protected override void createLevelSteps() {
		this.timeFailure += (float)UnityEngine.Random.Range(5, 12);
		if (RW_Main.Activity.isExam) {
			this.Steps.Add(new LevelStep_Wait(2f));
			this.Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_start_mission")));
		}
		SkillData skillData = this.activeSkills.FirstOrDefault<SkillData>();
		// Only these three failures are set before the flight starts. Setting firstEmergencyDone
		// here stops Update from firing any other skill later. enginepressure waits 3 s before its
		// message, while gear and flaps wait on LevelStep_WaitFail. The message key is "com_" plus
		// the lowercased id, for example "com_gear".
		if (skillData != null && (skillData.SkillID == "enginepressure" || skillData.SkillID == "gear" || skillData.SkillID == "flaps")) {
			this.ActiveAircraft.damageManager.SetFailure(skillData.SkillID);
			this.firstEmergencyDone = skillData.ClassEnum;
			if (skillData.SkillID == "enginepressure") {
				this.Steps.Add(new LevelStep_Wait(3f));
			} else {
				this.Steps.Add(new LevelStep_WaitFail(null));
			}
			TextMessageEntity.Character character = (!RW_Main.Activity.isExam) ? TextMessageEntity.Character.Tower : TextMessageEntity.Character.Exam;
			this.Steps.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_" + skillData.SkillID.ToLower(), character, TextMessageEntity.MessageUrgency.Priority)));
		}

		// Activity types not listed here add no flight steps. The steps that follow in each case
		// are the ones Update watches to decide whether the failure clock runs.
		switch (RW_Main.Activity.Type) {
			case RW_FlightActivityType.TAKEOFF:
			case RW_FlightActivityType.TAKEOFF_COMPLETE:
				this.Steps.Add(new LevelStep_LiveTakeoff());
				this.Steps.Add(new LevelStep_FlyFor(null, 0f));

				break;
			case RW_FlightActivityType.LANDING:
				this.Steps.Add(new LevelStep_WaitForAirportLoaded(RW_Main.Flight.arrivalAirport.Ident));
				this.Steps.Add(new LevelStep_LiveLanding());
				break;

			case RW_FlightActivityType.LANDING_COMPLETE:
				this.Steps.Add(new LevelStep_WaitForAirportLoaded(RW_Main.Flight.arrivalAirport.Ident));
				// Managed arrival airports end at the gate; other airports end with the plain
				// landing step.
				if (RW_Main.Flight.arrivalAirport.IsManaged) {
					this.Steps.Add(new LevelStep_LiveLandingGate());
				} else {
					this.Steps.Add(new LevelStep_LiveLanding());
				}
				break;

			// A full flight chains a takeoff, 40 s of cruise and a landing. The skip button is
			// offered only outside exams.
			case RW_FlightActivityType.FLIGHT_COMPLETE:
				this.Steps.Add(new LevelStep_LiveTakeoff());
				this.Steps.Add(new LevelStep_FlyFor(null, 40f));
				if (!RW_Main.Activity.isExam) {
					this.Steps.Add(new LevelStep_Do(Manager.instance.SkipButton.Show));
				}
				this.Steps.Add(new LevelStep_WaitForAirportLoaded(RW_Main.Flight.arrivalAirport.Ident));
				if (RW_Main.Flight.arrivalAirport.IsManaged) {
					this.Steps.Add(new LevelStep_LiveLandingGate());
				} else {
					this.Steps.Add(new LevelStep_LiveLanding());
				}

				break;
		}
	}

	/// <summary>
	/// Candidates are gathered only once the PlayFab server is initialized; otherwise the list
	/// stays empty and no emergency is queued. Exams always use the license skill alone and set the
	/// clock to 3 to 7 s. Free flights keep the aircraft's Failure, Communications and Weather
	/// skills whose Level equals the warning level for that class, and only those valid for the
	/// activity type.
	/// </summary>
	protected virtual void InitSkills() {
		List<SkillData> skillsAvailable = new List<SkillData>();
		if (ApplicationContext.current.isServerPlayfabInitialized) {
			if (RW_Main.Activity.isExam) {
				RConsole.Log("License exam with skill " + RW_Main.Activity.ExamLicense.Skill.SkillID, DebugTags.DEBUG_GENERIC);
				skillsAvailable.Add(RW_Main.Activity.ExamLicense.Skill);
				this.timeFailure = (float)UnityEngine.Random.Range(3, 8);
			} else {
				skillsAvailable = RW_Main.Activity.Flight.Aircraft.GetSkillsAvailable();
				skillsAvailable.RemoveAll((SkillData a) => a.ClassEnum == SkillData.SkillClass.Failure && a.Level != (int)RW_Main.Activity.Warnings[SkillData.SkillClass.Failure]);
				skillsAvailable.RemoveAll((SkillData a) => a.ClassEnum == SkillData.SkillClass.Communications && a.Level != (int)RW_Main.Activity.Warnings[SkillData.SkillClass.Communications]);
				skillsAvailable.RemoveAll((SkillData a) => a.ClassEnum == SkillData.SkillClass.Weather && a.Level != (int)RW_Main.Activity.Warnings[SkillData.SkillClass.Weather]);
				skillsAvailable.RemoveAll((SkillData a) => !a.CheckType(RW_Main.Activity.Type));
			}
		}

		// Up to three random draws are made. Each pick removes every candidate of its class, so
		// each class appears at most once. A skill of any other class is logged but not removed,
		// so it can be drawn again and use up a draw.
		if (skillsAvailable.Count > 0) {
			for (int i = 0; i < 3; i++) {
				if (skillsAvailable.Count == 0) {
					break;
				}
				SkillData random = skillsAvailable.GetRandom<SkillData>();
				switch (random.ClassEnum) {
					case SkillData.SkillClass.Failure:
						this.activeSkills.Add(random);
						skillsAvailable.RemoveAll((SkillData a) => a.ClassEnum == SkillData.SkillClass.Failure);
						break;
					case SkillData.SkillClass.Communications:
						this.activeSkills.Add(random);

						skillsAvailable.RemoveAll((SkillData a) => a.ClassEnum == SkillData.SkillClass.Communications);
						break;
					case SkillData.SkillClass.Weather:
						this.activeSkills.Add(random);
						skillsAvailable.RemoveAll((SkillData a) => a.ClassEnum == SkillData.SkillClass.Weather);
						break;
					default:
						UnityEngine.Debug.LogError("Start Level_Live with invalid skill class: " + random.Class);
						break;
				}
			}
		}
	}

	/// <summary>
	/// The failure clock runs during the cruise step on takeoff. On landing it runs during the
	/// landing steps, but only once the arrival airport is loaded. It never runs while paused or
	/// outside PLAYING.
	/// </summary>
	protected override void Update() {
		bool isFailureClockRunning = false;
		switch (RW_Main.Activity.Type) {
			case RW_FlightActivityType.TAKEOFF:
			case RW_FlightActivityType.TAKEOFF_COMPLETE:
				if (this.CurrentStep is LevelStep_FlyFor) {
					isFailureClockRunning = true;
				}
				break;
			case RW_FlightActivityType.FLIGHT_COMPLETE:
			case RW_FlightActivityType.LANDING:
			case RW_FlightActivityType.LANDING_COMPLETE:
				if (this.CurrentStep is LevelStep_LiveLandingGate || this.CurrentStep is LevelStep_LiveLanding) {
					if (RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Activity.Flight.arrivalAirport)) {
						isFailureClockRunning = true;
					}
				}
				break;
		}
		if (Master.GameState == eGameState.PLAYING && !Master.Paused && isFailureClockRunning) {
			if (this.inFlightTime < this.timeFailure) {
				this.inFlightTime += Time.deltaTime;
			}
			else if (this.firstEmergencyDone == SkillData.SkillClass.None && this.activeSkills.Count > 0) {
				// The clock has reached timeFailure and nothing has fired yet, so the first drawn
				// skill fires now.
				SkillData skillData = this.activeSkills[0];
				this.activeSkills.RemoveAt(0);
				RConsole.Log("***" + skillData.SkillID + "***", DebugTags.DEBUG_GENERIC);
				if (skillData.ClassEnum == SkillData.SkillClass.Failure) {
					// A failure inserts a 1 s wait and, except for "engine", a priority message.
					// SetStep restarts at the first inserted step, so the interrupted step follows
					// them. The damage itself is applied immediately, not when the message shows.
					List<LevelStep> list = new List<LevelStep>();
					list.Add(new LevelStep_Wait(1f));
					if (skillData.SkillID != "engine") {
						TextMessageEntity.Character character = (!RW_Main.Activity.isExam) ? TextMessageEntity.Character.Tower : TextMessageEntity.Character.Exam;
						list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_" + skillData.SkillID.ToLower(), character, TextMessageEntity.MessageUrgency.Priority)));
					}
					this.Steps.InsertRange(this.CurrentStepIndex, list);
					this.SetStep(this.CurrentStepIndex);
					this.ActiveAircraft.damageManager.SetFailure(skillData.SkillID);
				}
				else if (skillData.ClassEnum == SkillData.SkillClass.Communications) {
					this.SetCommunicationAlert(skillData);
				}
				else if (skillData.ClassEnum == SkillData.SkillClass.Weather) {
					this.SetWeatherChange(skillData);
				}
				// The clock is pushed 30 to 89 s further. Music intensity is the skill level plus
				// 2, clamped to 3..5: level 0 or 1 gives 3, level 2 gives 4, and level 3 or above
				// gives 5.
				this.firstEmergencyDone = skillData.ClassEnum;
				this.timeFailure += (float)UnityEngine.Random.Range(30, 90);
				int newLevel = Mathf.Clamp(skillData.Level + 2, 3, 5);
				BackgroundMusicManager.FadeToMusic(newLevel);
			}
			else if (this.firstEmergencyDone != SkillData.SkillClass.Communications && ApplicationContext.current.serverPlayFab != null)
			{
				// Reached once the clock has run out and no skill is left to fire. This includes
				// flights that drew no skill at all. It then runs every frame, unless the fired
				// emergency was Communications.
				this.ActiveAircraft.damageManager.DamagePool();
			}
		}
		base.Update();
	}

	/// <summary>
	/// Each case builds its steps and splices them in before the current step; an unknown id
	/// inserts nothing. The message comes from the tower, or from the examiner during exams.
	/// </summary>
	private void SetWeatherChange(SkillData skill) {
		TextMessageEntity.Character character = (!RW_Main.Activity.isExam) ? TextMessageEntity.Character.Tower : TextMessageEntity.Character.Exam;
		RW_Weather weather = null;
		List<LevelStep> list = new List<LevelStep>();
		string skillID = skill.SkillID;
		switch (skillID) {
			// The wind and turbulence cases differ only in the LevelStep_WeatherWind arguments,
			// which grow with severity. The turbulence cases also pass two extra fractional
			// arguments.
			case "wind":
				list.Add(new LevelStep_WeatherWind(null, 13f, 4f, 5f));
				list.Add(new LevelStep_Wait(3f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_wind", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "windintense":
				list.Add(new LevelStep_WeatherWind(null, 20f, 5f, 5f));
				list.Add(new LevelStep_Wait(3f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_windintense", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "windsevere":
				list.Add(new LevelStep_WeatherWind(null, 30f, 6f, 10f));
				list.Add(new LevelStep_Wait(3f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_windsevere", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "turbulence":
				list.Add(new LevelStep_WeatherWind(null, 10f, 10f, 20f, 0.6f, 0.2f));
				list.Add(new LevelStep_Wait(3f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_turbulence", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "turbulenceintense":
				list.Add(new LevelStep_WeatherWind(null, 15f, 10f, 30f, 0.7f, 0.3f));
				list.Add(new LevelStep_Wait(3f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_turbulenceintense", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "turbulencesevere":
				list.Add(new LevelStep_WeatherWind(null, 20f, 10f, 40f, 0.8f, 0.4f));
				list.Add(new LevelStep_Wait(3f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_turbulencesevere", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "microburst":
				// Weather cases start from Clone() of the current weather and change only the
				// fields set below. The new cloud base sits 100 to 299 above the aircraft.
				weather = RW_WeatherSet.instance.currentWeather.Clone();
				weather.WeatherType = ((UnityEngine.Random.value <= 0.5f) ? RW_WeatherType.Rain : RW_WeatherType.Rain);
				weather.CloudType = RW_CloudType.Overcast;
				weather.CloudsBase = this.ActiveAircraft.Altitude + (float)UnityEngine.Random.Range(100, 300);
				weather.Wind = 4f;
				weather.WindVariation = 1f;
				weather.WindDirectionVariation = 1f;
				weather.WindDuration = 0.1f;
				weather.WindStrenght = 0.1f;
				list.Add(new LevelStep_WeatherChange(null, weather));
				int baseCycleLimit = 5;
				int cycleLimit = 5;
				if (ApplicationContext.current.isServerPlayfabInitialized) {
					// The cycle cap scales with the player's share of the maximum level. For
					// example, level 30 of 50 gives ceil(0.6 * 5) = 3, so cycle is 1 or 2.
					cycleLimit = Mathf.CeilToInt((float)ApplicationContext.current.serverPlayFab.playerData.level / (float)ApplicationContext.current.serverPlayFab.datasets.GetMaxLevel() * baseCycleLimit);
				}
				// Integer Range excludes the upper bound, so cycles run from 1 to cycleLimit minus 1.
				// Without PlayFab that is 1 to 4.
				int cycle = UnityEngine.Random.Range(1, cycleLimit);
				list.Add(new LevelStep_WeatherMicroburst(null, cycle));
				list.Add(new LevelStep_Wait(1f));
				// The flight path ribbon is hidden before the microburst message.
				list.Add(new LevelStep_Do(flightPathRibbon.Hide));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_microburst", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "storm":
				weather = RW_WeatherSet.instance.currentWeather.Clone();
				weather.WeatherType = RW_WeatherType.Storm;
				weather.CloudType = RW_CloudType.Overcast;
				weather.CloudsBase = this.ActiveAircraft.Altitude + (float)UnityEngine.Random.Range(100, 300);
				weather.Wind = (float)UnityEngine.Random.Range(10, 20);
				weather.WindVariation = (float)UnityEngine.Random.Range(4, 12);
				weather.WindDirectionVariation = (float)UnityEngine.Random.Range(20, 40);
				weather.WindDuration = UnityEngine.Random.Range(0.5f, 0.8f);
				weather.WindStrenght = UnityEngine.Random.Range(0.2f, 0.4f);
				list.Add(new LevelStep_WeatherChange(null, weather));
				list.Add(new LevelStep_Wait(5f));
				// A storm adds an "eletricalfault" damage step 5 s after the weather changes.
				list.Add(new LevelStep_Damage("eletricalfault", 0f, 1f, 1, 1, 1f, false));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_storm", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "fog":
				weather = RW_WeatherSet.instance.currentWeather.Clone();
				weather.WeatherType = RW_WeatherType.Fog;
				weather.CloudType = RW_CloudType.Scattered;
				// The fog variants share a 500 cloud base and differ only in cloud cover:
				// Scattered, Broken, then Overcast.
				weather.CloudsBase = 500f;
				list.Add(new LevelStep_WeatherChange(null, weather));
				list.Add(new LevelStep_Wait(5f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_fog", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "fogintense":
				weather = RW_WeatherSet.instance.currentWeather.Clone();
				weather.WeatherType = RW_WeatherType.Fog;
				weather.CloudType = RW_CloudType.Broken;
				weather.CloudsBase = 500f;
				list.Add(new LevelStep_WeatherChange(null, weather));
				list.Add(new LevelStep_Wait(5f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_fogintense", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "fogsevere":
				weather = RW_WeatherSet.instance.currentWeather.Clone();
				weather.WeatherType = RW_WeatherType.Fog;
				weather.CloudType = RW_CloudType.Overcast;
				weather.CloudsBase = 500f;
				list.Add(new LevelStep_WeatherChange(null, weather));
				list.Add(new LevelStep_Wait(5f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_fogsevere", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "ice":
				// Icing uses dedicated steps instead of a weather clone.
				list.Add(new LevelStep_WeatherIce(null));
				list.Add(new LevelStep_Wait(5f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_ice", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
			case "icesevere":
				list.Add(new LevelStep_WeatherIceSevere(null));
				list.Add(new LevelStep_Wait(5f));
				list.Add(new LevelStep(TextMessageEntity.CreateLocalized("com_icesevere", character, TextMessageEntity.MessageUrgency.Priority)));
				this.Steps.InsertRange(this.CurrentStepIndex, list);
				this.SetStep(this.CurrentStepIndex);
				break;
		}
	}

	/// <summary>
	/// Update has already removed this skill and set firstEmergencyDone. An altitude or autopilot
	/// alert that is dropped because the aircraft is near the ILS is therefore not replaced by
	/// another emergency.
	/// </summary>
	private void SetCommunicationAlert(SkillData skill) {
		List<LevelStep> list = new List<LevelStep>();

		if (StaticConf.Skill.IsAltitudeOrAutopilot(skill) && !IsSafeIlsDistance()) {
			return;
		}

		string skillID = skill.SkillID;
		switch (skillID) {
			// The arguments are the climb delta, the time allowed, the tolerance while holding,
			// and how long to hold.
			case "changealtitude1":
				changeAltitude( 200f, 50f, 100f, 20f );
				break;

			case "changealtitude2":
				changeAltitude( 400f, 60f, 100f, 30f);
				break;

			case "changealtitude3":
				changeAltitude( maxAltitudeDelta, 70f, 100f, 30f );
				break;

			// A -1 argument means that axis is not requested. The maintain step receives false for
			// it through the > -1 checks in changeAutopilot.
			case "changeautopilot1":
				changeAutopilot( "com_changeautopilot1", 200f, -1, -1, 60f, 20f );
				break;

			case "changeautopilot2":
				changeAutopilot( "com_changeautopilot2", 400f, 60f, -1, 70f, 30 );
				break;

			case "changeautopilot3":
				// Rounds 80% of MaxSpeed after dividing by 0.514444. For example, MaxSpeed 100
				// gives round(155.5) = 156.
				var maxSpeedOnKnots = Mathf.Round( ActiveAircraft.MaxSpeed * 0.8f / 0.514444f );
				changeAutopilot( "com_changeautopilot3", 600f, 100f, maxSpeedOnKnots, 90f, 30 );
				break;
				
			case "changerunway":
				AircraftsData.AircraftData randomAircraft = AircraftsData.Aircraft.GetRandom();

				// A random aircraft model is placed on the assigned runway as an obstacle, 300 to
				// 1000 along it, turned -90 to 90. Tower warns that the runway is locked once the
				// aircraft is within 1500.
				var obstacle = AddGameObjectOnRunway( RW_Main.Flight.AssignedLandingRunway, UnityEngine.Random.Range( 300f, 1000f ), UnityEngine.Random.Range( -90f, 90f ), "rworld/airplanes/" + randomAircraft.id );
				list.Add( new LevelStep_ReachAirportRunwayDistance( null, 1500f, false ) );
				list.Add( new LevelStep_Do(flightPathRibbon.Hide) );
				list.Add( new LevelStep( TextMessageEntity.CreateLocalized( "com_warninglocked", TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Priority, new string[] { RW_Main.Flight.flightNumber, RW_Main.Flight.AssignedLandingRunway } ) ) );
				string oldLandingRunway = RW_Main.Flight.AssignedLandingRunway;
				int newLandingRunwayIndex = RW_Main.Flight.landingRunwayIndex;
				string newLandingRunway = oldLandingRunway;
				if (RW_Main.Airport.AirportDetail != null) {
					// Moves to the next active landing runway, wrapping around: index 2 of 3
					// becomes 0. With a single active runway, or no AirportDetail, the runway
					// stays the same.
					newLandingRunwayIndex = (RW_Main.Flight.landingRunwayIndex + 1 )% RW_Main.Airport.AirportDetail.ActiveLandingRunwayList.Count;
					newLandingRunway = RW_Main.Airport.AirportDetail.ActiveLandingRunwayList[newLandingRunwayIndex];
				}
				list.Add( new LevelStep_ReachAirportRunwayDistance( null, 300f, false) ); //reach landing
				list.Add( new LevelStep_ReachAirportRunwayDistance( null, 300f ) ); //land
				// After the approach steps, the landing check stops, the new runway index is
				// stored, and GoAround switches from the old runway to the new one.
				list.Add( new LevelStep_Do( () => {
					takeoffAndLandingCheck.StopCheck();
					RW_Main.Flight.landingRunwayIndex = newLandingRunwayIndex;
					this.GoAround(oldLandingRunway, newLandingRunway);
				} ) );
				list.Add( new LevelStep( TextMessageEntity.CreateLocalized( "com_go_around", TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Priority, new string[] { RW_Main.Flight.flightNumber } ) ) );
				list.Add( new LevelStep_Wait( 20f ) );
				// The obstacle is removed only when the go-around returns to the same runway, so
				// that runway is clear for the second approach.
				if (newLandingRunway == oldLandingRunway) {
					list.Add(new LevelStep_Do(() => {
						UnityEngine.Object.Destroy(obstacle);
					}));
				}
				list.Add( new LevelStep( TextMessageEntity.CreateLocalized( "com_changerunway", TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Priority, new string[] { RW_Main.Flight.flightNumber, newLandingRunway } ) ) );
				// Still being on the ground or landed at this point ends the mission as having
				// left the flight path.
				list.Add(new LevelStep_Do(() => {
					if (ActiveAircraft.Stato == eAereoState.ATERRA || ActiveAircraft.Stato == eAereoState.ATTERRATO || ActiveAircraft.Stato == eAereoState.ATTERRATOFERMO || ActiveAircraft.Stato == eAereoState.ATTERRATOGATE) {
						GameOver(Localization.Get("mission_fail_leftflightpath"));
					}
				}));
				this.Steps.InsertRange( this.CurrentStepIndex, list );
				this.SetStep( this.CurrentStepIndex );
				break;
			case "runwaylocked":
				randomAircraft = AircraftsData.Aircraft.GetRandom();
				// Integer arguments make the obstacle sit 2 to 19 along the runway, turned 90 to
				// 269. The warning is formatted directly from the localized template.
				AddGameObjectOnRunway( RW_Main.Flight.AssignedLandingRunway, UnityEngine.Random.Range( 2, 20 ), UnityEngine.Random.Range( 90, 270 ), "rworld/airplanes/" + randomAircraft.id );
				list.Add( new LevelStep_ReachAirportRunwayDistance( null, 1800f, false ) );
				list.Add( new LevelStep( TextMessageEntity.CreateLocalized( string.Format( Localization.Get( "com_runwaylocked" ), RW_Main.Flight.flightNumber, RW_Main.Flight.AssignedLandingRunway), TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Priority ) ) );
				this.Steps.InsertRange( this.CurrentStepIndex, list );
				this.SetStep( this.CurrentStepIndex );
				break;
			case "cabinfire":
				// The diversion target is the departure airport on takeoff, otherwise the arrival
				// airport.
				RW_Airport airport = (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF || RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE) ? RW_Main.Flight.departureAirport : RW_Main.Flight.arrivalAirport;
				// The time limit is the flight time at 65% of max speed plus 60 to 119 s, with 120
				// s more on takeoff. For example, distance 13000 and maxSpeed 100 give 200 + 90 =
				// 290 s, or 410 s on takeoff.
				float timer = airport.ActualDistance / (AircraftModel.maxSpeed * 0.65f) + UnityEngine.Random.Range(60, 120);
				if (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF || RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE) {
					timer += 120f;
				}

				Level.ActiveLevel.ActivateTimer(timer);
				list.Add(new LevelStep_Do(StartCabinSmoke));
				list.Add(new LevelStep_Wait(2f));
				// The runway named in the message is the first active landing runway at managed
				// airports, or the runtime ILS runway. If neither exists, it falls back to the
				// airport ident.
				string destinationRunwayIdent = airport.Ident;
				if (airport.IsManaged) {
					destinationRunwayIdent = airport.AirportDetail.ActiveLandingRunwayList.First();
				} else {
					var foundIls = airport.GetruntimeILS();
					if (foundIls != null) {
						destinationRunwayIdent = foundIls.runwayIdent;
					}
				}
				list.Add( new LevelStep( TextMessageEntity.CreateLocalized( StringExt.Format( Localization.Get( "com_cabinfire" ), RW_Main.Flight.flightNumber, destinationRunwayIdent ), TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Priority ) ) );
				if (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF || RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE) {
					// On takeoff the trailing cruise step is dropped, and a return-and-land
					// sequence ending in Win is appended instead.
					if (this.Steps.Last() is LevelStep_FlyFor) {
						this.Steps.RemoveAt(this.Steps.Count - 1);
					}
					List<Vector3> landingPathPositions = new List<Vector3>() {
						new Vector3(-6000f, 600f, -6000f),
						new Vector3( 0f,    500f, -6000f)
					};
					// The landing path is recalculated twice: once before aligning to the next
					// flight point, and again after it. The second result decides whether the
					// ribbon is shown.
					list.Add(new LevelStep_Do(() => {
						flightPathRibbon.Hide();
						this.RecalculatePathForLanding(airport, landingPathPositions);
					}));								
					list.Add( new LevelStep_AlignNextFlightPoint( null ) );
					list.Add(new LevelStep_Do(() => {
						if (this.RecalculatePathForLanding(airport, landingPathPositions)) {
							firstPointAfterTakeoff = false;
							flightPathRibbon.accomplished = false;
							flightPathRibbonVisible = true;
						}
						else {
							flightPathRibbonVisible = false;
						}
						this.RefreshFlightPath();
					}));

					list.Add(new LevelStep_ELLandingAirbaseTutorial(null, airport.Ident, false));
					list.Add( new LevelStep_Wait( 4f ) );
					list.Add(new LevelStep_Do(Win));
				}
				this.Steps.InsertRange( this.CurrentStepIndex, list );
				this.SetStep( this.CurrentStepIndex );
				break;
		}
	}

	/// <summary>
	/// Builds one phase: a timed climb by altitudeDelta, a hold within maintainDelta for
	/// maintainTime, then a timed return to a resume altitude, and alignment with the next flight
	/// point. The phase is spliced in before the current step. On takeoff, every later step is then
	/// discarded; otherwise the flight path ribbon is shown again.
	/// </summary>
	void changeAltitude( float altitudeDelta, float altitudeTime, float maintainDelta, float maintainTime ) {
		LevelPhase levelPhase = new LevelPhase();
		// The altitude at the moment of the alert is kept to serve as the resume target when the
		// next point is an airport.
		var startAltitude = ActiveAircraft.Altitude;
		levelPhase.Add( new LevelStep_Do( () => {
			ActivateTimer( altitudeTime );
		} ) );
		levelPhase.Add( new LevelStep_ReachAltitudeDelta( TextMessageEntity.CreateLocalized( "com_changealtitude", TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Priority, false ), altitudeDelta, altitudeTime ) );
		levelPhase.Add( new LevelStep_Do(DisableTimer) );
		levelPhase.Add( new LevelStep_MaintainAltitude( TextMessageEntity.CreateLocalized( StringExt.Format( Localization.Get( "com_maintain_altitude" ), RW_Main.Flight.flightNumber ), TextMessageEntity.Character.Tower ), maintainDelta, maintainTime ) );
		// The resume target is computed when this step runs, not when the phase is built. It is
		// the next waypoint's altitude minus any airport elevation, clamped to
		// [minAutopilotAltitude, current + maxAltitudeDelta]. For example, a waypoint at 3000 with
		// the aircraft at 1500 gives 2500.
		levelPhase.Add( new LevelStep_Do( () => {
			ActivateTimer( altitudeTime );

			string message = string.Empty;
			int index = Mathf.Clamp( RW_Main.Flight.NextFlightPointIndex, 0, RW_Main.Flight.FlightPath.Count - 1 );
			var wp = RW_Main.Flight.FlightPath[index];
			var currentWaypointAltitude = wp.Altitude;
			if (wp.Airport != null) {
				currentWaypointAltitude -= wp.Airport.Elevation;
			}
			currentWaypointAltitude = Mathf.Clamp(currentWaypointAltitude, minAutopilotAltitude, ActiveAircraft.Altitude + maxAltitudeDelta);
			if (!wp.isAirport) {
				message = StringExt.Format( Localization.Get( "com_resume_to_waypoint" ), RW_Main.Flight.flightNumber, wp.Ident );
			} else {
				currentWaypointAltitude = startAltitude;
				message = StringExt.Format( Localization.Get( "com_resume_to_airport" ), RW_Main.Flight.flightNumber, RW_Main.Flight.AssignedLandingRunway );
			}
			// Inserting at CurrentStepIndex + 1 places the resume step directly after this running
			// step, ahead of DisableTimer.
			Steps.Insert( this.CurrentStepIndex + 1, new LevelStep_ReachAltitudeInTime( TextMessageEntity.CreateLocalized( message, TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Priority ), currentWaypointAltitude, altitudeTime ) );
		} ) );
		levelPhase.Add( new LevelStep_Do( DisableTimer ) );
		levelPhase.Add( new LevelStep_AlignNextFlightPoint( null, 5 ) );
		if (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF || RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE) {
			levelPhase.Add(new LevelStep_Wait(5));
			// Runs only after the alignment step and the 5 s wait.
			levelPhase.Add( new LevelStep_Do( this.RemoveRemainingSteps ) );
		} else {
			levelPhase.Add(new LevelStep_Do( () => {
				flightPathRibbonVisible = true;
				RefreshFlightPath();
			}));
		}
		Steps.InsertRange( CurrentStepIndex, levelPhase );
		SetStep( CurrentStepIndex );
	}

	/// <summary>
	/// Same phase structure as changeAltitude, but it uses autopilot targets. For an airport
	/// waypoint it keeps the clamped waypoint altitude instead of the altitude at alert time.
	/// </summary>
	void changeAutopilot( string messageKey, float altitudeDelta, float headingDelta, float speed, float time, float maintainTime ) {
		TextMessageEntity textMessageEntity = TextMessageEntity.CreateLocalized( messageKey, TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Priority, false );
		LevelPhase levelPhase = new LevelPhase();
		levelPhase.Add( new LevelStep_Do( () => {
			ActivateTimer( time );
		} ) );
		levelPhase.Add( new LevelStep_ReachAutopilot( textMessageEntity, altitudeDelta, headingDelta, speed, time ) );
		levelPhase.Add( new LevelStep_Do( DisableTimer ) );
		levelPhase.Add( new LevelStep_MaintainAutopilot( TextMessageEntity.CreateLocalized( string.Format( Localization.Get( "com_maintain_autopilot" ), RW_Main.Flight.flightNumber ), TextMessageEntity.Character.Tower ), altitudeDelta > -1f, headingDelta > -1f, speed > -1f, maintainTime ) );
		levelPhase.Add( new LevelStep_Do( () => {
			ActivateTimer( time );

			string message = string.Empty;
			int index = Mathf.Clamp( RW_Main.Flight.NextFlightPointIndex, 0, RW_Main.Flight.FlightPath.Count - 1 );
			var wp = RW_Main.Flight.FlightPath[index];
			var currentWaypointAltitude = wp.Altitude;
			if (wp.Airport != null) {
				currentWaypointAltitude -= wp.Airport.Elevation;
			}
			currentWaypointAltitude = Mathf.Clamp(currentWaypointAltitude, minAutopilotAltitude, ActiveAircraft.Altitude + maxAltitudeDelta);
			if (!wp.isAirport) {
				message = StringExt.Format( Localization.Get( "com_resume_to_waypoint" ), RW_Main.Flight.flightNumber, wp.Ident );
			} else {
				message = StringExt.Format( Localization.Get( "com_resume_to_airport" ), RW_Main.Flight.flightNumber, RW_Main.Flight.AssignedLandingRunway );
			}
			// Like changeAltitude, the resume step goes right after the running step, so it runs
			// before the timer is disabled.
			Steps.Insert( this.CurrentStepIndex + 1, new LevelStep_ReachAltitudeInTime( TextMessageEntity.CreateLocalized( message, TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Priority ), currentWaypointAltitude, time ) );
		} ) );
		levelPhase.Add( new LevelStep_Do( DisableTimer ) );
		levelPhase.Add( new LevelStep_AlignNextFlightPoint( null, 5 ) );
		if (RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF || RW_Main.Activity.Type == RW_FlightActivityType.TAKEOFF_COMPLETE) {
			levelPhase.Add(new LevelStep_Wait(5));
			levelPhase.Add( new LevelStep_Do( this.RemoveRemainingSteps ) );
		} else {
			levelPhase.Add(new LevelStep_Do( () => {
				flightPathRibbonVisible = true;
				RefreshFlightPath();
			}));
		}
		Steps.InsertRange( CurrentStepIndex, levelPhase );
		SetStep( CurrentStepIndex );
	}

	/// <summary>
	/// Removes every step after the current one. For example, 10 steps with current index 6 removes
	/// indices 7 to 9.
	/// </summary>
	private void RemoveRemainingSteps() {
		this.Steps.RemoveRange(this.CurrentStepIndex + 1, this.Steps.Count - 1 - this.CurrentStepIndex);
	}

	/// <summary>
	/// Takeoff activities always count as safe. Otherwise the ILS is the one for the assigned
	/// runway at managed airports, or the runtime ILS elsewhere. With no ILS the result stays true;
	/// otherwise the aircraft must be more than ilsSafeDistance from it.
	/// </summary>
	private bool IsSafeIlsDistance() {
		bool result = true;
		if (RW_FlightActivityEnum.IsLanding( RW_Main.Activity.Type ) || RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE) {
			RW_ILS ils = null;
			if (RW_Main.Flight.arrivalAirport.IsManaged) {
				ils = RW_ILS.AllILSs.Find( ( RW_ILS i ) => i.runwayIdent == RW_Main.Flight.AssignedLandingRunway );
			} else {
				ils = RW_Main.Flight.arrivalAirport.GetruntimeILS();
			}
			if (ils != null) {
				result = Vector3.Distance(ActiveAircraft.transform.position, ils.transform.position) > ilsSafeDistance;
			}
		}
		return result;
	}
}
