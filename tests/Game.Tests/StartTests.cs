using System;
using System.IO;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		/// <summary>A returning player: the start runs every loading step, logs in with the device and shows the home page
		/// with the account and currencies the server holds.</summary>
		[Fact]
		public void StartReachesHomeWithThePlayersServerAccount()
		{
			TestEngine.Reset();
			string playFabId = null;
			PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest { TitleId = "YOUR_PLAYFAB_TITLE_ID", AndroidDeviceId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true },
				r => playFabId = r.PlayFabId, e => { });
			EngineHost.Step(2);
			Assert.NotNull(playFabId);
			// The server holds some currency for this player: a copy of its data folder with the amounts set.
			string folder = Application.persistentDataPath;
			JObject store = JObject.Parse(File.ReadAllText(Path.Combine(folder, "PlayFabStandIn.json")));
			store["Accounts"][0]["VirtualCurrency"] = new JObject { ["SF"] = 1500, ["PM"] = 20, ["PP"] = 300 };
			string seeded = folder + "-seeded";
			Directory.CreateDirectory(seeded);
			File.WriteAllText(Path.Combine(seeded, "PlayFabStandIn.json"), store.ToString());
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", seeded);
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

			Assert.Equal("mainMenu", EngineHost.ActiveSceneName);
			UIManager ui = ApplicationContext.current.ui;
			Assert.Equal(UIContent.TransitionState.VISIBLE, ui.GetContentByName("HomeContent").transitionState);
			Assert.Equal(UIContent.TargetState.VISIBLE, ui.GetContentByName("TopMenuContent").currentTargetState);
			Assert.Equal(UIContent.TargetState.VISIBLE, ui.GetContentByName("BottomMenuContent").currentTargetState);
			ServerPlayFab server = ApplicationContext.current.serverPlayFab;
			Assert.False(server.isTutorial);
			Assert.Equal(playFabId, server.getUserPlayFabId());
			Assert.Equal(1500, server.playerData.userCurrency.SoftCurrency);
			Assert.Equal(20, server.playerData.userCurrency.PremiumCurrency);
			Assert.Equal(300, server.playerData.userCurrency.PilotPointCurrency);
			Assert.Equal(1, server.playerData.level);
		}
	}
}
