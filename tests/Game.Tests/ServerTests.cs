using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
	public class ServerTests
	{
		/// <summary>A level 2 pilot with enough soft currency buys the second aircraft on its licences page.</summary>
		[Fact]
		public void BoughtAircraftIsCompletedAndThePageRefreshed()
		{
			TestEngine.StartReturningPlayer(account =>
			{
				account["VirtualCurrency"]["SF"] = 20000;
				account["Statistics"] = new JObject { ["Level"] = 2 };
			});
			ApplicationContext app = ApplicationContext.current;
			LicensesContent licenses = app.ui.GetOrLoadContentForCurrentPageFromPrefab<LicensesContent>("LicensesContent", app);
			licenses.SetData("CRJ9");
			licenses.Show();
			EngineHost.Step(10);
			AirplaneBuyItemView buyView = licenses.GetComponentInChildren<AirplaneBuyItemView>(true);
			Assert.True(buyView.gameObject.activeSelf);
			Tap(buyView.transform.Find("m_rightActionButton").GetComponent<UIBaseButton>());
			EngineHost.Step(10);

			LicenseData license = app.serverPlayFab.datasets.GetLicenseData("L4_0");
			Assert.Equal(LicenseData.LicenseStatus.COMPLETED, license.GetLicenseStatus());
			Assert.Equal(5000, app.serverPlayFab.playerData.userCurrency.SoftCurrency);
			Assert.False(buyView.gameObject.activeSelf);
			// The server's answer gives the new aircraft its contracts on the map.
			Assert.Contains(RW_Main.Contracts, c => c.AirplaneID == "CRJ9");
		}

		/// <summary>After the first-run tutorial (as FaultTests goes through it) the new pilot has an aircraft, and the map
		/// offers contracts for it and a flight for each slot.</summary>
		[Fact]
		public void NewPilotAfterTheTutorialHasAnAircraftAndContractsOnTheMap()
		{
			new FaultTests().ANewInstallsTutorialFliesItsMissionAndEndsWithTheAccountMade();
			ApplicationContext app = ApplicationContext.current;
			((HomeContent)app.ui.GetContentByName("HomeContent")).GoToWorldMap();
			EngineHost.Step(30);
			Assert.Equal(UIContent.TransitionState.VISIBLE, app.ui.GetContentByName("WorldMapContent").transitionState);
			Assert.Equal("E140", Assert.Single(app.serverPlayFab.playerData.GetUnlockedAirplanes()).AirplaneID);
			Assert.Equal(2, RW_Main.Contracts.FindAll(c => c.AirplaneID == "E140").Count);
			Assert.Equal(3, RW_Main.ActivitiesList.FindAll(a => a.isGrindActivity).Count);
			Assert.True(app.serverPlayFab.playerData.CanOpenAirRoute());
		}

		/// <summary>The shop has a button for each of the catalogue's premium bundles; the store is unpaid, so a tap on any
		/// ends as a failed purchase.</summary>
		[Fact]
		public void ShopListsTheCatalogueBundlesAndAPurchaseFails()
		{
			TestEngine.StartReturningPlayer(account => { });
			ApplicationContext app = ApplicationContext.current;
			// The top bar's "+" by the premium currency opens the shop.
			Tap(app.ui.GetContentByName("TopMenuContent").transform.Find("addRF").GetComponent<UIBaseButton>());
			EngineHost.Step(10);
			MoneyContent shop = (MoneyContent)app.ui.GetContentByName("MoneyContent");
			Assert.Equal(UIContent.TransitionState.VISIBLE, shop.transitionState);
			UIIndexedButton[] buttons = shop.GetComponentsInChildren<UIIndexedButton>(true);
			string[] premium = { "100", "550", "1,200", "2,500" };
			Assert.Equal(premium.Length, buttons.Length);
			for (int i = 0; i < buttons.Length; i++)
			{
				Assert.True(buttons[i].gameObject.activeSelf);
				Assert.StartsWith(premium[i] + " - ", buttons[i].GetComponentInChildren<TextLocalized>(true).text);
				Tap(buttons[i]);
				Assert.Equal(UIContent.TargetState.VISIBLE, app.ui.fullscreenActivityIndicator.currentTargetState);
				EngineHost.Step(5);
				Assert.Equal(UIContent.TargetState.HIDDEN, app.ui.fullscreenActivityIndicator.currentTargetState);
				Assert.Equal(UIContent.TransitionState.VISIBLE, shop.transitionState);
			}
			Assert.Equal(20, app.serverPlayFab.playerData.userCurrency.PremiumCurrency);
		}

		private static void Tap(UIBaseButton button)
		{
			((IPointerClickHandler)button).OnPointerClick(new PointerEventData(null));
		}
	}
}
