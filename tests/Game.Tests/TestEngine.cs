using System;
using System.IO;
using System.Reflection;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>Starts each test from an empty engine whose data folder is a new temporary folder.</summary>
	public static class TestEngine
	{
		public static void Reset()
		{
			string path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
			Environment.SetEnvironmentVariable("GAME_DOWNLOADS", null);
			EngineHost.Reset();
		}

		/// <summary>A returning player: the server holds this device's account, with 1,500 / 20 / 300 in its
		/// currencies and what `seed` sets in its stored account; then the README's start runs to the home page
		/// (the downloads folder stays set). Returns the account's PlayFabId.</summary>
		public static string StartReturningPlayer(Action<JObject> seed = null)
		{
			Reset();
			string playFabId = null;
			PlayFabClientAPI.LoginWithAndroidDeviceID(new LoginWithAndroidDeviceIDRequest { TitleId = "YOUR_PLAYFAB_TITLE_ID", AndroidDeviceId = SystemInfo.deviceUniqueIdentifier, CreateAccount = true },
				r => playFabId = r.PlayFabId, e => { });
			EngineHost.Step(2);
			Assert.NotNull(playFabId);
			// The server's data folder for this player: a copy of the new one with the account changed.
			string folder = Application.persistentDataPath;
			JObject store = JObject.Parse(File.ReadAllText(Path.Combine(folder, "PlayFabStandIn.json")));
			JObject account = (JObject)store["Accounts"][0];
			account["VirtualCurrency"] = new JObject { ["SF"] = 1500, ["PM"] = 20, ["PP"] = 300 };
			if (seed != null) seed(account);
			string seeded = folder + "-seeded";
			Directory.CreateDirectory(seeded);
			File.WriteAllText(Path.Combine(seeded, "PlayFabStandIn.json"), store.ToString());
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", seeded);
			Environment.SetEnvironmentVariable("GAME_DOWNLOADS", WorldDataTests.DownloadsFolder());
			Restart();
			return playFabId;
		}

		/// <summary>The README's start on the data folder in use, as when the player opens the game again; runs to
		/// the home page.</summary>
		public static void Restart()
		{
			EngineHost.Reset();
			// Master's statics outlive a start in this process: this start asks for its first scene anew.
			typeof(Master).GetField("m_lastSceneRequested", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, string.Empty);
			// What InputKeys' static constructor stores once per program: the default key bindings.
			InputKeys.Load();
			Program.RegisterScenes();
			Program.StartGame();
			EngineHost.Step(120);
			// The flights are parsed on a worker thread: frames go on until the home page shows.
			DateTime end = DateTime.UtcNow.AddSeconds(30);
			while (!(EngineHost.ActiveSceneName == "mainMenu" && ApplicationContext.current.ui.GetContentByName("HomeContent") != null
				&& ApplicationContext.current.ui.GetContentByName("HomeContent").transitionState == UIContent.TransitionState.VISIBLE) && DateTime.UtcNow < end)
			{
				EngineHost.Step();
				System.Threading.Thread.Sleep(1);
			}
		}

		/// <summary>A tap on the button that the page keeps in the named field.</summary>
		public static void Tap(object page, string buttonField)
		{
			object button = page.GetType().GetField(buttonField, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(page);
			((IPointerClickHandler)button).OnPointerClick(new PointerEventData(EventSystem.current));
		}
	}
}
