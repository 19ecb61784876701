using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>Jobs that faults of the written classes stopped, from the README's start.</summary>
	public class FaultTests
	{
		[Fact]
		public void LandingMissionStartsInFlight()
		{
			Aircraft aircraft = FlightTests.FlyExam(6).ActiveAircraft;
			EngineHost.Step(60);
			Assert.Equal(eAereoState.INVOLO, aircraft.Stato);
			Assert.True(aircraft.Altitude > 200f, "altitude " + aircraft.Altitude);
		}

		[Fact]
		public void NavigationSteersToTheMissionsNextFlightPoint()
		{
			FlightTests.FlyExam(6);
			EngineHost.Step(30);
			RW_FlightPoint target = StateManager.ActiveStateManager.MissionTarget;
			RW_NavigationState navigation = RW_NavigationManager.instance.NavigationState;
			Assert.Equal(target.Ident, navigation.Ident);
			// A heading of 0 is ruled out on its own, because an unset navigation heading would
			// also pass the 1° check against a target bearing near north.
			Assert.Equal(RW_Coordinate.TargetHeading(RW_WorldManager.instance.CurrentCoord, target), navigation.Heading, 1f);
			Assert.NotEqual(0f, navigation.Heading);
		}

		[Fact]
		public void TheMapsGrindFlightsShowTheirAirline()
		{
			TestEngine.StartReturningPlayer();
			((HomeContent)ApplicationContext.current.ui.GetContentByName("HomeContent")).GoToWorldMap();
			EngineHost.Step(60);
			RW_FlightActivity[] grinds = RW_Main.ActivitiesList.Where(a => a.isGrindActivity).ToArray();
			Assert.NotEmpty(grinds);
			Assert.All(grinds, a => Assert.NotNull(a.Flight.airlineData));
		}

		[Fact]
		public void AutopilotAltitudeOf5000FeetLevelsOffNear1524Metres()
		{
			Aircraft aircraft = FlightTests.FlyExam(6).ActiveAircraft;
			// The autopilot's altitude and vertical speed (1,000 ft/min) set and engaged.
			InputManager input = InputManager.ActiveInputManager;
			input.setAutoPilot_ALT_Value(5000f);
			input.setAutoPilot_VS_Value(5f);
			input.setAutoPilot_VS_On(true);
			input.setAutoPilot_ALT_On(true);
			EngineHost.Step(8400);
			// 5,000 ft × 0.3048 = 1,524 m; the range allows 30 m either side, for overshoot while
			// the aircraft levels off.
			Assert.InRange(aircraft.Altitude, 1494f, 1554f);
		}

		[Fact]
		public void DefuelLowersBothTanks()
		{
			Aircraft aircraft = FlightTests.FlyExam(6).ActiveAircraft;
			float left = aircraft.fuelManager.leftQuantity;
			float right = aircraft.fuelManager.rightQuantity;
			InputManager.ActiveInputManager.setDefuelLeft(true);
			InputManager.ActiveInputManager.setDefuelRight(true);
			EngineHost.Step(60);
			// Each tank must lose more than 1% of the total capacity in 60 frames; with a capacity
			// of 1,000 that is more than 10 per tank.
			float dumped = aircraft.fuelManager.FuelCapacity / 100f;
			Assert.True(aircraft.fuelManager.leftQuantity < left - dumped, "left " + left + " -> " + aircraft.fuelManager.leftQuantity);
			Assert.True(aircraft.fuelManager.rightQuantity < right - dumped, "right " + right + " -> " + aircraft.fuelManager.rightQuantity);
		}

		[Fact]
		public void TheMapsFlightsMoveWhileItIsOpen()
		{
			TestEngine.StartReturningPlayer();
			((HomeContent)ApplicationContext.current.ui.GetContentByName("HomeContent")).GoToWorldMap();
			EngineHost.Step(60);
			// First throws when no flight is INFLIGHT, so an empty sky fails the test here rather
			// than passing.
			RW_Flight flight = RW_Main.ActiveFlights.First(f => f.status == RW_FlightState.INFLIGHT);
			float latitude = flight.Latitude;
			float longitude = flight.Longitude;
			EngineHost.Step(600);
			// A move in either coordinate passes; a flight heading due north or due east changes
			// only one of them.
			Assert.True(flight.Latitude != latitude || flight.Longitude != longitude);
		}

		[Fact]
		public void RestartFromTheHomePageReturnsToIt()
		{
			TestEngine.StartReturningPlayer();
			UIManager ui = ApplicationContext.current.ui;
			// Home is checked before the restart so the test shows a return to it, not just a page
			// that never left.
			Assert.Equal(UIContent.TransitionState.VISIBLE, ui.GetContentByName("HomeContent").transitionState);
			ApplicationContext.current.Restart();
			EngineHost.Step(120);
			Assert.Equal(UIContent.TransitionState.VISIBLE, ui.GetContentByName("HomeContent").transitionState);
		}

		[Fact]
		public void TheDebugPagesStartFliesItsTestFlight()
		{
			// The tutorial of the landing exam (M006).
			StartFromTheDebugPage("6");
			Assert.Equal("level1", EngineHost.ActiveSceneName);
			Assert.IsType<Level_M006>(Level.ActiveLevel);
			Assert.True(Level.ActiveLevel.Started);
		}

		[Fact]
		public void TheAutopilotExamStartsOnARunwayEndOfVerona()
		{
			// M041 departs Verona (LIPX), from the first end of its runway.
			StartFromTheDebugPage("41");
			Assert.IsType<Level_M041>(Level.ActiveLevel);
			Assert.True(Level.ActiveLevel.Started);
			// Single fails the test when the runway's ILS id matches no runway end or more than
			// one.
			Transform runwayEnd = RW_ILS.AllILSs.Single(i => i.ILS_ID == "LIPX_" + RW_Main.Flight.AssignedTakeoffRunway).transform;
			Aircraft aircraft = Level.ActiveLevel.ActiveAircraft;
			Assert.Equal(eAereoState.ATERRA, aircraft.Stato);
			// Only x and z are compared, so the aircraft's height above the runway end may differ;
			// the heading must match within 1°.
			Assert.Equal(runwayEnd.position.x, aircraft.transform.position.x, 1f);
			Assert.Equal(runwayEnd.position.z, aircraft.transform.position.z, 1f);
			Assert.Equal(runwayEnd.eulerAngles.y, aircraft.transform.eulerAngles.y, 1f);
		}

		[Fact]
		public void TheTaxiTutorialPushesBackFromItsGateAndStopsForTheCrossingAircraft()
		{
			// M003 starts at the last gate of Sao Paulo (SBSP), on the ground there.
			StartFromTheDebugPage("3");
			Level_M003 level = Assert.IsType<Level_M003>(Level.ActiveLevel);
			Aircraft aircraft = level.ActiveAircraft;
			// On the gate the aircraft stands HeightFromTerrainAtStart above the last gate's
			// point, within 1 unit.
			Assert.Equal(TaxiwayManager.instance.TaxiGates.Last().Position.y + aircraft.HeightFromTerrainAtStart, aircraft.transform.position.y, 1f);
			// The pushback ends at the path's point 1 and hands back the controls with the taxi ribbon.
			for (int frame = 0; frame < 600 && level.AircraftStatus == Level_LiveBase.Status.TAXI_START_GATE; frame++)
				EngineHost.Step(1);
			Assert.Equal(Level_LiveBase.Status.TAXI_START, level.AircraftStatus);
			Assert.True(level.taxiwayPathRibbonVisible);
			Assert.True(Vector3.Distance(level.GetTaxyWayPoint(1), aircraft.transform.position) < 25f);

			// The engines started from the overhead panel, the throttle opened from the main one, up to the crossing step.
			for (int frame = 0; frame < 3000 && !(level.CurrentStep is LevelStep_TriggerCrossPath); frame++)
			{
				EngineHost.Step(1);
				LevelStep step = level.CurrentStep;
				// The step is read after each frame, but input is given only every 10th frame, so
				// a step gets time to react before the next drag or tap.
				if (frame % 10 != 0) continue;
				if (step is LevelStep_ELChangePanel)
					FlightTests.DragPanelSelector(level.CurrentPanelIndex == 0 ? new Vector2(20f, 0f) : new Vector2(0f, 20f));
				else if (step is LevelStep_EngineOneSwitch || step is LevelStep_EngineOneStart)
					FlightTests.StartTheNextEngine(aircraft);
				else if (step is LevelStep_ELThrottleUp)
					FlightTests.PushThrottle(0.5f);
			}
			Assert.IsType<LevelStep_TriggerCrossPath>(level.CurrentStep);

			// The aircraft enters the crossing's trigger: the crossing aircraft drives its path, and M003 goes on
			// through its crossing steps to the taxi on.
			CrossPathAINav crossing = Object.FindObjectOfType<CrossPathAINav>();
			// The trigger message is sent by hand with the fuselage collider; Transform.Find gives
			// null when FuseCollider is missing, and the GetComponent call on it then throws.
			crossing.SendMessage("OnTriggerEnter", aircraft.transform.Find("FuseCollider").GetComponent<Collider>());
			// The crossing aircraft is expected to disable itself when its path is done; 1,500
			// frames is the limit.
			for (int frame = 0; frame < 1500 && crossing.enabled; frame++)
				EngineHost.Step(1);
			Assert.False(crossing.enabled);
			Assert.Equal((int)Level_M003.Phases.TAXI2, level.CurrentStep.levelPhaseID);
			Assert.True(Vector3.Distance(crossing.m_crossPath.m_positions.Last(), crossing.AircraftTransform.position) <= 20f);
		}

		[Fact]
		public void TheCruiseExamsTerrainFollowsTheAircraftPastTwoTileShifts()
		{
			// M043 cruises north at 10,000 m: the terrain's tiles shift under it every 30 km.
			StartFromTheDebugPage("43");
			RW_TerrainManager terrain = Object.FindObjectOfType<RW_TerrainManager>();
			for (int shift = 0; shift < 2; shift++)
			{
				float latitude = terrain.CenterCoordinate.Latitude;
				// The loop ends on the first frame the center latitude changes, at most 3,500
				// frames; the 300 frames after it let the new tiles finish loading.
				for (int frame = 0; frame < 3500 && terrain.CenterCoordinate.Latitude == latitude; frame++)
					EngineHost.Step(1);
				Assert.NotEqual(latitude, terrain.CenterCoordinate.Latitude);
				EngineHost.Step(300);
				Assert.False(terrain.IsLoading);
			}
		}

		// The tutorial ID typed into the debug page, then start tapped.
		static void StartFromTheDebugPage(string tutorialID)
		{
			TestEngine.StartReturningPlayer();
			DebugTestFlightContent debug = ApplicationContext.current.ui.LoadContentForCurrentPageFromPrefab<DebugTestFlightContent>("DebugTestFlightContent", ApplicationContext.current);
			debug.Show();
			EngineHost.Step(10);
			((InputField)Field(debug, "m_tutorialID")).text = tutorialID;
			TestEngine.Tap(debug, "m_startButton");
			EngineHost.Step(120);
		}

		[Fact]
		public void ANewInstallsTutorialFliesItsMissionAndEndsWithTheAccountMade()
		{
			TestEngine.Reset();
			// The downloads folder is set after the reset and before StartGame, so the new start
			// reads it.
			System.Environment.SetEnvironmentVariable("GAME_DOWNLOADS", WorldDataTests.DownloadsFolder());
			Program.RegisterScenes();
			Program.StartGame();
			EngineHost.Step(120);
			Assert.True(ApplicationContext.current.serverPlayFab.isTutorial);
			TapDialogue();
			EngineHost.Step(120);
			Assert.Equal("level1", EngineHost.ActiveSceneName);
			Assert.IsType<Level_M000>(Level.ActiveLevel);
			Assert.True(Level.ActiveLevel.Started);

			// Left from the pause menu: back in the menu the tutorial goes on with its debriefing.
			Level.ActiveLevel.SetPaused();
			EngineHost.Step(10);
			UIContent pause = ApplicationContext.current.ui.GetContentByName("BriefingContent");
			TestEngine.Tap(pause, "m_exitButton");
			EngineHost.Step(60);
			Assert.Equal("mainMenu", EngineHost.ActiveSceneName);
			// Three dialogues follow in the menu; each needs its own tap and 60 frames to show the
			// next.
			for (int i = 0; i < 3; i++)
			{
				TapDialogue();
				EngineHost.Step(60);
			}
			Assert.False(ApplicationContext.current.serverPlayFab.isTutorial);
			Assert.NotEmpty(ApplicationContext.current.serverPlayFab.getUserPlayFabId());
			Assert.Equal(UIContent.TransitionState.VISIBLE, ApplicationContext.current.ui.GetContentByName("HomeContent").transitionState);
		}

		static void TapDialogue()
		{
			DialoguesContent dialogue = Object.FindObjectOfType<DialoguesContent>();
			Assert.Equal(UIContent.TransitionState.VISIBLE, dialogue.transitionState);
			((Button)Field(dialogue, "m_skipButton")).onClick.Invoke();
		}

		static object Field(UIContent page, string name)
		{
			// Only non-public instance fields are searched: a public or missing name gives null
			// from GetField, and GetValue then throws.
			return page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
		}
	}
}
