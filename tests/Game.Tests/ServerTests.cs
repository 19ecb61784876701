using System;
using System.IO;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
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
			StartReturningPlayer(account =>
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

		/// <summary>The shop lists the catalogue's premium bundles; the store is unpaid, so a tap on one ends as a failed purchase.</summary>
		[Fact]
		public void ShopListsTheCatalogueBundlesAndAPurchaseFails()
		{
			StartReturningPlayer(account => { });
			ApplicationContext app = ApplicationContext.current;
			// The top bar's "+" by the premium currency opens the shop.
			Tap(app.ui.GetContentByName("TopMenuContent").transform.Find("addRF").GetComponent<UIBaseButton>());
			EngineHost.Step(10);
			MoneyContent shop = (MoneyContent)app.ui.GetContentByName("MoneyContent");
			Assert.Equal(UIContent.TransitionState.VISIBLE, shop.transitionState);
			// Its one product button shows the first bundle of the catalogue: 100 premium.
			UIIndexedButton button = shop.GetComponentInChildren<UIIndexedButton>(true);
			Assert.True(button.gameObject.activeSelf);
			Assert.StartsWith("100 - ", button.GetComponentInChildren<TextLocalized>(true).text);
			Assert.Equal(4, StoreProducts.Instance.PremiumProducts.Length);

			Tap(button);
			Assert.Equal(UIContent.TargetState.VISIBLE, app.ui.fullscreenActivityIndicator.currentTargetState);
			EngineHost.Step(5);
			Assert.Equal(UIContent.TargetState.HIDDEN, app.ui.fullscreenActivityIndicator.currentTargetState);
			Assert.Equal(UIContent.TransitionState.VISIBLE, shop.transitionState);
			Assert.Equal(20, app.serverPlayFab.playerData.userCurrency.PremiumCurrency);
		}

		private static void Tap(UIBaseButton button)
		{
			((IPointerClickHandler)button).OnPointerClick(new PointerEventData(null));
		}

		/// <summary>Logs in once to create the account, changes its stored data, then runs the start to the home page.</summary>
		private static void StartReturningPlayer(Action<JObject> seed)
		{
			TestEngine.Reset();
			PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest { TitleId = "YOUR_PLAYFAB_TITLE_ID", AndroidDeviceId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true },
				r => { }, e => { });
			EngineHost.Step(2);
			// A copy of the data folder with the account changed, as the server would hold it.
			string folder = Application.persistentDataPath;
			JObject store = JObject.Parse(File.ReadAllText(Path.Combine(folder, "PlayFabStandIn.json")));
			seed((JObject)store["Accounts"][0]);
			Directory.CreateDirectory(folder + "-seeded");
			File.WriteAllText(Path.Combine(folder + "-seeded", "PlayFabStandIn.json"), store.ToString());
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", folder + "-seeded");
			Environment.SetEnvironmentVariable("GAME_DOWNLOADS", WorldDataTests.DownloadsFolder());
			try
			{
				EngineHost.Reset();
				Program.RegisterScenes();
				Program.StartGame();
				EngineHost.Step(120);
			}
			finally
			{
				Environment.SetEnvironmentVariable("GAME_DOWNLOADS", null);
			}
			Assert.Equal(UIContent.TransitionState.VISIBLE, ApplicationContext.current.ui.GetContentByName("HomeContent").transitionState);
		}
	}
}
