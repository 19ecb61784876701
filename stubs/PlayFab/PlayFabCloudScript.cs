// Part of the PlayFab SDK stand-in (game backend SDK), no vendor type: the CloudScript functions the
// game calls. The server logic is not rebuilt: each function applies what its request asks to the
// stored account (currencies, user data, statistics), with the prices and tables of the title data,
// and answers the FunctionResult its caller reads. Stand-in, not the vendor's code.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PlayFab.ClientModels;

namespace PlayFab.Internal
{
	internal static class PlayFabCloudScript
	{
		// Where the game reads each key at login: Patents and FlightPlan are read-only data, the rest user data.
		private const string Patents = "Patents";
		private const string Slots = "Slots";
		private const string Contracts = "Contracts";
		private const string ContractSituations = "ContractSituations";
		private const string AirRoutes = "AirRoutes";
		private const string TournamentSubscription = "TournamentSubscription";
		private const string Achievements = "Achievements";

		// UserLicenseData.LicenseExamStatus
		private const int ExamNotCompleted = 0;
		private const int ExamPayed = 1;
		private const int ExamCompleted = 2;

		/// <summary>Runs the function for the account; an unknown function gives a script error.</summary>
		public static object Run(StoredAccount account, string functionName, object parameter, out ScriptExecutionError error)
		{
			JObject args = parameter == null ? new JObject() : JObject.FromObject(parameter);
			error = null;
			object result;
			switch (functionName)
			{
				case "InitPilot": result = InitPilot(account); break;
				case "RecoverPilot": result = new JObject(); break;
				case "StartUnlockLicense": result = StartUnlockLicense(account, args); break;
				case "FinishUnlockLicense": result = FinishUnlockLicense(account, args); break;
				case "EnableLicense": result = EnableLicense(account, args); break;
				case "ReduceUnlockLicenseTime": result = ReduceUnlockLicenseTime(account, args); break;
				case "BuyAircraft": result = BuyAircraft(account, args); break;
				case "StartFlightActivity": result = new JObject(); break;
				case "EndFlightActivity": result = EndFlightActivity(account, args); break;
				case "GetAdsBonusReward": result = new JObject(); break;
				case "AssignActivities":
				case "ForceRefreshSlot": result = AssignActivities(account, args); break;
				case "ReduceRefreshTimeSlot": result = ReduceRefreshTimeSlot(account, args); break;
				case "AcceptContract":
				case "SkipContract": result = AcceptContract(account, args); break;
				case "CollectContract": result = CollectContract(account, args); break;
				case "RemoveContract": result = RemoveContract(account, args); break;
				case "CollectRewardDaily": result = CollectRewardDaily(account, args); break;
				case "ActivateChallenge": result = ActivateChallenge(account, args); break;
				case "StartChallengeActivity": result = StartChallengeActivity(account, args); break;
				case "EndChallengeActivity": result = EndChallengeActivity(account, args); break;
				case "CollectChallenge": result = CollectChallenge(account, args); break;
				case "UnlockAchievement": result = UnlockAchievement(account, args); break;
				case "UpdateUserAirline": result = UpdateUserAirline(account, args); break;
				case "DisplayNameChanged": Write(account.UserData, "DisplayNameChanged", "1"); result = new JObject(); break;
				case "SwitchPlayer": return SwitchPlayer(account, args);
				default:
					error = new ScriptExecutionError { Error = "CloudScriptNotFound", Message = "No CloudScript function " + functionName };
					return null;
			}
			PlayFabStore.Save();
			return result;
		}

		#region New pilot

		/// <summary>
		/// A new pilot as the title data sets one up: the starting currencies and licences of
		/// "NewPilot", the grind slots of the first hub ("Hub") and each owned aircraft's contract
		/// allowance for that hub count ("ContractHub").
		/// </summary>
		public static void SetUpNewPilot(StoredAccount account)
		{
			JObject newPilot = Title("NewPilot") as JObject;
			if (newPilot == null)
			{
				return;
			}
			foreach (JProperty currency in ((JObject)newPilot["VirtualCurrency"]).Properties())
			{
				account.VirtualCurrency[currency.Name] = (int)currency.Value;
			}
			int now = Now();
			JArray patents = new JArray();
			foreach (JToken licenseID in (JArray)newPilot["Licenses"])
			{
				JObject license = License((string)licenseID);
				patents.Add(new JObject { ["LicenseID"] = license["LicenseID"], ["AirplaneID"] = license["AirplaneID"], ["TimeStatus"] = 0, ["ExamStatus"] = ExamCompleted, ["TimeCompleted"] = now });
				GrantContracts(account, (string)license["AirplaneID"]);
			}
			Write(account.UserReadOnlyData, Patents, patents);
			UpdateHubSlots(account);
		}

		/// <summary>A pilot is set up once, when its account is made; a later call finds it there.</summary>
		private static JObject InitPilot(StoredAccount account)
		{
			if (!account.UserReadOnlyData.ContainsKey(Patents))
			{
				SetUpNewPilot(account);
			}
			return new JObject();
		}

		/// <summary>The hubs the routes opened so far have reached, as the client's own airport list counts them.</summary>
		private static int HubCount(StoredAccount account)
		{
			int routes = Read(account.UserData, AirRoutes).Count;
			int count = 0;
			foreach (JToken hub in (JArray)Title("Hub"))
			{
				if ((int)hub["Route"] <= routes)
				{
					count++;
				}
			}
			return count;
		}

		/// <summary>Adds grind slots up to the hub's "Grind" count; true when slots were added.</summary>
		private static bool UpdateHubSlots(StoredAccount account)
		{
			JToken hub = Row("Hub", "HubCount", HubCount(account));
			JArray slots = Read(account.UserData, Slots);
			int grindSlots = 0;
			int lastID = 0;
			foreach (JToken slot in slots)
			{
				if (string.IsNullOrEmpty((string)slot["ContractID"]))
				{
					grindSlots++;
					lastID = Math.Max(lastID, (int)slot["SlotID"]);
				}
			}
			int wanted = hub != null ? (int)hub["Grind"] : 0;
			for (int i = grindSlots; i < wanted; i++)
			{
				slots.Add(new JObject { ["SlotID"] = ++lastID });
			}
			Write(account.UserData, Slots, slots);
			return wanted > grindSlots;
		}

		/// <summary>
		/// The aircraft's contract allowance becomes the "ContractHub" count of the player's hubs. The
		/// map offers no more contracts than that in all (one contract template each), so the other
		/// aircraft's allowances are taken back.
		/// </summary>
		private static void GrantContracts(StoredAccount account, string airplaneID)
		{
			JToken contractHub = Row("ContractHub", "HubCount", HubCount(account));
			JArray situations = Read(account.UserData, ContractSituations);
			JToken situation = Find(situations, "AirplaneID", airplaneID);
			if (situation == null)
			{
				situation = new JObject { ["AirplaneID"] = airplaneID };
				situations.Add(situation);
			}
			foreach (JToken other in situations)
			{
				other["AvailableCount"] = 0;
			}
			situation["AvailableCount"] = contractHub != null ? (int)contractHub["Contracts"] : 0;
			Write(account.UserData, ContractSituations, situations);
		}

		#endregion

		#region Licences

		private static JObject StartUnlockLicense(StoredAccount account, JObject args)
		{
			JObject license = License((string)args["LicenseID"]);
			if (AddPatent(account, license, Now()))
			{
				Spend(account, "SF", (int)license["VCS"], "VCPToVCS");
			}
			return new JObject();
		}

		private static JObject FinishUnlockLicense(StoredAccount account, JObject args)
		{
			JObject license = License((string)args["LicenseID"]);
			bool premium = (bool)args["UsePremiumCurrency"];
			JObject result = new JObject();
			if (premium && (bool)args["ForceUnlock"])
			{
				// Started, finished and enabled at once: a licence never started costs VCPUnlock, one
				// under way what is left of its countdown plus the exam.
				int cost = AddPatent(account, license, Now()) ? (int)license["VCPUnlock"] : RemainingCost(account, license) + (int)license["VCPSkipExam"];
				SetPatent(account, license, 0, ExamPayed);
				Spend(account, "PM", cost, null);
				result["ContractSituation"] = Completed(account, license);
			}
			else
			{
				if (premium)
				{
					Spend(account, "PM", RemainingCost(account, license), null);
				}
				SetPatent(account, license, 0, -1);
			}
			return result;
		}

		private static JObject EnableLicense(StoredAccount account, JObject args)
		{
			JObject license = License((string)args["LicenseID"]);
			bool premium = (bool)args["UsePremiumCurrency"];
			if (premium)
			{
				Spend(account, "PM", (int)license["VCPSkipExam"], null);
			}
			SetPatent(account, license, -1, premium ? ExamPayed : ExamCompleted);
			return new JObject { ["ContractSituation"] = Completed(account, license) };
		}

		private static JObject ReduceUnlockLicenseTime(StoredAccount account, JObject args)
		{
			JArray patents = Read(account.UserReadOnlyData, Patents);
			JToken patent = Find(patents, "LicenseID", (string)args["LicenseID"]);
			if (patent != null && (int)patent["TimeStatus"] != 0)
			{
				patent["TimeStatus"] = (int)patent["TimeStatus"] - (int)Title("Config")["AdsToTime"];
				Write(account.UserReadOnlyData, Patents, patents);
			}
			return new JObject();
		}

		/// <summary>The aircraft's licence zero, bought with soft currency (premium for the shortfall) or all in premium.</summary>
		private static JObject BuyAircraft(StoredAccount account, JObject args)
		{
			JObject license = License((string)args["LicenseID"]);
			if (AddPatent(account, license, Now()))
			{
				if ((bool)args["UsePremiumCurrency"])
				{
					int vcpUnlock = (int)license["VCPUnlock"];
					Spend(account, "PM", vcpUnlock > 0 ? vcpUnlock : Convert((int)license["VCS"], "VCPToVCS"), null);
				}
				else
				{
					Spend(account, "SF", (int)license["VCS"], "VCPToVCS");
				}
			}
			SetPatent(account, license, 0, ExamCompleted);
			return new JObject { ["ContractSituation"] = Completed(account, license) };
		}

		/// <summary>A completed licence renews its aircraft's contract allowance; gives the account's contract situation.</summary>
		private static JToken Completed(StoredAccount account, JObject license)
		{
			GrantContracts(account, (string)license["AirplaneID"]);
			return Read(account.UserData, ContractSituations);
		}

		/// <summary>Adds the licence to the patents, its countdown started at timeStatus; false if it was there already.</summary>
		private static bool AddPatent(StoredAccount account, JObject license, int timeStatus)
		{
			JArray patents = Read(account.UserReadOnlyData, Patents);
			if (Find(patents, "LicenseID", (string)license["LicenseID"]) != null)
			{
				return false;
			}
			patents.Add(new JObject { ["LicenseID"] = license["LicenseID"], ["AirplaneID"] = license["AirplaneID"], ["TimeStatus"] = timeStatus, ["ExamStatus"] = ExamNotCompleted, ["TimeCompleted"] = 0 });
			Write(account.UserReadOnlyData, Patents, patents);
			return true;
		}

		/// <summary>Sets the patent's countdown and exam status; -1 leaves a value as it is.</summary>
		private static void SetPatent(StoredAccount account, JObject license, int timeStatus, int examStatus)
		{
			JArray patents = Read(account.UserReadOnlyData, Patents);
			JToken patent = Find(patents, "LicenseID", (string)license["LicenseID"]);
			if (patent == null)
			{
				return;
			}
			if (timeStatus >= 0)
			{
				patent["TimeStatus"] = timeStatus;
			}
			if (examStatus >= 0)
			{
				patent["ExamStatus"] = examStatus;
				patent["TimeCompleted"] = Now();
			}
			Write(account.UserReadOnlyData, Patents, patents);
		}

		/// <summary>The premium that finishes the countdown now: one per "VCPToTime" seconds left, rounded up.</summary>
		private static int RemainingCost(StoredAccount account, JObject license)
		{
			JToken patent = Find(Read(account.UserReadOnlyData, Patents), "LicenseID", (string)license["LicenseID"]);
			if (patent == null || (int)patent["TimeStatus"] == 0)
			{
				return 0;
			}
			int remaining = (int)patent["TimeStatus"] + (int)license["Time"] - Now();
			return remaining > 0 ? Convert(remaining, "VCPToTime") : 0;
		}

		#endregion

		#region Flights and slots

		/// <summary>
		/// Credits the flight's rewards, marks its slot flown and answers the account's slots. A grind
		/// slot recharges until one hour after the flight started, as the client sets it.
		/// </summary>
		private static JObject EndFlightActivity(StoredAccount account, JObject args)
		{
			Add(account, "SF", (int)args["SoftReward"]);
			Add(account, "PP", (int)args["FPReward"]);
			JArray slots = Read(account.UserData, Slots);
			JToken slot = Find(slots, "SlotID", (int)args["SlotID"]);
			if (slot != null)
			{
				slot["Completed"] = !(bool)args["Crashed"] || (slot["Completed"] != null && (bool)slot["Completed"]);
				if (string.IsNullOrEmpty((string)slot["ContractID"]))
				{
					slot["RefreshFinishDate"] = Now() - (int)args["Duration"] + 3600;
				}
				Write(account.UserData, Slots, slots);
			}
			return new JObject { [Slots] = slots };
		}

		/// <summary>Keeps the slot activities the client assigned, each under its SlotID.</summary>
		private static JObject AssignActivities(StoredAccount account, JObject args)
		{
			JArray slots = Read(account.UserData, Slots);
			foreach (JToken activity in JArray.Parse((string)args["SlotActivities"]))
			{
				JToken slot = Find(slots, "SlotID", (int)activity["SlotID"]);
				if (slot != null)
				{
					slot.Replace(activity);
				}
				else
				{
					slots.Add(activity);
				}
			}
			Write(account.UserData, Slots, slots);
			return new JObject();
		}

		private static JObject ReduceRefreshTimeSlot(StoredAccount account, JObject args)
		{
			JArray slots = Read(account.UserData, Slots);
			JToken slot = Find(slots, "SlotID", (int)args["SlotID"]);
			if (slot != null && slot["RefreshFinishDate"] != null)
			{
				slot["RefreshFinishDate"] = (int)slot["RefreshFinishDate"] - (int)Title("Config")["AdsToTime"];
				Write(account.UserData, Slots, slots);
			}
			return new JObject();
		}

		#endregion

		#region Contracts

		/// <summary>
		/// Keeps the contract and its slot activities. Accepting costs its pilot points (premium for
		/// the shortfall); skipping costs the premium AdditionalCost instead.
		/// </summary>
		private static JObject AcceptContract(StoredAccount account, JObject args)
		{
			JArray contracts = Read(account.UserData, Contracts);
			string contractID = (string)args["ContractID"];
			if (Find(contracts, "ContractID", contractID) == null)
			{
				contracts.Add(new JObject
				{
					["ContractID"] = contractID, ["TemplateID"] = args["TemplateID"], ["AirplaneID"] = args["AirplaneID"],
					["AirportHubID"] = args["AirportHubID"], ["AirportOtherID"] = args["AirportOthers"], ["Duration"] = args["Duration"],
					["Reward"] = args["Reward"], ["RewardVCP"] = args["RewardVCP"], ["RewardAD"] = args["RewardAD"],
					["Revenue"] = args["RouteReward"], ["Cost"] = args["Cost"], ["StartTS"] = Now()
				});
				Write(account.UserData, Contracts, contracts);
				AssignActivities(account, args);
				if (args["AdditionalCost"] != null)
				{
					Spend(account, "PM", (int)args["AdditionalCost"], null);
				}
				else
				{
					Spend(account, "PP", (int)args["Cost"], "VCPToPP");
				}
			}
			return new JObject();
		}

		/// <summary>
		/// Pays the contract (its ad bonus when watched), opens its route, uses one of the aircraft's
		/// contracts and answers the contract situation, with the slots when a new hub added some.
		/// </summary>
		private static JObject CollectContract(StoredAccount account, JObject args)
		{
			JArray contracts = Read(account.UserData, Contracts);
			JToken contract = Find(contracts, "ContractID", (string)args["ContractID"]);
			JObject result = new JObject();
			if (contract == null)
			{
				return result;
			}
			int soft = (int)contract["Reward"];
			int premium = (int)contract["RewardVCP"];
			if ((bool)args["IsADView"])
			{
				if (soft > 0)
				{
					soft += (int)contract["RewardAD"];
				}
				else
				{
					premium += (int)contract["RewardAD"];
				}
			}
			Add(account, "SF", soft);
			Add(account, "PM", premium);
			RemoveContract(account, args);

			string airplaneID = (string)contract["AirplaneID"];
			JArray routes = Read(account.UserData, AirRoutes);
			routes.Add(new JObject
			{
				["AirRouteID"] = airplaneID + (string)contract["AirportHubID"] + (string)contract["AirportOtherID"], ["AirplaneID"] = airplaneID,
				["AirportHubID"] = contract["AirportHubID"], ["AirportOtherID"] = contract["AirportOtherID"], ["Revenue"] = contract["Revenue"], ["OpenTS"] = Now()
			});
			Write(account.UserData, AirRoutes, routes);
			// One more route, and the next level once the routes reach its "Livello" count, as the client counts them.
			int route;
			account.Statistics.TryGetValue("Route", out route);
			account.Statistics["Route"] = ++route;
			int level;
			if (!account.Statistics.TryGetValue("Level", out level))
			{
				level = 1;
			}
			JToken nextLevel = Row("Livello", "Level", level + 1);
			if (nextLevel != null && route >= (int)nextLevel["Route"])
			{
				account.Statistics["Level"] = level + 1;
			}

			JArray situations = Read(account.UserData, ContractSituations);
			JToken situation = Find(situations, "AirplaneID", airplaneID);
			if (situation != null && (int)situation["AvailableCount"] > 0)
			{
				situation["AvailableCount"] = (int)situation["AvailableCount"] - 1;
				Write(account.UserData, ContractSituations, situations);
			}
			result["ContractSituation"] = situations;
			if (UpdateHubSlots(account))
			{
				result[Slots] = Read(account.UserData, Slots);
			}
			return result;
		}

		/// <summary>Drops the contract and its slot activities.</summary>
		private static JObject RemoveContract(StoredAccount account, JObject args)
		{
			string contractID = (string)args["ContractID"];
			JArray contracts = Read(account.UserData, Contracts);
			RemoveAll(contracts, "ContractID", contractID);
			Write(account.UserData, Contracts, contracts);
			JArray slots = Read(account.UserData, Slots);
			RemoveAll(slots, "ContractID", contractID);
			Write(account.UserData, Slots, slots);
			return new JObject();
		}

		private static JObject CollectRewardDaily(StoredAccount account, JObject args)
		{
			Add(account, "SF", (int)args["SoftReward"]);
			Write(account.UserData, "LastDailyCollect", Now().ToString());
			return new JObject();
		}

		#endregion

		#region Challenges

		/// <summary>Subscribes the player to the current version of the rank's challenge leaderboard.</summary>
		private static JObject ActivateChallenge(StoredAccount account, JObject args)
		{
			string leaderboard = (string)Row("ChallengeInfo", "Rank", (int)args["Rank"])["LeaderboardKey"];
			JObject subscription = new JObject
			{
				["LeaderboardID"] = leaderboard, ["ChallengeID"] = args["ChallengeID"],
				["Version"] = PlayFabStore.GetStatisticDefinition(leaderboard).Version, ["NumberOfTries"] = 0
			};
			Write(account.UserData, TournamentSubscription, subscription);
			return new JObject { [TournamentSubscription] = subscription };
		}

		private static JObject StartChallengeActivity(StoredAccount account, JObject args)
		{
			Spend(account, "PM", (int)args["Cost"], null);
			JObject subscription = Subscription(account);
			subscription["NumberOfTries"] = (int)subscription["NumberOfTries"] + 1;
			Write(account.UserData, TournamentSubscription, subscription);
			return new JObject();
		}

		/// <summary>Keeps the best score of the subscribed leaderboard's current version.</summary>
		private static JObject EndChallengeActivity(StoredAccount account, JObject args)
		{
			string leaderboard = (string)Subscription(account)["LeaderboardID"];
			if (!string.IsNullOrEmpty(leaderboard) && (int)args["Version"] == PlayFabStore.GetStatisticDefinition(leaderboard).Version)
			{
				int best;
				int score = (int)args["Score"];
				account.Statistics[leaderboard] = account.Statistics.TryGetValue(leaderboard, out best) ? Math.Max(best, score) : score;
			}
			return new JObject();
		}

		private static JObject CollectChallenge(StoredAccount account, JObject args)
		{
			Add(account, "SF", (int)args["VcsRewardAmount"]);
			Add(account, "PP", (int)args["FpsRewardAmount"]);
			Add(account, "PM", (int)args["VcpRewardAmount"]);
			Write(account.UserData, TournamentSubscription, new JObject { ["LeaderboardID"] = "", ["ChallengeID"] = 0, ["Version"] = -1, ["NumberOfTries"] = 0 });
			return new JObject();
		}

		private static JObject Subscription(StoredAccount account)
		{
			UserDataRecord record;
			return account.UserData.TryGetValue(TournamentSubscription, out record) ? JObject.Parse(record.Value) : new JObject { ["Version"] = -1, ["NumberOfTries"] = 0 };
		}

		#endregion

		#region Player

		/// <summary>Pays the achievement's next tier ("Achievements" Reward1..3) and keeps the tier reached.</summary>
		private static JObject UnlockAchievement(StoredAccount account, JObject args)
		{
			string achievementID = (string)args["CurrentAchievementId"];
			UserDataRecord record;
			JObject achievements = account.UserData.TryGetValue(Achievements, out record) && !string.IsNullOrEmpty(record.Value) ? JObject.Parse(record.Value) : new JObject();
			int tier = achievements[achievementID] != null ? (int)achievements[achievementID] : 0;
			JToken achievement = Find((JArray)Title("Achievements"), "AchievementID", achievementID);
			if (achievement != null)
			{
				Add(account, "PM", (int)achievement["Reward" + Math.Min(tier + 1, 3)]);
			}
			achievements[achievementID] = Math.Min(tier + 1, 3);
			Write(account.UserData, Achievements, achievements);
			return new JObject();
		}

		private static JObject UpdateUserAirline(StoredAccount account, JObject args)
		{
			Write(account.UserData, "Airline", new JObject { ["Name"] = args["AirlineName"], ["C1"] = args["C1"], ["C2"] = args["C2"], ["C3"] = args["C3"] });
			return new JObject();
		}

		/// <summary>Copies the account NewID's game data onto the current account; false when there is no such account.</summary>
		private static bool SwitchPlayer(StoredAccount account, JObject args)
		{
			StoredAccount source = PlayFabStore.FindById((string)args["NewID"]);
			if (source == null)
			{
				return false;
			}
			account.UserData = JsonConvert.DeserializeObject<Dictionary<string, UserDataRecord>>(JsonConvert.SerializeObject(source.UserData));
			account.UserReadOnlyData = JsonConvert.DeserializeObject<Dictionary<string, UserDataRecord>>(JsonConvert.SerializeObject(source.UserReadOnlyData));
			account.VirtualCurrency = new Dictionary<string, int>(source.VirtualCurrency);
			account.Statistics = new Dictionary<string, int>(source.Statistics);
			PlayFabStore.Save();
			return true;
		}

		#endregion

		#region Helpers

		private static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		private static JToken Title(string key)
		{
			string value;
			return PlayFabStore.TitleData.TryGetValue(key, out value) ? JToken.Parse(value) : null;
		}

		private static JToken Row(string key, string field, int value)
		{
			JArray rows = Title(key) as JArray;
			return rows == null ? null : Find(rows, field, value);
		}

		private static JObject License(string licenseID)
		{
			return (JObject)Find((JArray)Title("Licenze"), "LicenseID", licenseID);
		}

		private static JToken Find(JArray rows, string field, object value)
		{
			foreach (JToken row in rows)
			{
				JToken cell = row[field];
				if (cell != null && cell.Type != JTokenType.Null && cell.ToObject(value.GetType()).Equals(value))
				{
					return row;
				}
			}
			return null;
		}

		private static void RemoveAll(JArray rows, string field, string value)
		{
			for (int i = rows.Count - 1; i >= 0; i--)
			{
				if ((string)rows[i][field] == value)
				{
					rows.RemoveAt(i);
				}
			}
		}

		private static JArray Read(Dictionary<string, UserDataRecord> data, string key)
		{
			UserDataRecord record;
			return data.TryGetValue(key, out record) && !string.IsNullOrEmpty(record.Value) ? JArray.Parse(record.Value) : new JArray();
		}

		private static void Write(Dictionary<string, UserDataRecord> data, string key, object value)
		{
			JToken token = value as JToken;
			data[key] = new UserDataRecord { Value = token != null ? token.ToString(Formatting.None) : (string)value, LastUpdated = DateTime.UtcNow };
		}

		private static void Add(StoredAccount account, string currency, int amount)
		{
			int balance;
			account.VirtualCurrency.TryGetValue(currency, out balance);
			account.VirtualCurrency[currency] = balance + amount;
		}

		/// <summary>The premium worth of an amount at the "Config" rate: one premium per rate units, rounded up.</summary>
		private static int Convert(int amount, string rate)
		{
			return (int)Math.Ceiling((double)amount / (int)Title("Config")[rate]);
		}

		/// <summary>Spends the amount; with a rate, a shortfall is paid in premium at that rate.</summary>
		private static void Spend(StoredAccount account, string currency, int amount, string rate)
		{
			int balance;
			account.VirtualCurrency.TryGetValue(currency, out balance);
			if (rate == null || balance >= amount)
			{
				Add(account, currency, -amount);
				return;
			}
			account.VirtualCurrency[currency] = 0;
			Add(account, "PM", -Convert(amount - balance, rate));
		}

		#endregion
	}
}
