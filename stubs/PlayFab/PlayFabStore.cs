// Part of the PlayFab SDK stand-in (game backend SDK), no vendor type: the "server" side. Player
// accounts (ids, display name, avatar, user data, read-only data, virtual currencies, statistics,
// events) live in a JSON file under Application.persistentDataPath; title data is read from
// PlayFab/TitleData.json beside the stand-in's assembly, the statistics that reset from
// PlayFab/Statistics.json and the catalogue from PlayFab/Catalog.json.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab.Internal
{
	internal sealed class StoredEvent
	{
		public string EventId;
		public string EventName;
		public DateTime Timestamp;
		public string Body;
	}

	internal sealed class StoredAccount
	{
		public string PlayFabId;
		public List<string> CustomIds = new List<string>();
		public List<string> AndroidDeviceIds = new List<string>();
		public DateTime Created;
		public DateTime? LastLogin;
		public string DisplayName;
		public string AvatarUrl;
		public Dictionary<string, UserDataRecord> UserData = new Dictionary<string, UserDataRecord>();
		public Dictionary<string, UserDataRecord> UserReadOnlyData = new Dictionary<string, UserDataRecord>();
		public Dictionary<string, int> VirtualCurrency = new Dictionary<string, int>();
		public Dictionary<string, int> Statistics = new Dictionary<string, int>();
		public List<StoredEvent> Events = new List<StoredEvent>();
		/// <summary>The orderIds of the purchase receipts granted to the account.</summary>
		public List<string> ValidatedOrders = new List<string>();
	}

	/// <summary>
	/// How a statistic resets: its current Version and, if it resets, "Hour", "Day", "Week" (Monday
	/// 00:00 UTC) or "Month". A statistic with no definition is version 0 and never resets. A reset
	/// statistic keeps the values of its previous version.
	/// </summary>
	internal sealed class StoredStatisticDefinition
	{
		public int Version;
		public string ResetInterval;
		public Dictionary<string, int> PreviousValues = new Dictionary<string, int>();
	}

	/// <summary>A statistic of Statistics.json: its reset interval, counted in versions from Created.</summary>
	internal sealed class ShippedStatisticDefinition
	{
		public string ResetInterval;
		public DateTime Created;
	}

	internal sealed class StoredData
	{
		public List<StoredAccount> Accounts = new List<StoredAccount>();
		public Dictionary<string, StoredStatisticDefinition> StatisticDefinitions = new Dictionary<string, StoredStatisticDefinition>();
	}

	internal static class PlayFabStore
	{
		private const string FileName = "PlayFabStandIn.json";

		/// <summary>The virtual currencies of the game; a new account holds 0 of each.</summary>
		private static readonly string[] CurrencyCodes = { "SF", "PM", "PP" };

		private static StoredData s_data;
		private static string s_loadedPath;
		private static Dictionary<string, string> s_titleData;
		private static Dictionary<string, ShippedStatisticDefinition> s_statistics;
		private static List<CatalogItem> s_catalog;

		/// <summary>The account of the current session; null when nobody is logged in.</summary>
		public static string CurrentPlayFabId;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FileName); }
		}

		public static StoredData Data
		{
			get
			{
				string path = FilePath;
				// Reloaded when the data folder changes (tests point it at their own folder).
				if (s_data == null || s_loadedPath != path)
				{
					s_loadedPath = path;
					s_data = File.Exists(path) ? JsonConvert.DeserializeObject<StoredData>(File.ReadAllText(path)) : null;
					if (s_data == null)
					{
						s_data = new StoredData();
					}
				}
				return s_data;
			}
		}

		public static void Save()
		{
			string path = FilePath;
			string folder = Path.GetDirectoryName(path);
			if (!string.IsNullOrEmpty(folder))
			{
				Directory.CreateDirectory(folder);
			}
			File.WriteAllText(path, JsonConvert.SerializeObject(Data, Formatting.Indented));
		}

		public static Dictionary<string, string> TitleData
		{
			get
			{
				if (s_titleData == null)
				{
					s_titleData = ReadTitleData(Path.Combine(AppContext.BaseDirectory, "PlayFab", "TitleData.json"));
				}
				return s_titleData;
			}
		}

		/// <summary>The statistics that reset, read from the file beside the title data.</summary>
		private static Dictionary<string, ShippedStatisticDefinition> Statistics
		{
			get
			{
				if (s_statistics == null)
				{
					string path = Path.Combine(AppContext.BaseDirectory, "PlayFab", "Statistics.json");
					s_statistics = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, ShippedStatisticDefinition>>(File.ReadAllText(path)) : new Dictionary<string, ShippedStatisticDefinition>();
				}
				return s_statistics;
			}
		}

		/// <summary>The items of the title's catalogue, read from the file beside the title data.</summary>
		public static List<CatalogItem> Catalog
		{
			get
			{
				if (s_catalog == null)
				{
					string path = Path.Combine(AppContext.BaseDirectory, "PlayFab", "Catalog.json");
					s_catalog = File.Exists(path) ? JsonConvert.DeserializeObject<List<CatalogItem>>(File.ReadAllText(path)) : new List<CatalogItem>();
				}
				return s_catalog;
			}
		}

		/// <summary>Each key's value is its text; a value written as JSON object or array gives its JSON text.</summary>
		private static Dictionary<string, string> ReadTitleData(string path)
		{
			Dictionary<string, string> titleData = new Dictionary<string, string>();
			if (!File.Exists(path))
			{
				Debug.LogWarning("PlayFab stand-in: no title data file at " + path);
				return titleData;
			}
			JObject root = JObject.Parse(File.ReadAllText(path));
			foreach (JProperty property in root.Properties())
			{
				titleData[property.Name] = property.Value.Type == JTokenType.String
					? (string)property.Value
					: property.Value.ToString(Formatting.None);
			}
			return titleData;
		}

		public static StoredAccount FindByCustomId(string customId)
		{
			return Data.Accounts.Find(a => a.CustomIds.Contains(customId));
		}

		public static StoredAccount FindByAndroidDeviceId(string deviceId)
		{
			return Data.Accounts.Find(a => a.AndroidDeviceIds.Contains(deviceId));
		}

		public static StoredAccount FindById(string playFabId)
		{
			if (string.IsNullOrEmpty(playFabId))
			{
				return null;
			}
			return Data.Accounts.Find(a => a.PlayFabId == playFabId);
		}

		public static StoredAccount Current
		{
			get { return FindById(CurrentPlayFabId); }
		}

		public static StoredAccount CreateAccount()
		{
			StoredAccount account = new StoredAccount();
			account.PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
			account.Created = DateTime.UtcNow;
			for (int i = 0; i < CurrencyCodes.Length; i++)
			{
				account.VirtualCurrency[CurrencyCodes[i]] = 0;
			}
			Data.Accounts.Add(account);
			// The title's rule for a new player: the pilot is set up as the title data says.
			PlayFabCloudScript.SetUpNewPilot(account);
			return account;
		}

		/// <summary>
		/// A statistic of Statistics.json is at the version its resets since Created give; when a
		/// reset has passed, the values of the version before it are kept and the current ones start
		/// empty.
		/// </summary>
		public static StoredStatisticDefinition GetStatisticDefinition(string statisticName)
		{
			StoredStatisticDefinition definition;
			if (statisticName == null || !Data.StatisticDefinitions.TryGetValue(statisticName, out definition) || definition == null)
			{
				definition = new StoredStatisticDefinition();
			}
			ShippedStatisticDefinition shipped;
			if (statisticName == null || !Statistics.TryGetValue(statisticName, out shipped))
			{
				return definition;
			}
			definition.ResetInterval = shipped.ResetInterval;
			int version = ResetsSince(shipped.Created, shipped.ResetInterval);
			if (version != definition.Version || !Data.StatisticDefinitions.ContainsKey(statisticName))
			{
				definition.PreviousValues = new Dictionary<string, int>();
				foreach (StoredAccount account in Data.Accounts)
				{
					int value;
					if (account.Statistics.TryGetValue(statisticName, out value))
					{
						if (version == definition.Version + 1)
						{
							definition.PreviousValues[account.PlayFabId] = value;
						}
						account.Statistics.Remove(statisticName);
					}
				}
				definition.Version = version;
				Data.StatisticDefinitions[statisticName] = definition;
				Save();
			}
			return definition;
		}

		private static int ResetsSince(DateTime created, string interval)
		{
			TimeSpan since = DateTime.UtcNow - created.ToUniversalTime();
			switch (interval)
			{
				case "Hour": return (int)since.TotalHours;
				case "Day": return (int)since.TotalDays;
				case "Week": return (int)(since.TotalDays / 7);
				case "Month": return (DateTime.UtcNow.Year - created.Year) * 12 + DateTime.UtcNow.Month - created.Month;
				default: return 0;
			}
		}

		/// <summary>The next reset of a statistic after now, or null if it never resets.</summary>
		public static DateTime? NextReset(StoredStatisticDefinition definition)
		{
			DateTime now = DateTime.UtcNow;
			switch (definition.ResetInterval)
			{
				case "Hour":
					return new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0, DateTimeKind.Utc).AddHours(1);
				case "Day":
					return now.Date.AddDays(1);
				case "Week":
					int daysToMonday = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
					return DateTime.SpecifyKind(now.Date.AddDays(daysToMonday == 0 ? 7 : daysToMonday), DateTimeKind.Utc);
				case "Month":
					return new DateTime(now.Year, now.Month, 1, 0, 0, 0, DateTimeKind.Utc).AddMonths(1);
				default:
					return null;
			}
		}

		public static UserAccountInfo AccountInfo(StoredAccount account)
		{
			return new UserAccountInfo
			{
				PlayFabId = account.PlayFabId,
				Created = account.Created,
				TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName, AvatarUrl = account.AvatarUrl }
			};
		}

		public static GetPlayerCombinedInfoResultPayload CombinedInfo(StoredAccount account, GetPlayerCombinedInfoRequestParams parameters)
		{
			if (parameters == null)
			{
				return null;
			}
			GetPlayerCombinedInfoResultPayload payload = new GetPlayerCombinedInfoResultPayload();
			if (parameters.GetUserAccountInfo)
			{
				payload.AccountInfo = AccountInfo(account);
			}
			if (parameters.GetUserData)
			{
				payload.UserData = CopyRecords(account.UserData, null);
			}
			if (parameters.GetUserReadOnlyData)
			{
				payload.UserReadOnlyData = CopyRecords(account.UserReadOnlyData, parameters.UserReadOnlyDataKeys);
			}
			if (parameters.GetTitleData)
			{
				payload.TitleData = new Dictionary<string, string>(TitleData);
			}
			if (parameters.GetUserVirtualCurrency)
			{
				payload.UserVirtualCurrency = new Dictionary<string, int>(account.VirtualCurrency);
			}
			if (parameters.GetPlayerStatistics)
			{
				payload.PlayerStatistics = new List<StatisticValue>();
				foreach (KeyValuePair<string, int> statistic in account.Statistics)
				{
					payload.PlayerStatistics.Add(new StatisticValue { StatisticName = statistic.Key, Value = statistic.Value });
				}
			}
			return payload;
		}

		private static Dictionary<string, UserDataRecord> CopyRecords(Dictionary<string, UserDataRecord> records, List<string> keys)
		{
			Dictionary<string, UserDataRecord> copy = new Dictionary<string, UserDataRecord>();
			foreach (KeyValuePair<string, UserDataRecord> record in records)
			{
				if (keys == null || keys.Contains(record.Key))
				{
					copy[record.Key] = new UserDataRecord { Value = record.Value.Value, LastUpdated = record.Value.LastUpdated };
				}
			}
			return copy;
		}

		/// <summary>
		/// The accounts holding the statistic, best value first, numbered from 0; those of the
		/// previous version when asked for it.
		/// </summary>
		public static List<PlayerLeaderboardEntry> Leaderboard(string statisticName, PlayerProfileViewConstraints constraints, bool previousVersion = false)
		{
			Dictionary<string, int> previous = previousVersion ? GetStatisticDefinition(statisticName).PreviousValues : null;
			Func<StoredAccount, int?> valueOf = a =>
			{
				int value;
				bool held = previous != null ? previous.TryGetValue(a.PlayFabId, out value) : a.Statistics.TryGetValue(statisticName, out value);
				return held ? value : (int?)null;
			};
			List<StoredAccount> ranked = Data.Accounts.FindAll(a => valueOf(a).HasValue);
			ranked.Sort((a, b) =>
			{
				int byValue = valueOf(b).Value.CompareTo(valueOf(a).Value);
				return byValue != 0 ? byValue : string.CompareOrdinal(a.PlayFabId, b.PlayFabId);
			});
			List<PlayerLeaderboardEntry> entries = new List<PlayerLeaderboardEntry>();
			for (int i = 0; i < ranked.Count; i++)
			{
				StoredAccount account = ranked[i];
				PlayerLeaderboardEntry entry = new PlayerLeaderboardEntry
				{
					PlayFabId = account.PlayFabId,
					DisplayName = account.DisplayName,
					StatValue = valueOf(account).Value,
					Position = i,
					Profile = new PlayerProfileModel { PlayerId = account.PlayFabId }
				};
				if (constraints != null && constraints.ShowDisplayName)
				{
					entry.Profile.DisplayName = account.DisplayName;
				}
				if (constraints != null && constraints.ShowStatistics)
				{
					entry.Profile.Statistics = new List<StatisticModel>();
					foreach (KeyValuePair<string, int> statistic in account.Statistics)
					{
						entry.Profile.Statistics.Add(new StatisticModel { Name = statistic.Key, Value = statistic.Value });
					}
				}
				entries.Add(entry);
			}
			return entries;
		}
	}
}
