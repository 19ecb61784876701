using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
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
			ResetStatics();
		}

		static Dictionary<FieldInfo, object> s_firstValues;

		// Each test's game starts as a new program would: the game's static fields get back the values they
		// had before the first test (collections as copies of them).
		static void ResetStatics()
		{
			if (s_firstValues == null)
			{
				s_firstValues = new Dictionary<FieldInfo, object>();
				foreach (Type t in typeof(GameInitializer).Assembly.GetTypes())
				{
					if (t.ContainsGenericParameters) continue;
					RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) s_firstValues[f] = f.GetValue(null);
				}
			}
			foreach (KeyValuePair<FieldInfo, object> p in s_firstValues)
				p.Key.SetValue(null, p.Value is ICollection && p.Value.GetType().IsGenericType ? Activator.CreateInstance(p.Value.GetType(), p.Value)
					: p.Value is Array ? ((Array)p.Value).Clone() : p.Value);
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
			EngineHost.Reset();
			Program.RegisterScenes();
			Program.StartGame();
			EngineHost.Step(120);
			return playFabId;
		}
	}
}
