using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The menu's pages as a returning player reaches them from the start.</summary>
	public class PageTests
	{
		static T Field<T>(object page, string name)
		{
			// Unlike FaultTests.Field, public fields are found as well.
			return (T)page.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(page);
		}

		// A tap on the page's button: what the event system hands it.
		static void Tap(object page, string button)
		{
			TestEngine.Tap(page, button);
			// 30 frames after each tap let the page's show or hide transition finish before the
			// next check.
			EngineHost.Step(30);
		}

		static UIContent Page(string name) { return ApplicationContext.current.ui.GetContentByName(name); }

		[Fact]
		public void SettingsAudioTogglesAreSavedAndThePageCloses()
		{
			TestEngine.StartReturningPlayer();
			Tap(Page("BottomMenuContent"), "m_settingsButton");
			UIContent settings = Page("SettingsContent");
			Assert.Equal(UIContent.TransitionState.VISIBLE, settings.transitionState);
			foreach (string toggle in new[] { "m_masterAudioShortcutToggle", "m_musicShortcutToggle", "m_radioShortcutToggle", "m_subtitleShortcutToggle" })
				Tap(settings, toggle);
			Tap(settings, "m_closeButton");
			Assert.Equal(UIContent.TransitionState.HIDDEN, settings.transitionState);
			foreach (string key in new[] { "audio_master", "music", "radio", "subtitle" })
				Assert.True(PlayerPrefs.GetInt(key, 1) == 0, key);

			// With the sound effects left on, master off still silences them at the next start.
			TestEngine.Restart();
			// Restart builds the audio manager again, so the disabled effects source comes from
			// the saved settings, not from the toggles tapped before.
			Assert.False(Field<AudioSource>(ApplicationContext.current.audioManager, "m_fxAudioSource").enabled);
		}

		[Fact]
		public void HomeAndTopBarShowThePlayersValues()
		{
			TestEngine.StartReturningPlayer(account =>
			{
				account["DisplayName"] = "Ada";
				account["Statistics"] = new JObject { ["Level"] = 7 };
			});
			UIContent home = Page("HomeContent");
			Assert.Equal("Ada", Field<Text>(home, "m_playerName").text);
			Assert.Equal("LVL 7", Field<TextLocalized>(home, "m_playerLevelText").text);
			Assert.Equal(Localization.instance.GetText(LocalizationKeys.Ranking.GetRankTitleKey(ApplicationContext.current.serverPlayFab.playerData.rank)), Field<TextLocalized>(home, "m_playerRankText").text);
			UIContent top = Page("TopMenuContent");
			// This test sets only the name and level, so these figures are the returning player's
			// defaults; 1500 is shown with a comma as "1,500".
			Assert.Equal("1,500", Field<IntTextAnimator>(top, "m_moneyAnimator").textComponent.text);
			Assert.Equal("20", Field<IntTextAnimator>(top, "m_rfAnimator").textComponent.text);
			Assert.Equal("300", Field<IntTextAnimator>(top, "m_pptsTextAnimator").textComponent.text);
		}

		[Fact]
		public void BackOnHomeAsksToQuit()
		{
			TestEngine.StartReturningPlayer();
			// Escape is down for one frame and then up, as a single press.
			Input.SetKey(KeyCode.Escape, true);
			EngineHost.Step(1);
			Input.SetKey(KeyCode.Escape, false);
			EngineHost.Step(30);
			UIPopupContent popup = Object.FindObjectOfType<UIPopupContent>();
			Assert.Equal(Localization.instance.GetText("popup_exit_title"), Field<TextLocalized>(popup, "m_titleText").text);
			Assert.Equal(Localization.instance.GetText("popup_exit_desc"), Field<TextLocalized>(popup, "m_messageText").text);
		}

		[Fact]
		public void TheMapButtonShowsTheWorldMap()
		{
			TestEngine.StartReturningPlayer();
			Tap(Page("HomeContent"), "m_mapButton");
			Assert.Equal(UIContent.TransitionState.VISIBLE, Page("WorldMapContent").transitionState);
			Assert.Equal(UIContent.TransitionState.HIDDEN, Page("HomeContent").transitionState);
		}

		[Fact]
		public void AnOwnedAirportWithNoGrindFlightListsItsPlaceholderAmongTheOtherAirlines()
		{
			// No pilot points for a route: the player needs other airlines' flights, and has no slot drawn for them.
			TestEngine.StartReturningPlayer(account =>
			{
				account["VirtualCurrency"]["PP"] = 0;
				// Slots holds JSON text: "[]" is an empty list of slots.
				account["UserData"]["Slots"]["Value"] = "[]";
			});
			Tap(Page("HomeContent"), "m_mapButton");
			Tap(Field<AirlineToggleView>(Page("WorldMapContent"), "m_airlineToggleView"), "m_toggle");
			Assert.True(RW_Main.FlightlistOnlyShowGrinds);
			FlightsContent flights = (FlightsContent)Page("FlightsContent");
			flights.HandleAirportClick(RW_Main.GetAirport("LIRF"));
			// Assert.Single fails on an empty list as well as on more than one activity, so the
			// placeholder must be the only entry.
			RW_FlightActivity placeholder = Assert.Single(Field<System.Collections.Generic.List<RW_FlightActivity>>(flights, "m_flightActivities"));
			Assert.Equal(RW_FlightActivityState.NO_ACTIVITY, placeholder.State);
		}

		[Fact]
		public void TheHangarsRightArrowShowsTheNextAircraftsModel()
		{
			TestEngine.StartReturningPlayer(account => account["Statistics"] = new JObject { ["Level"] = 20 });
			Tap(Page("HomeContent"), "m_licensesButton");
			Tap(Object.FindObjectsOfType<AirplaneLicensesItemView>().First(v => v.name == "Airplanes_AirplaneLicensesItemView_E140"), "m_button");
			LicensesContent licences = (LicensesContent)Page("LicensesContent");
			HangarManager hangar = Field<HangarManager>(licences, "m_hangarManager");
			EngineHost.Step(200);
			Assert.Equal("E140_Menu(Clone)", Field<GameObject>(hangar, "m_aircraft").name);
			// Each swap waits for the fade-in of the one before it.
			Tap(licences, "m_rightAirplaneButton");
			EngineHost.Step(200);
			Tap(licences, "m_rightAirplaneButton");
			EngineHost.Step(200);
			Assert.Equal("E170_Menu(Clone)", Field<GameObject>(hangar, "m_aircraft").name);
		}

		[Fact]
		public void BuyingAnAircraftWithPremiumCompletesItsLicence()
		{
			TestEngine.StartReturningPlayer(account =>
			{
				account["VirtualCurrency"]["PM"] = 200;
				account["Statistics"] = new JObject { ["Level"] = 2 };
			});
			LicensesContent licences = (LicensesContent)Page("LicensesContent");
			licences.SetData("CRJ9");
			licences.Show(UIContent.QueuePushMode.DEFAULT);
			EngineHost.Step(30);
			Tap(Field<AirplaneBuyItemView>(licences, "m_airplaneBuyItemViews"), "m_leftActionButton");
			Tap(Page("SpendMoneyContent"), "m_spendButton");
			ServerPlayFab server = ApplicationContext.current.serverPlayFab;
			// 200 PM at the start and 50 left means the CRJ9 cost 150.
			Assert.Equal(50, server.playerData.userCurrency.PremiumCurrency);
			Assert.Equal(LicenseData.LicenseStatus.COMPLETED, server.datasets.GetLicenseData("L4_0").GetLicenseStatus());
			// The server has had the purchase: its stored account holds the licence and the premium left.
			EngineHost.Step(30);
			// The first stored account is read; the test starts with a single account.
			JObject account = (JObject)JObject.Parse(File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayFabStandIn.json")))["Accounts"][0];
			// Patents is stored as JSON text, so Contains tests for the licence id as a substring.
			Assert.Contains("L4_0", (string)account["UserReadOnlyData"]["Patents"]["Value"]);
			Assert.Equal(50, (int)account["VirtualCurrency"]["PM"]);
		}
	}
}
