using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The data the jobs need: licences, airports, texts and asset bundles.</summary>
	public class DataTests
	{
		/// <summary>What a page shows in one of its serialized fields.</summary>
		internal static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		/// <summary>Each scripted mission is the exam of the first licence of some skill, as the hangar's exam
		/// button builds it.</summary>
		[Fact]
		public void EveryScriptedMissionIsReachedFromTheFirstLicenceOfASkill()
		{
			TestEngine.StartReturningPlayer();
			Datasets datasets = ApplicationContext.current.serverPlayFab.datasets;

			HashSet<string> reached = new HashSet<string>();
			List<RW_Flight> flights = RW_Main.Flights;
			try
			{
				foreach (IGrouping<string, LicenseData> skill in datasets.licenseData.GroupBy(l => l.SkillID))
				{
					reached.Add(MissionHelper.CreateLicenseActivity(skill.First()).LevelClass.Name);
				}
			}
			finally
			{
				// An exam's traffic replaces the world's flights; the other tests' world keeps its own.
				RW_Main.Flights = flights;
			}

			string[] missions = typeof(Level_Mission).Assembly.GetTypes().Select(t => t.Name)
				.Where(n => Regex.IsMatch(n, "^Level_M[0-9]{3}$")).OrderBy(n => n).ToArray();
			Assert.Equal(45, missions.Length);
			Assert.Equal(missions, reached.Where(n => n.StartsWith("Level_M")).OrderBy(n => n).ToArray());
		}

		/// <summary>A tap on each airport the map offers shows its header, with the airport's elevation in English.</summary>
		[Fact]
		public void EveryAirportTheMapOffersShowsItsHeader()
		{
			TestEngine.StartReturningPlayer();
			TestEngine.Tap(ApplicationContext.current.ui.GetContentByName("HomeContent"), "m_mapButton");
			EngineHost.Step(60);
			FlightsContent flights = (FlightsContent)ApplicationContext.current.ui.GetContentByName("FlightsContent");
			AirportHeaderView header = Field<AirportHeaderView>(flights, "m_airportHeader");

			Assert.Equal(35, RW_Main.ManagedAirports.Count);
			foreach (RW_Airport airport in RW_Main.ManagedAirports)
			{
				flights.HandleAirportClick(airport);
				Assert.NotNull(airport.AirportDetail);
				Assert.NotEmpty(airport.AirportDetail.ActiveLandingRunwayList);
				string title = Field<TextLocalized>(header, "m_lockedTitleText").text + Field<TextLocalized>(header, "m_unlockedTitleText").text;
				Assert.Contains(airport.Name, title);
				if (airport.Ident != "LIRF")
				{
					Assert.Contains("Elevation " + airport.AirportDetail.Elevation + " m", Field<TextLocalized>(header, "m_lockedLocalInfoText").text);
				}
			}
		}

		/// <summary>The start downloads and caches the bundle of the player's hub, and the home page speaks English.</summary>
		[Fact]
		public void StartCachesTheHubBundleAndShowsEnglish()
		{
			TestEngine.StartReturningPlayer();

			AssetBundlesData bundle = ApplicationContext.current.serverPlayFab.datasets.assetBundlesData.Find(b => b.ID == "LIRF");
			Assert.True(Caching.IsVersionCached(bundle.URL, bundle.Version));
			HomeContent home = (HomeContent)ApplicationContext.current.ui.GetContentByName("HomeContent");
			Assert.Equal("Flights", Field<TextLocalized>(home, "m_mapButtonTitle").text);
			Assert.Matches("^[0-9]+ routes open", Field<TextLocalized>(home, "m_mapButtonInfo").text);
			Assert.Matches("^Aircraft [0-9]+/[0-9]+, licences [0-9]+/[0-9]+$", Field<TextLocalized>(home, "m_licensesButtonInfo").text);
		}

		/// <summary>A tap on the map's challenge button opens the challenge page of the player's rank.</summary>
		[Fact]
		public void TheChallengePageOpensForASubscribedPlayer()
		{
			TestEngine.StartReturningPlayer();
			TestEngine.Tap(ApplicationContext.current.ui.GetContentByName("HomeContent"), "m_mapButton");
			EngineHost.Step(60);
			UserTournamentSubscriptionData subscription = ApplicationContext.current.serverPlayFab.playerData.userTournamentSubscriptionData;
			Assert.True(subscription.isValid);
			WorldMapContent map = (WorldMapContent)ApplicationContext.current.ui.GetContentByName("WorldMapContent");
			typeof(ChallengeButtonView).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Field<ChallengeButtonView>(map, "m_challengeButtonView"), null);
			EngineHost.Step(30);

			UIContent page = ApplicationContext.current.ui.GetContentByName("ChallengeLeaderboardContent");
			Assert.NotNull(page);
			Assert.Equal(UIContent.TargetState.VISIBLE, page.currentTargetState);
			Assert.Equal(ApplicationContext.current.serverPlayFab.playerData.rank, ApplicationContext.current.serverPlayFab.playerData.GetCurrentChallengeData().Rank);
		}

		/// <summary>A player who has tried this week's challenge and has no score on its board reads retry at the
		/// map's challenge button, and a tap on it opens the challenge page.</summary>
		[Fact]
		public void AChallengeTriedWithoutAScoreReadsRetryAndItsPageOpens()
		{
			TestEngine.StartReturningPlayer(account =>
			{
				int version = -1;
				PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest { StatisticName = "Challenge_R1" }, r => version = r.Version, e => { });
				EngineHost.Step(2);
				((JArray)account.Parent).Add(new JObject { ["PlayFabId"] = "PILOT2", ["DisplayName"] = "Pilot 2", ["Statistics"] = new JObject { ["Challenge_R1"] = 400 } });
				account["UserData"]["TournamentSubscription"] = new JObject { ["Value"] = new JObject { ["LeaderboardID"] = "Challenge_R1", ["ChallengeID"] = 100, ["Version"] = version, ["NumberOfTries"] = 1 }.ToString() };
			});
			TestEngine.Tap(ApplicationContext.current.ui.GetContentByName("HomeContent"), "m_mapButton");
			// The page fetches its board only once a minute has passed since the start.
			EngineHost.Step(3660);

			ChallengeButtonView button = Field<ChallengeButtonView>(ApplicationContext.current.ui.GetContentByName("WorldMapContent"), "m_challengeButtonView");
			Assert.Equal(Localization.instance.GetText("worlmap_challengebutton_retry"), Field<TextLocalized>(button, "m_stateText").text);
			typeof(ChallengeButtonView).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, null);
			EngineHost.Step(30);
			UIContent page = ApplicationContext.current.ui.GetContentByName("ChallengeLeaderboardContent");
			Assert.Equal(UIContent.TargetState.VISIBLE, page.currentTargetState);
			Assert.True(Field<UIBaseButton>(page, "m_startRetryButton").gameObject.activeSelf);
		}

		/// <summary>A player who ended first in last week's challenge is shown the first place's reward at the map, and a
		/// tap on collect gives it to the player on the server too.</summary>
		[Fact]
		public void TheFirstOfLastWeeksChallengeCollectsTheFirstPlacesReward()
		{
			TestEngine.StartReturningPlayer(account =>
			{
				// The board's current version, as the server gives it; the player took part in the one before.
				int version = -1;
				PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest { StatisticName = "Challenge_R1" }, r => version = r.Version, e => { });
				EngineHost.Step(2);
				((JArray)account.Parent).Add(new JObject { ["PlayFabId"] = "PILOT2", ["DisplayName"] = "Pilot 2" });
				account["UserData"]["TournamentSubscription"] = new JObject { ["Value"] = new JObject { ["LeaderboardID"] = "Challenge_R1", ["ChallengeID"] = 100, ["Version"] = version - 1, ["NumberOfTries"] = 1 }.ToString() };
				account.Root["StatisticDefinitions"] = new JObject { ["Challenge_R1"] = new JObject { ["Version"] = version, ["ResetInterval"] = "Week",
					["PreviousValues"] = new JObject { [(string)account["PlayFabId"]] = 900, ["PILOT2"] = 400 } } };
			});
			TestEngine.Tap(ApplicationContext.current.ui.GetContentByName("HomeContent"), "m_mapButton");
			EngineHost.Step(60);

			ChallengeResultsContent results = (ChallengeResultsContent)ApplicationContext.current.ui.GetContentByName("ChallengeResultsContent");
			Assert.Equal(UIContent.TransitionState.VISIBLE, results.transitionState);
			Assert.Equal("You ended in position 1", Field<TextLocalized>(results, "m_positionText").text);
			Assert.True(Field<UIBaseButton>(results, "m_collectButton").gameObject.activeSelf);
			TestEngine.Tap(results, "m_collectButton");
			EngineHost.Step(10);

			// The first place of rank 1 is worth 20 premium, on top of the 20 the player held.
			Assert.Equal(40, ApplicationContext.current.serverPlayFab.playerData.userCurrency.PremiumCurrency);
			JObject stored = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayFabStandIn.json")))["Accounts"][0];
			Assert.Equal(40, (int)stored["VirtualCurrency"]["PM"]);
		}
	}
}
