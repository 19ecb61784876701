using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;

/// <summary>
/// The live server session, built after a successful PlayFab login. Initialize reads the title
/// data and the player's data out of the login payload; every CloudScript call of the APIs is
/// queued through AddWork and sent one at a time, in the order it was added.
/// </summary>
public class ServerPlayFabGame : ServerPlayFab
{
    #region User data keys
    public const string KEY_FLIGHT_PLAN = "FlightPlan";
    public const string KEY_PATENTS = "Patents";
    public const string KEY_TOURNAMENT_SUBSCRIPTION = "TournamentSubscription";
    public const string KEY_AIRLINE = "Airline";
    public const string KEY_ACHIEVEMENTS = "Achievements";
    public const string KEY_SLOTS = "Slots";
    public const string KEY_CONTRACTS = "Contracts";
    public const string KEY_CONTRACT_SITUATIONS = "ContractSituations";
    public const string KEY_AIR_ROUTES = "AirRoutes";
    public const string KEY_LAST_DAILY_COLLECT = "LastDailyCollect";
    public const string KEY_DISPLAY_NAME_CHANGED = "DisplayNameChanged";
    #endregion

    /// <summary>
    /// A player with no subscription stored yet starts from a subscription that was never started.
    /// </summary>
    public const string EMPTY_TOURNAMENT_SUBSCRIPTION = "{\"Version\":-1}";

    private readonly Queue<APIRequest> m_workQueue = new Queue<APIRequest>();
    private APIRequest m_currentWork;
    private bool m_disposed;

    public ServerPlayFabGame(LoginResult loginResult, AbsPlayFabLogin playFabLogin) : base(loginResult)
    {
        this.loginResult = loginResult;
        this.userLogin = playFabLogin;
        this.isTutorial = false;

        licenseAPI = new LicenseAPI(this);
        flightActivityAPI = new FlightActivityAPI(this);
        playerUtilsAPI = new PlayerUtilsAPI(this);
    }

    /// <summary>
    /// Reports through ServerPlayFab.InitializationSuccess once the datasets, the player data, the
    /// current challenge and the shop's products are ready, or InitializationFailed when the payload
    /// cannot be read.
    /// </summary>
    public override void Initialize()
    {
        RConsole.Log("ServerPlayFabGame.Initialize", DebugTags.DEBUG_PLAYFAB);
        isInitialized = false;

        GetPlayerCombinedInfoResultPayload payload = loginResult != null ? loginResult.InfoResultPayload : null;
        if (payload == null || payload.TitleData == null)
        {
            ReportFailure("Login payload without title data");
            return;
        }

        // The session clock starts from the login: the stamp is taken now and the real time since
        // startup is counted from here.
        serverLoginTimeStamp = DateTime.UtcNow.ToTimeStamp();
        SetRealTimeSinceStartupOffset(-Time.realtimeSinceStartup);

        try
        {
            datasets = new Datasets();
            datasets.Init(payload.TitleData);

            Dictionary<string, UserDataRecord> userData = MergeUserData(payload.UserData, payload.UserReadOnlyData);

            string displayName = string.Empty;
            if (payload.AccountInfo != null && payload.AccountInfo.TitleInfo != null && !string.IsNullOrEmpty(payload.AccountInfo.TitleInfo.DisplayName))
            {
                displayName = payload.AccountInfo.TitleInfo.DisplayName;
            }
            else if (userLogin != null)
            {
                displayName = userLogin.GetGuestName();
            }

            playerData = new PlayerData(displayName, loginResult.PlayFabId ?? string.Empty, datasets);
            InitPlayerData(playerData, payload.UserVirtualCurrency, payload.PlayerStatistics, userData);
        }
        catch (Exception e)
        {
            ReportFailure("Unable to read the player data: " + e.Message);
            return;
        }

        RefreshCurrentChallenge(() =>
        {
            // The store asks StoreProducts for the products straight after the success below.
            LoadCatalog(() =>
            {
                if (m_disposed)
                {
                    return;
                }
                isInitialized = true;
                RConsole.Log("ServerPlayFabGame initialized", DebugTags.DEBUG_PLAYFAB);
                ServerPlayFab.InitializationSuccess.InvokeSafe();
            });
        });
    }

    /// <summary>
    /// Hands the catalogue's premium bundles (items bundling premium currency) to StoreProducts. A
    /// failed fetch leaves the shop without products; onLoaded is called in every case.
    /// </summary>
    private void LoadCatalog(Action onLoaded)
    {
        PlayFabClientAPI.GetCatalogItems(new GetCatalogItemsRequest(), (result) =>
        {
            List<StorePremiumProduct> premiumProducts = new List<StorePremiumProduct>();
            for (int i = 0; result.Catalog != null && i < result.Catalog.Count; i++)
            {
                CatalogItem item = result.Catalog[i];
                if (item.Bundle != null && item.Bundle.BundledVirtualCurrencies != null && item.Bundle.BundledVirtualCurrencies.ContainsKey("PM"))
                {
                    premiumProducts.Add(new StorePremiumProduct(item));
                }
            }
            StoreProducts.Instance.Initialize(premiumProducts.ToArray());
            // A store already running (a session started again) links the new products to its own.
            StoreManager.instance.SetAppStoreManager(new App_StoreManager());
            onLoaded.InvokeSafe();
        }, (error) =>
        {
            RConsole.Log("GetCatalogItems failed: " + error.GenerateErrorReport(), DebugTags.DEBUG_PLAYFAB);
            onLoaded.InvokeSafe();
        });
    }

    /// <summary>
    /// Fetches the player's entry in the leaderboard of the current tournament, then rebuilds the
    /// subscription state from it. A failed fetch leaves the state as it was; onRefreshCompleted is
    /// called in every case.
    /// </summary>
    public override void RefreshCurrentChallenge(Action onRefreshCompleted)
    {
        ChallengeInfoData challengeInfo = GetChallengeInfoForPlayer();
        if (challengeInfo == null || string.IsNullOrEmpty(challengeInfo.LeaderboardKey))
        {
            onRefreshCompleted.InvokeSafe();
            return;
        }

        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest
        {
            StatisticName = challengeInfo.LeaderboardKey,
            MaxResultsCount = 1,
            ProfileConstraints = new PlayerProfileViewConstraints { ShowDisplayName = true, ShowStatistics = true }
        };

        PlayFabClientAPI.GetLeaderboardAroundPlayer(request, (result) =>
        {
            if (m_disposed)
            {
                return;
            }

            if (result != null && result.NextReset.HasValue)
            {
                playerData.lastPlayerChallengeLeaderboard = result;
                playerData.InitTournamentSubscription(CurrentTournamentSubscriptionRaw());
            }
            else
            {
                RConsole.Log("RefreshCurrentChallenge: leaderboard without reset date", DebugTags.DEBUG_PLAYFAB);
            }
            onRefreshCompleted.InvokeSafe();
        }, (error) =>
        {
            RConsole.Log("RefreshCurrentChallenge failed: " + error.GenerateErrorReport(), DebugTags.DEBUG_PLAYFAB);
            onRefreshCompleted.InvokeSafe();
        });
    }

    /// <summary>
    /// Requests run one at a time: the next one is sent only after the previous one has answered
    /// and its callback has run.
    /// </summary>
    public override void AddWork(APIRequest request)
    {
        if (request == null || m_disposed)
        {
            return;
        }

        m_workQueue.Enqueue(request);
        RunNextWork();
    }

    public override string getUserPlayFabId()
    {
        return loginResult != null ? loginResult.PlayFabId : string.Empty;
    }

    public override string getUserSocialAccountId()
    {
        return userLogin != null ? userLogin.UserInfo.m_socialAccountId : string.Empty;
    }

    public override void Dispose()
    {
        m_disposed = true;
        m_workQueue.Clear();
        m_currentWork = null;
        if (playerData != null)
        {
            base.Dispose();
        }
    }

    private void RunNextWork()
    {
        if (m_currentWork != null || m_workQueue.Count == 0)
        {
            return;
        }

        APIRequest work = m_workQueue.Dequeue();
        m_currentWork = work;
        RConsole.Log("ServerPlayFabGame running " + work.FunctionName, DebugTags.DEBUG_PLAYFAB);

        PlayFabClientAPI.ExecuteCloudScript(work.Request, (result) =>
        {
            if (m_disposed)
            {
                return;
            }
            m_currentWork = null;
            work.Succeed(result);
            RunNextWork();
        }, (error) =>
        {
            if (m_disposed)
            {
                return;
            }
            m_currentWork = null;
            RConsole.Log(work.FunctionName + " failed: " + error.GenerateErrorReport(), DebugTags.DEBUG_PLAYFAB);
            work.Fail(error);
            RunNextWork();
        }, null, null);
    }

    /// <summary>
    /// The subscribed leaderboard when the subscription is valid, otherwise the last tournament
    /// whose rank the player has reached (the same choice PlayerData makes).
    /// </summary>
    private ChallengeInfoData GetChallengeInfoForPlayer()
    {
        if (datasets == null || playerData == null || datasets.challengeInfoData == null)
        {
            return null;
        }

        List<ChallengeInfoData> infos = datasets.challengeInfoData;
        UserTournamentSubscriptionData subscription = playerData.userTournamentSubscriptionData;
        if (subscription != null && subscription.isValid)
        {
            ChallengeInfoData subscribed = infos.Find(i => i.LeaderboardKey == subscription.LeaderboardID);
            if (subscribed != null)
            {
                return subscribed;
            }
        }

        ChallengeInfoData result = null;
        for (int i = 0; i < infos.Count; i++)
        {
            if (infos[i].Rank <= playerData.rank)
            {
                result = infos[i];
            }
        }
        return result;
    }

    private string CurrentTournamentSubscriptionRaw()
    {
        UserTournamentSubscriptionData subscription = playerData.userTournamentSubscriptionData;
        if (subscription == null)
        {
            return EMPTY_TOURNAMENT_SUBSCRIPTION;
        }

        return PlayFabSimpleJson.SerializeObject(new Dictionary<string, object>
        {
            { "LeaderboardID", subscription.LeaderboardID },
            { "ChallengeID", subscription.ChallengeID },
            { "Version", subscription.Version },
            { "NumberOfTries", subscription.NumberOfTries }
        });
    }

    private void ReportFailure(string message)
    {
        RConsole.Log("ServerPlayFabGame init failed: " + message, DebugTags.DEBUG_PLAYFAB);
        PlayFabError error = new PlayFabError();
        error.ErrorMessage = message;
        ServerPlayFab.InitializationFailed.InvokeSafe(error);
    }

    private static Dictionary<string, UserDataRecord> MergeUserData(Dictionary<string, UserDataRecord> userData, Dictionary<string, UserDataRecord> readOnlyData)
    {
        Dictionary<string, UserDataRecord> merged = new Dictionary<string, UserDataRecord>();
        if (userData != null)
        {
            foreach (KeyValuePair<string, UserDataRecord> pair in userData)
            {
                merged[pair.Key] = pair.Value;
            }
        }
        // Read-only data is written by the server only, so it wins over a client copy.
        if (readOnlyData != null)
        {
            foreach (KeyValuePair<string, UserDataRecord> pair in readOnlyData)
            {
                merged[pair.Key] = pair.Value;
            }
        }
        return merged;
    }

    private static string GetValue(Dictionary<string, UserDataRecord> userData, string key, string defaultValue)
    {
        UserDataRecord record;
        if (userData != null && userData.TryGetValue(key, out record) && record != null && !string.IsNullOrEmpty(record.Value))
        {
            return record.Value;
        }
        return defaultValue;
    }

    /// <summary>
    /// Fills a PlayerData from the player's stored values. Keys that were never written (a new
    /// player) start empty. The datasets and the PlayerData must already be set on the current server,
    /// since the contracts and the achievements read them from there.
    /// </summary>
    public static void InitPlayerData(PlayerData playerData, Dictionary<string, int> virtualCurrency,
                                             List<StatisticValue> statistics, Dictionary<string, UserDataRecord> userData)
    {
        if (userData == null)
        {
            userData = new Dictionary<string, UserDataRecord>();
        }
        if (statistics == null)
        {
            statistics = new List<StatisticValue>();
        }

        Dictionary<string, int> currencies = new Dictionary<string, int>();
        int value;
        currencies["SF"] = virtualCurrency != null && virtualCurrency.TryGetValue("SF", out value) ? value : 0;
        currencies["PM"] = virtualCurrency != null && virtualCurrency.TryGetValue("PM", out value) ? value : 0;
        currencies["PP"] = virtualCurrency != null && virtualCurrency.TryGetValue("PP", out value) ? value : 0;
        playerData.InitUserCurrency(currencies);

        playerData.InitLevelRoute(statistics);
        playerData.InitFlightPlan(GetValue(userData, KEY_FLIGHT_PLAN, string.Empty));
        playerData.InitPatents(GetValue(userData, KEY_PATENTS, string.Empty));
        playerData.InitUserAirline(GetValue(userData, KEY_AIRLINE, "{}"));
        playerData.InitSlots(GetValue(userData, KEY_SLOTS, "[]"));
        playerData.InitContracts(GetValue(userData, KEY_CONTRACTS, "[]"));
        playerData.InitContractSituations(GetValue(userData, KEY_CONTRACT_SITUATIONS, string.Empty));
        playerData.InitAirRoutes(GetValue(userData, KEY_AIR_ROUTES, "[]"));
        playerData.InitTournamentSubscription(GetValue(userData, KEY_TOURNAMENT_SUBSCRIPTION, EMPTY_TOURNAMENT_SUBSCRIPTION));

        UserDataRecord record;
        userData.TryGetValue(KEY_LAST_DAILY_COLLECT, out record);
        playerData.InitLastDailyCollect(record);

        // A player who never changed the display name may still change it once.
        if (!userData.TryGetValue(KEY_DISPLAY_NAME_CHANGED, out record) || record == null)
        {
            record = new UserDataRecord { Value = "0" };
        }
        playerData.InitDisplayNameChanged(record);

        playerData.InitStats(statistics, userData);
        // Last: the achievements' progress reads the statistics, airports and licences above.
        playerData.InitAchievements(GetValue(userData, KEY_ACHIEVEMENTS, string.Empty));
    }
}
