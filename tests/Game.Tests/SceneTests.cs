using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The jobs that the scenes' objects and the values only a scene holds make work, from the start.</summary>
	public class SceneTests
	{
		static UIManager UI { get { return ApplicationContext.current.ui; } }

		// The map button, the E140 in the map's aircraft selection, then a tap on its hub (LIRF).
		static FlightsContent OpenHubActivities()
		{
			TestEngine.StartReturningPlayer();
			TestEngine.Tap(UI.GetContentByName("HomeContent"), "m_mapButton");
			EngineHost.Step(30);
			// The map opens on its aircraft selection: the player's E140.
			((AircraftSelectionContent)UI.GetContentByName("AircraftSelectionContent")).HandleAircraftItemClick("E140");
			EngineHost.Step(30);
			MapPin hub = MapManager.ActiveMapManager.VisiblePins.First(p => p.Id == MapPin.MANAGED_AIRPORT_ID_PREFIX + "LIRF");
			MapManager.ActiveMapManager.MapSelectAt(new Vector2(hub.Longitude, hub.Latitude));
			EngineHost.Step(10);
			return (FlightsContent)UI.GetContentByName("FlightsContent");
		}

		[Fact]
		public void MapShowsTheAirportAndFlightPinsAndATapOnTheAirportListsItsActivities()
		{
			FlightsContent flights = OpenHubActivities();

			Assert.NotEmpty(RW_Main.VisibleFlights);
			Assert.Equal(UIContent.TargetState.VISIBLE, flights.currentTargetState);
			Assert.Contains(flights.GetComponentsInChildren<ContractView>(), cell => cell.name.StartsWith("ContractView"));
		}

		[Fact]
		public void AcceptingAContractShowsAndHidesTheIndicatorAndMakesTheContract()
		{
			FlightsContent flights = OpenHubActivities();
			Assert.Empty(ApplicationContext.current.serverPlayFab.playerData.userContracts);

			// A tap on the contract's cell opens its detail, whose accept button takes the contract.
			TestEngine.Tap(flights.GetComponentsInChildren<ContractView>().First(cell => cell.name.StartsWith("ContractView")), "m_button");
			EngineHost.Step(10);
			TestEngine.Tap(flights.GetComponentsInChildren<ContractDetailView>().First(cell => cell.name.StartsWith("ContractDetailView")), "m_acceptButton");
			Assert.Equal(UIContent.TargetState.VISIBLE, UI.fullscreenActivityIndicator.currentTargetState);
			EngineHost.Step(10);

			Assert.NotEqual(UIContent.TargetState.VISIBLE, UI.fullscreenActivityIndicator.currentTargetState);
			Assert.Single(ApplicationContext.current.serverPlayFab.playerData.userContracts);

			// The airport's header shows the contract in progress, with its button to cancel it.
			ContractStateView inProgress = DataTests.Field<ContractStateView>(flights.GetComponentInChildren<AirportHeaderView>(), "m_contractInProgress");
			Assert.True(inProgress.gameObject.activeSelf);
			Assert.Equal("Cancel contract", DataTests.Field<TextLocalized>(DataTests.Field<UIBaseButton>(inProgress, "m_actionButton"), "m_labelText").text);
		}

		[Fact]
		public void TheLeaderboardListsThePlayersOnTheServer()
		{
			// Two other pilots have opened routes.
			TestEngine.StartReturningPlayer(account =>
			{
				foreach (int routes in new[] { 4, 9 })
					((JArray)account.Parent).Add(new JObject { ["PlayFabId"] = "PILOT" + routes, ["DisplayName"] = "Pilot " + routes, ["Statistics"] = new JObject { ["Route"] = routes } });
			});

			TestEngine.Tap(UI.GetContentByName("BottomMenuContent"), "m_leaderboardButton");
			EngineHost.Step(30);

			LeaderboardContent board = (LeaderboardContent)UI.GetContentByName("LeaderBoardContent");
			Assert.Equal(new[] { "Row_1", "Row_2" }, board.GetComponentsInChildren<Transform>().Select(t => t.name).Where(n => n.StartsWith("Row_")));
		}
	}
}
