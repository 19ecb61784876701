using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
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
			RW_Flight flight = RW_Main.ActiveFlights.First(f => f.status == RW_FlightState.INFLIGHT);
			float latitude = flight.Latitude;
			float longitude = flight.Longitude;
			EngineHost.Step(600);
			Assert.True(flight.Latitude != latitude || flight.Longitude != longitude);
		}

		[Fact]
		public void RestartFromTheHomePageReturnsToIt()
		{
			TestEngine.StartReturningPlayer();
			UIManager ui = ApplicationContext.current.ui;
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
			Transform runwayEnd = RW_ILS.AllILSs.Single(i => i.ILS_ID == "LIPX_" + RW_Main.Flight.AssignedTakeoffRunway).transform;
			Aircraft aircraft = Level.ActiveLevel.ActiveAircraft;
			Assert.Equal(eAereoState.ATERRA, aircraft.Stato);
			Assert.Equal(runwayEnd.position.x, aircraft.transform.position.x, 1f);
			Assert.Equal(runwayEnd.position.z, aircraft.transform.position.z, 1f);
			Assert.Equal(runwayEnd.eulerAngles.y, aircraft.transform.eulerAngles.y, 1f);
		}

		// The tutorial ID typed into the debug page, then start tapped.
		static void StartFromTheDebugPage(string tutorialID)
		{
			TestEngine.StartReturningPlayer();
			DebugTestFlightContent debug = ApplicationContext.current.ui.LoadContentForCurrentPageFromPrefab<DebugTestFlightContent>("DebugTestFlightContent", ApplicationContext.current);
			debug.Show();
			EngineHost.Step(10);
			((InputField)Field(debug, "m_tutorialID")).text = tutorialID;
			((IPointerClickHandler)Field(debug, "m_startButton")).OnPointerClick(new PointerEventData(EventSystem.current));
			EngineHost.Step(120);
		}

		[Fact]
		public void ANewInstallsTutorialFliesItsMissionAndEndsWithTheAccountMade()
		{
			TestEngine.Reset();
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
			((IPointerClickHandler)Field(pause, "m_exitButton")).OnPointerClick(new PointerEventData(EventSystem.current));
			EngineHost.Step(60);
			Assert.Equal("mainMenu", EngineHost.ActiveSceneName);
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
			return page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page);
		}
	}
}
