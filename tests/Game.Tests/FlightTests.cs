using System;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>Flights started from the home page of a returning player who holds the E140's take-off, landing and
	/// engine licences: the cockpit's controls, the key bindings, a live take-off and an exam.</summary>
	public class FlightTests
	{
		const string Patents = "[{\"LicenseID\":\"L2_0\",\"AirplaneID\":\"E140\",\"ExamStatus\":2},{\"LicenseID\":\"L2_1\",\"AirplaneID\":\"E140\",\"ExamStatus\":2},"
			+ "{\"LicenseID\":\"L2_2\",\"AirplaneID\":\"E140\",\"ExamStatus\":2},{\"LicenseID\":\"L2_3\",\"AirplaneID\":\"E140\",\"ExamStatus\":2}]";
		// Those and the taxi licence (of the CRJ9), which opens the cockpit's panel selectors in a live flight.
		static readonly string PatentsWithTaxi = Patents.TrimEnd(']') + ",{\"LicenseID\":\"L4_3\",\"AirplaneID\":\"CRJ9\",\"ExamStatus\":2}]";

		[Fact]
		public void LiveTakeOffFromTheMapStartsOnTheRunwayAndLeavesTheGround()
		{
			Level level = FlyLiveTakeOff();
			Aircraft aircraft = level.ActiveAircraft;
			// At a runway end of the departure airport, heading along the runway.
			Vector3 start = aircraft.transform.position;
			Assert.Contains(RW_ILS.AllILSs, ils => ils.ILS_ID.Contains("LIRF") && Mathf.Abs(ils.transform.position.x - start.x) < 1f
				&& Mathf.Abs(ils.transform.position.z - start.z) < 1f && Mathf.Abs(Mathf.DeltaAngle(ils.transform.eulerAngles.y, aircraft.transform.eulerAngles.y)) < 1f);
			Assert.Equal(eAereoState.ATERRA, aircraft.Stato);

			TakeOff(aircraft);
			Assert.Equal(1f, InputManager.ActiveInputManager.Potenza);
			Assert.Equal(eAereoState.INVOLO, aircraft.Stato);
			Assert.True(aircraft.Altitude > 10f, "altitude " + aircraft.Altitude);
		}

		[Fact]
		public void AWonFlightsDebriefCreditsItsRewardToThePlayersCurrencies()
		{
			Level level = FlyLiveTakeOff();
			TakeOff(level.ActiveAircraft);
			Currencies currency = ApplicationContext.current.serverPlayFab.playerData.userCurrency;
			int before = currency.SoftCurrency + currency.PilotPointCurrency;

			// The level's end once its steps are done: the debrief plays its reward while the game is stopped.
			level.Win();
			EngineHost.Step(600);
			MissionEndContent debrief = (MissionEndContent)ApplicationContext.current.ui.GetContentByName("MissionEndContent");
			// The reward it sends with EndFlightActivity, in flight points or in soft currency.
			Func<string, int> achieved = name => (int)typeof(MissionEndContent).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(debrief);
			int reward = achieved("m_achievedFPReward") + achieved("m_achievedSoftReward");
			Assert.True(reward > 0);
			Assert.Equal(before + reward, currency.SoftCurrency + currency.PilotPointCurrency);

			TestEngine.Tap(debrief, "m_continueButton");
			EngineHost.Step(120);
			Assert.Equal("mainMenu", EngineHost.ActiveSceneName);
		}

		[Fact]
		public void ThePanelSelectorShowsTheEnginePanelWhoseSwitchStopsAnEngine()
		{
			Level level = FlyExam(7);
			Assert.True(InputManager.ActiveInputManager.getEngineSwitch(0));

			// A sideways drag on the right selector picks its middle panel, the engines'.
			DragPanelSelector(new Vector2(20f, 0f));
			EngineHost.Step(1);
			Assert.Equal(1, level.CurrentPanelIndex);
			Assert.True(level.ControlPanels[1].activeSelf);
			Assert.False(level.ControlPanels[0].activeSelf);

			((SingleControlManager_Switch)Manager.instance.getControl("1_EngineSwitch1")).OnClick();
			EngineHost.Step(30);
			Assert.False(InputManager.ActiveInputManager.getEngineSwitch(0));
			Assert.NotEqual(Engine.EngineState.Started, level.ActiveAircraft.goEngineManager[0].CurrentEngineState);
		}

		[Fact]
		public void TheStoredKeysOpenTheThrottleAndRaiseTheGear()
		{
			Level level = FlyLiveTakeOff();
			Aircraft aircraft = level.ActiveAircraft;
			Input.SetKey(InputKeys.getKeyCodeOf("KeyThrottleUp"), true);
			for (int frame = 0; frame < 1500 && aircraft.Stato != eAereoState.INVOLO; frame++)
			{
				if (aircraft.Velocita > aircraft.VR) Tilt(0f, 30f);
				EngineHost.Step(1);
			}
			Assert.Equal(1f, InputManager.ActiveInputManager.Potenza);
			Assert.Equal(eAereoState.INVOLO, aircraft.Stato);
			Assert.Equal(eGearState.DOWN, aircraft.LandingGearState);

			Input.SetKey(InputKeys.getKeyCodeOf("KeyGear"), true);
			EngineHost.Step(2);
			Assert.Equal(eGearState.TOUP, aircraft.LandingGearState);
		}

		[Fact]
		public void TheEngineExamRunsItsStepsThroughTheEnginePanelToItsWin()
		{
			Level level = FlyExam(7);
			Engine engine = level.ActiveAircraft.goEngineManager[1];
			bool won = false;
			for (int frame = 0; frame < 2000 && !won; frame++)
			{
				EngineHost.Step(1);
				LevelStep step = level.CurrentStep;
				if (step is LevelStep_ELChangePanel && level.CurrentPanelIndex != 1)
					DragPanelSelector(new Vector2(20f, 0f));
				else if (step is LevelStep_EngineOneStart && frame % 10 == 0)
				{
					// The engine's switch on, then its starter held until N1 passes 0.42.
					if (!InputManager.ActiveInputManager.getEngineSwitch(1)) ((SingleControlManager_Switch)Manager.instance.getControl("1_EngineSwitch2")).OnClick();
					else if (engine.CurrentEngineState == Engine.EngineState.Off) Manager.instance.getControl("1_EngineStart2").OnPress(true);
				}
				else if (step is LevelStep_EngineOneStart && engine.CurrentEngineState == Engine.EngineState.Starting && engine.currentN1 > 0.42f)
					Manager.instance.getControl("1_EngineStart2").OnPress(false);
				else if (step is LevelStep_EngineDown)
				{
					SingleControlManager lever = Manager.instance.getControl("1_Engine2");
					lever.OnPress(true);
					lever.GetComponent<UISlider>().value = 0f;
				}
				won = step is LevelStep_Success;
			}
			Assert.True(won, "step " + level.CurrentStep);
			EngineHost.Step(400);
			Assert.Null(level.CurrentStep);
			Assert.Equal(eGameState.WIN, Master.GameState);
		}

		[Fact]
		public void TheAltitudeExamsTimedStepCountsDownOnTheMissionTimer()
		{
			Level level = FlyExam(42);
			for (int frame = 0; frame < 1000 && !(level.CurrentStep is LevelStep_ReachAltitudeInTime); frame++)
				EngineHost.Step(1);
			Assert.IsType<LevelStep_ReachAltitudeInTime>(level.CurrentStep);
			Assert.Equal(90f, level.GetMissionTimerTime());
			// Ten seconds on, the cockpit's timer shows the seconds left, less its two of margin.
			MissionTimer timer = Manager.instance.AirplaneControls.transform.Find("MissionTimer").GetComponent<MissionTimer>();
			EngineHost.Step(300);
			Assert.True(timer.gameObject.activeInHierarchy);
			Assert.Equal("01:18", timer.timeLabel.text);
		}

		[Fact]
		public void AfterSkipTaxiTheAircraftTaxisOnUnderThrust()
		{
			// A full flight to London starts at a gate of Rome with its engines off; the skip button waits for them.
			Level_LiveBase level = (Level_LiveBase)FlyLive(RW_FlightActivityType.FLIGHT_COMPLETE, "EGLL", PatentsWithTaxi);
			Aircraft aircraft = level.ActiveAircraft;
			GameObject skipButton = Manager.instance.SkipButton.gameObject;
			Assert.False(skipButton.activeSelf);
			StartTheEnginesAtTheGate(level);
			Assert.True(skipButton.activeSelf);

			// Skip, confirmed: the aircraft is put on its taxi path, and moves off from there once the throttle opens.
			ConfirmSkip(level.SkipTaxi);
			Assert.True(level.SkippedTaxi);
			Assert.False(skipButton.activeSelf);
			Vector3 placed = aircraft.transform.position;
			PushThrottle(0.5f);
			EngineHost.Step(300);
			Assert.True(Vector3.Distance(placed, aircraft.transform.position) > 10f, "moved " + Vector3.Distance(placed, aircraft.transform.position) + " m at " + aircraft.Velocita + " m/s");
		}

		[Fact]
		public void AfterSkipCruiseTheAircraftFliesOnFromTheFlightsLivePosition()
		{
			// The full flight to London, its taxi skipped: the last two taxi points at walking pace, a turn onto the
			// runway's heading, the take-off and a steady climb until the skip button shows again in cruise.
			Level_LiveBase level = (Level_LiveBase)FlyLive(RW_FlightActivityType.FLIGHT_COMPLETE, "EGLL", PatentsWithTaxi);
			Aircraft aircraft = level.ActiveAircraft;
			GameObject skipButton = Manager.instance.SkipButton.gameObject;
			StartTheEnginesAtTheGate(level);
			ConfirmSkip(level.SkipTaxi);
			Vector3 runway = RW_ILS.AllILSs.First(ils => ils.runwayIdent == RW_Main.Flight.AssignedTakeoffRunway).transform.forward;
			Vector3[] points = { level.GetTaxyWayPoint(-1), level.GetLastTaxiWayPoint() };
			bool rolling = false;
			for (int frame = 0, point = 0; frame < 12000 && !skipButton.activeSelf && Master.GameState == eGameState.PLAYING; frame++)
			{
				Vector3 to = point < points.Length ? points[point] - aircraft.transform.position : runway;
				to.y = 0f;
				if (point < points.Length && to.magnitude < 30f)
				{
					point++;
					continue;
				}
				float turn = Mathf.DeltaAngle(aircraft.transform.eulerAngles.y, Quaternion.LookRotation(to).eulerAngles.y);
				rolling |= point == points.Length && Mathf.Abs(turn) < 1f;
				PushThrottle(rolling ? 1f : aircraft.Velocita < 8f ? 0.4f : 0f);
				// Banked toward the heading wanted (on the ground: the nose wheel steered), the nose raised past the
				// rotation speed, then held to a climb of 8 m/s.
				float bank = Mathf.DeltaAngle(0f, aircraft.transform.eulerAngles.z);
				float pitch = aircraft.Velocita < aircraft.VR ? 0f : aircraft.Stato == eAereoState.INVOLO ? Mathf.Clamp((8f - aircraft.Velocity.y) * 2f, -20f, 20f) : 30f;
				Tilt(Mathf.Clamp((bank + Mathf.Clamp(turn, -20f, 20f)) / 30f, -0.5f, 0.5f), pitch);
				EngineHost.Step(1);
			}
			Assert.True(skipButton.activeSelf, "step " + level.CurrentStep + ", " + aircraft.Stato);

			// Skip, confirmed: London is a managed airport, so the clock stands 60 s and the activity's added time
			// before the arrival, and the aircraft flies on from the flight's live position.
			ConfirmSkip(level.SkipFlightComplete);
			Assert.True(level.SkippedFlightComplete);
			Assert.False(skipButton.activeSelf);
			Assert.InRange((RW_Main.Flight.arrivalDate - RW_Main.TimeUtc).TotalSeconds, 50 + RW_Main.Activity.AddictiveTimeSec, 60 + RW_Main.Activity.AddictiveTimeSec);
			Assert.InRange(aircraft.Altitude, RW_Main.Flight.altitude - 50f, RW_Main.Flight.altitude + 50f);
			Vector3 placed = aircraft.transform.position;
			EngineHost.Step(120);
			Assert.Equal(eAereoState.INVOLO, aircraft.Stato);
			Assert.True(Vector3.Distance(placed, aircraft.transform.position) > 100f, "moved " + Vector3.Distance(placed, aircraft.transform.position) + " m at " + aircraft.Velocita + " m/s");
		}

		// From the pushback's end at the gate, each engine started from the engine panel until the skip button shows,
		// then back on the main panel.
		static void StartTheEnginesAtTheGate(Level_LiveBase level)
		{
			for (int frame = 0; frame < 1000 && level.AircraftStatus == Level_LiveBase.Status.TAXI_START_GATE; frame++)
				EngineHost.Step(1);
			DragPanelSelector(new Vector2(20f, 0f));
			for (int frame = 0; frame < 3000 && !Manager.instance.SkipButton.gameObject.activeSelf; frame++)
			{
				EngineHost.Step(1);
				if (frame % 10 == 0) StartTheNextEngine(level.ActiveAircraft);
			}
			DragPanelSelector(new Vector2(0f, 20f));
		}

		// The level's skip, confirmed on its popup.
		static void ConfirmSkip(Action skip)
		{
			skip();
			EngineHost.Step(10);
			TestEngine.Tap(UnityEngine.Object.FindObjectOfType<UIPopupContent>(), "m_positiveButton");
			EngineHost.Step(90);
		}

		// The device tilted sideways by roll (in g) and back by pitch degrees from the way it was held at the start.
		static void Tilt(float roll, float pitch)
		{
			float angle = (-30f - pitch) * Mathf.Deg2Rad;
			Input.acceleration = new Vector3(roll, Mathf.Sin(angle), -Mathf.Cos(angle));
		}

		// One touch on the engine panel for the first engine not running: its switch on, else its starter held until
		// N1 passes 0.42.
		internal static void StartTheNextEngine(Aircraft aircraft)
		{
			int e = Array.FindIndex(aircraft.goEngineManager.engines, engine => engine.CurrentEngineState != Engine.EngineState.Started);
			if (e < 0) return;
			if (!InputManager.ActiveInputManager.getEngineSwitch(e)) ((SingleControlManager_Switch)Manager.instance.getControl("1_EngineSwitch" + (e + 1))).OnClick();
			else if (aircraft.goEngineManager[e].CurrentEngineState == Engine.EngineState.Off) Manager.instance.getControl("1_EngineStart" + (e + 1)).OnPress(true);
			else if (aircraft.goEngineManager[e].currentN1 > 0.42f) Manager.instance.getControl("1_EngineStart" + (e + 1)).OnPress(false);
		}

		// A drag on the cockpit's right panel selector: sideways picks its middle panel, up the first, down the last.
		internal static void DragPanelSelector(Vector2 drag)
		{
			SingleControlManager selector = Manager.instance.getControl("SwitchR");
			selector.OnPress(true);
			selector.SendMessage("OnDrag", drag);
			selector.OnPress(false);
		}

		// The main panel's throttle lever pressed and pushed to the value.
		internal static void PushThrottle(float value)
		{
			SingleControlManager throttle = Manager.instance.getControl("0_Throttle");
			throttle.OnPress(true);
			throttle.GetComponent<UISlider>().value = value;
		}

		// The throttle lever pushed fully forward, then the device tilted back past the rotation speed.
		static void TakeOff(Aircraft aircraft)
		{
			PushThrottle(1f);
			for (int frame = 0; frame < 1500 && aircraft.Stato != eAereoState.INVOLO; frame++)
			{
				if (aircraft.Velocita > aircraft.VR) Tilt(0f, 30f);
				EngineHost.Step(1);
			}
		}

		// The live take-off of the player's first flight, flown from
		// the map's flight through the briefing's fly button.
		static Level FlyLiveTakeOff()
		{
			return FlyLive(RW_FlightActivityType.TAKEOFF, "LFPG", Patents);
		}

		/// <summary>A flight's detail near the top of its difficulty's level warns of all three skills at that level.</summary>
		[Fact]
		public void AFlightNearTheTopOfItsDifficultyWarnsOfAllThreeSkills()
		{
			// The A340's tank, the B787's cabin fire and severe ice licences: a failure, a call and a weather of level 3.
			Start(patents: Patents.TrimEnd(']') + ",{\"LicenseID\":\"L21_3\",\"AirplaneID\":\"A340\",\"ExamStatus\":2},"
				+ "{\"LicenseID\":\"L22_3\",\"AirplaneID\":\"B787\",\"ExamStatus\":2},{\"LicenseID\":\"L22_4\",\"AirplaneID\":\"B787\",\"ExamStatus\":2}]");
			RW_FlightActivity activity = ApplicationContext.current.serverPlayFab.playerData.userSlots[0].Activity;
			activity.NormalizedDifficulty = 0.99f;
			((FlightsContent)ApplicationContext.current.ui.GetContentByName("FlightsContent")).HandleSingleFlightClick(activity.Flight);
			EngineHost.Step(5);

			Assert.All(activity.Warnings.Values, level => Assert.Equal(RW_FlightActivity.WarningLevel.HIGH, level));
		}

		static Level FlyLive(RW_FlightActivityType type, string otherAirport, string patents)
		{
			Start(type, otherAirport, patents);
			RW_FlightActivity activity = ApplicationContext.current.serverPlayFab.playerData.userSlots[0].Activity;
			((FlightsContent)ApplicationContext.current.ui.GetContentByName("FlightsContent")).HandleSingleFlightClick(activity.Flight);
			return Fly(briefing => briefing.InitWith(activity));
		}

		// The exam of the licence whose skill has this tutorial (M007: the engine licence).
		internal static Level FlyExam(int tutorialID)
		{
			Start();
			LicenseData licence = ApplicationContext.current.serverPlayFab.datasets.licenseData.First(l => l.Skill != null && l.Skill.TutorialID == tutorialID);
			return Fly(briefing => briefing.InitWith(licence));
		}

		// The shared start to the home page, then the device held as a player holds it (the level calibrates to it). The
		// player's first flight is a take-off from the hub to Paris in 20 minutes, or the flight of the type and airport given.
		static void Start(RW_FlightActivityType type = RW_FlightActivityType.TAKEOFF, string otherAirport = "LFPG", string patents = Patents)
		{
			TestEngine.StartReturningPlayer(account =>
			{
				account["UserReadOnlyData"]["Patents"]["Value"] = patents;
				JArray slots = JArray.Parse((string)account["UserData"]["Slots"]["Value"]);
				slots[0] = new JObject { ["SlotID"] = 1, ["AirplaneID"] = "E140", ["ActivityType"] = (int)type, ["FlightID"] = "G1_T",
					["FlightNumber"] = "318", ["CarrierID"] = "AZ", ["AirportID"] = "LIRF", ["OtherAirportID"] = otherAirport, ["AirportTZOffset"] = 1, ["OtherAirportTZOffset"] = 1,
					["ExpireDate"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1200 };
				account["UserData"]["Slots"]["Value"] = slots.ToString();
			});
			Tilt(0f, 0f);
		}

		static Level Fly(Action<BriefingContent> init)
		{
			BriefingContent briefing = ApplicationContext.current.ui.GetOrLoadContentForCurrentPageFromPrefab<BriefingContent>("BriefingContent", ApplicationContext.current);
			init(briefing);
			briefing.Show();
			EngineHost.Step(5);
			TestEngine.Tap(briefing, "m_easyButton");
			for (int frame = 0; frame < 600 && (Level.ActiveLevel == null || !Level.ActiveLevel.Started); frame++)
				EngineHost.Step(1);
			Assert.Equal("level1", EngineHost.ActiveSceneName);
			Assert.True(Level.ActiveLevel.Started);
			return Level.ActiveLevel;
		}
	}
}
