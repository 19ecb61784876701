/*
 * Holds the signed-in player's game state and keeps it in step with the game tables in the
 * Datasets reference passed to the constructor. The Init methods parse raw server records or
 * statistic lists into fields. The Local methods then change that state on the client after the
 * player acts, deducting currency, advancing levels and unlocking hubs. Static events report
 * level, rank, route, max-route, airport and slot changes to listeners. The query methods combine
 * licence, hub, contract, statistic and leaderboard data into values for the UI. InitAirRoutes
 * needs hubData from the datasets, and InitTournamentSubscription only refreshes the tournament
 * state once lastPlayerChallengeLeaderboard has been set.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;


public class PlayerData
{
    /// <summary>
    /// Starts at 1 and is then overwritten from the "Level" statistic; LocalIncreaseRoute raises it
    /// by at most one per call.
    /// </summary>
    private int m_level = 1;
    private int m_routes;
    /// <summary>
    /// Never set directly; it is always derived from m_level through GetRankByLevel.
    /// </summary>
    private int m_rank = 1;
	private System.Collections.Generic.List<UserLicenseData> m_patentsData = new System.Collections.Generic.List<UserLicenseData>();
	/// <summary>
	/// Holds the licences whose License.IsZero is true, kept apart from m_patentsData; the IsZero
	/// licences decide which airplanes are unlocked.
	/// </summary>
	private System.Collections.Generic.List<UserLicenseData> m_patentsZeroData = new System.Collections.Generic.List<UserLicenseData>();
    private Currencies m_userCurrency;
    private UserAirlineData m_userAirlineData;
    private UserFlightPlanData m_userFlightPlanData;
    private System.Collections.Generic.List<AchievementInfo> m_userAchievements;
    private System.Collections.Generic.List<UserSlotData> m_userSlots;
    private System.Collections.Generic.List<UserContractData> m_userContracts;
    /// <summary>
    /// Per-airplane counts of contracts still available; GetContractAvailableCount sums them and
    /// RemoveAvailableContract decrements them.
    /// </summary>
    private System.Collections.Generic.List<UserContractSituationData> m_userContractSitutation = new System.Collections.Generic.List<UserContractSituationData>();
    private System.Collections.Generic.List<UserAirRouteData> m_userAirRoutes = new System.Collections.Generic.List<UserAirRouteData>();
    /// <summary>
    /// Sum of Revenue over every route added by InitAirRoutes and UpdateAirRoutes; both add onto
    /// the current value rather than resetting it.
    /// </summary>
    public int HourReward { get; private set; }
    /// <summary>
    /// Same routes as m_userAirRoutes, but passed through AddIfNew, so a route already present is
    /// not added twice.
    /// </summary>
    private System.Collections.Generic.List<UserAirRouteData> m_userUniqueAirRoutes = new System.Collections.Generic.List<UserAirRouteData>();
    private System.Collections.Generic.List<RW_Airport> m_userAirports = new System.Collections.Generic.List<RW_Airport>();
    /// <summary>
    /// Same as m_userAirports but without the end-of-game airport.
    /// </summary>
    private System.Collections.Generic.List<RW_Airport> m_userAirportsPlayable = new System.Collections.Generic.List<RW_Airport>();
    /// <summary>
    /// Filled by InitPatents and raised by the licence's NewRoute each time a licence is first
    /// enabled; CanOpenAirRoute compares the route count against it.
    /// </summary>
    private int m_userMaxAirRouteNumber;
    private string m_userDisplayName = string.Empty;
    private string m_prettyDisplayName = string.Empty;
    private StatisticData m_genericStatistic;
    private System.Collections.Generic.Dictionary<string, StatisticData> m_aircraftStatistic = new System.Collections.Generic.Dictionary<string, StatisticData>();
    private System.Collections.Generic.Dictionary<string, StatisticData> m_airportsStatistic = new System.Collections.Generic.Dictionary<string, StatisticData>();
    private System.Collections.Generic.Dictionary<string, StatisticData> m_airlinesStatistic = new System.Collections.Generic.Dictionary<string, StatisticData>();
    private UserTournamentSubscriptionData m_userTournamentSubscriptionData;
    private GetLeaderboardAroundPlayerResult m_lastPlayerChallengeLeaderboard;
    private int m_lastDailyCollect;
    /// <summary>
    /// 0 means the display name may still be changed; any other value blocks the change.
    /// </summary>
    private int m_displayNameChanged;
    /// <summary>
    /// Setting slotsUpdateNeeded to false raises SlotsUpdated; setting it to true only stores the
    /// flag.
    /// </summary>
    private bool m_slotsUpdateNeeded = false;
    /// <summary>
    /// Game tables (hubs, levels, ranks, licences, skills, challenges, config) that almost every
    /// query here reads.
    /// </summary>
    private Datasets m_datasetRef;

    public PlayerData(string userDisplayName, string playfabID, Datasets dataset)
    {
        m_userDisplayName = userDisplayName;
        m_prettyDisplayName = userDisplayName;
        // A name containing "Guest_" followed by the player's id is shown as plain "Guest", while
        // the full name is kept in m_userDisplayName.
        if(userDisplayName.Contains(string.Format("{0}_{1}", "Guest", playfabID)))
        {
            m_prettyDisplayName = "Guest";
        }
        m_datasetRef = dataset;
    }

    public int level { get { return m_level; } }
    public int routes { get { return m_routes; } }
    public int rank { get { return m_rank; } }

    /// <summary>
    /// LevelUpdated fires on every level assignment, including the initial load in InitLevelRoute;
    /// LevelUp fires only when LocalIncreaseRoute actually advances the level.
    /// </summary>
    public static event Action<int, int> LevelUpdated;
    public static event Action<int, int> LevelUp;

    public static event Action RouteUpdated;
    
    public static event Action MaxRouteUpdated;

    /// <summary>
    /// As with the level events, RankUpdated also fires at load, and RankUp only when a route
    /// increase changes the rank.
    /// </summary>
    public static event Action<int, int> RankUpdated;
    public static event Action<int, int> RankUp;

    /// <summary>
    /// Raised once for each hub airport that UpdateUserAirports newly adds to the player's
    /// airports.
    /// </summary>
    public static event Action<RW_Airport> AirportsUpdated;

    public Currencies userCurrency { get { return m_userCurrency; } }

    public System.Collections.Generic.List<UserLicenseData> patentsData { get { return m_patentsData; } }
    public System.Collections.Generic.List<UserLicenseData> patentsZeroData { get { return m_patentsZeroData; } }
    public UserAirlineData userAirlineData { get { return m_userAirlineData; } set { m_userAirlineData = value; } }
    public UserFlightPlanData userFlightPlanData { get { return m_userFlightPlanData; } }
    public System.Collections.Generic.List<AchievementInfo> userAchievements { get { return m_userAchievements; } }
    public System.Collections.Generic.List<UserSlotData> userSlots { get { return m_userSlots; } }
    public System.Collections.Generic.List<UserContractData> userContracts { get { return m_userContracts; } }
    public System.Collections.Generic.List<UserAirRouteData> userAirRoutes { get { return m_userAirRoutes; } }
    public System.Collections.Generic.List<UserAirRouteData> userUniqueAirRoutes { get { return m_userUniqueAirRoutes; } }
    public System.Collections.Generic.List<RW_Airport> userAirports { get { return m_userAirports; } }
    public System.Collections.Generic.List<RW_Airport> userAirportsPlayable { get { return m_userAirportsPlayable; } }
    /// <summary>
    /// Built fresh on every read from the current slots, so changes to m_userSlots show up at once;
    /// slots without a FlightID are skipped.
    /// </summary>
    public System.Collections.Generic.HashSet<string> usedFlightID
    {
        get
        {
            System.Collections.Generic.HashSet<string> result = new System.Collections.Generic.HashSet<string>();
            for (int i = 0; i < m_userSlots.Count; i++)
            {
                if(!string.IsNullOrEmpty(m_userSlots[i].FlightID))
                {
                    result.Add(m_userSlots[i].FlightID);
                }
            }
            return result;
        }
    }
    public int userMaxAirRouteNumber { get { return m_userMaxAirRouteNumber; } }
    public string userDisplayName { get { return m_userDisplayName; } set { m_userDisplayName = value; } }
    public string prettyDisplayName { get { return m_prettyDisplayName; } set { m_prettyDisplayName = value; } }
    public StatisticData genericStatistic { get { return m_genericStatistic; } }
    public System.Collections.Generic.Dictionary<string, StatisticData> aircraftStatistic { get { return m_aircraftStatistic; } }
    public System.Collections.Generic.Dictionary<string, StatisticData> airportsStatistic { get { return m_airportsStatistic; } }
    public System.Collections.Generic.Dictionary<string, StatisticData> airlinesStatistic { get { return m_airlinesStatistic; } }

    public UserTournamentSubscriptionData userTournamentSubscriptionData { get { return m_userTournamentSubscriptionData; } set { m_userTournamentSubscriptionData = value; } }
    public GetLeaderboardAroundPlayerResult lastPlayerChallengeLeaderboard { get { return m_lastPlayerChallengeLeaderboard; } set { m_lastPlayerChallengeLeaderboard = value; } }

    public bool IsEndOfGame { get; private set; }
    public bool IsAllLicenseCompleted { get; private set; }

	public int LastDailyCollect { get { return m_lastDailyCollect; } }

	/// <summary>
	/// True only while m_displayNameChanged is 0; DisplayNameChanged and a value that fails to
	/// parse both set it to 1.
	/// </summary>
	public bool CanChangeDisplayName { get { return m_displayNameChanged == 0; } }

	public static event Action SlotsUpdated;
	public bool slotsUpdateNeeded 
	{ 
		get { return m_slotsUpdateNeeded; } 
		set 
		{ 
			m_slotsUpdateNeeded = value; 
			if(!value)
            {
				SlotsUpdated.InvokeSafe();
			}
		} 
	}

	public void InitUserCurrency(System.Collections.Generic.Dictionary<string, int> userCurrencies)
	{
        m_userCurrency = new Currencies();
        // An empty dictionary leaves the new Currencies at its defaults; any other dictionary must
        // contain the keys "SF", "PM" and "PP", or the indexer throws.
        if(userCurrencies.Count > 0)
		    m_userCurrency.SetUserCurrencies(userCurrencies["SF"], userCurrencies["PM"], userCurrencies["PP"]);
	}

	public void InitFlightPlan(string userFlighPlanRaw)
	{
        m_userFlightPlanData = UserFlightPlanData.getObjectFromTitleData(userFlighPlanRaw);
	}

    public void InitTournamentSubscription(string userTournamentSubscriptionRaw)
    {
        // A second call updates the existing subscription object in place, so any listeners
        // holding a reference to it keep a valid object.
        if(m_userTournamentSubscriptionData != null)
        {
            m_userTournamentSubscriptionData.UpdateObject(userTournamentSubscriptionRaw);
        }
        else
        {
            m_userTournamentSubscriptionData = UserTournamentSubscriptionData.getObjectFromTitleData(userTournamentSubscriptionRaw);
        }

        //I need Challenge Data and Challenge Config Data to build the object (calculateSubRank, firstFrom)
        //But they are loaded at startup AFTER this function call, so I cannot use the getLocalData like InitUserCurrency
        //I keep the userTournamentSubscriptionRaw as variable to use it when I have the leaderboard available after datasets are completely loaded
        //Can be done when leaderboard is retrieved, but is better to delay initialization in InitValuesAfterDatasetsLoaded
        if (lastPlayerChallengeLeaderboard != null && m_userTournamentSubscriptionData != null)
        {
            // I can evaluate subRank only if Leaderboard was got at startup
            // For each challenge leaderboard there's a rank that represent the environment for the stat
            // I need to find the subscription leaderboard rank 
            int subRank = this.rank;
            // An invalid subscription keeps the player's own rank; a valid one takes the rank of
            // the challenge entry whose LeaderboardKey matches the subscribed leaderboard.
            if (m_userTournamentSubscriptionData.isValid)
            {
                subRank = m_datasetRef.challengeInfoData.Find(obj => obj.LeaderboardKey == m_userTournamentSubscriptionData.LeaderboardID).Rank;
            }

            // Picks the last entry, in list order, among challenges whose Rank is at or below
            // subRank; Last throws if no entry qualifies.
            ChallengeInfoData challengeInfoForSub = m_datasetRef.challengeInfoData.FindAll(i => i.Rank <= subRank).Last();
            ConfigData configData = m_datasetRef.configData;

            //Evaluation of next reset
            int lastReset = lastPlayerChallengeLeaderboard.NextReset.Value.ToTimeStamp();
            // The daily reset sits TurnamentInactiveDelta seconds before the leaderboard reset.
            // For example, a reset at 100000 with a delta of 3600 gives a daily reset at 96400.
            int dailyReset = lastReset - configData.TurnamentInactiveDelta;
            int version = lastPlayerChallengeLeaderboard.Version;

            // All data are ok! Here I ask user subsciption object to be updated with all these info, including local cache of next reset and daily reset
            // If the values was already valid => if it's not time to reset yet, writeLocalValues is not executed as lastReset timestamp is unchanged
            // if I update lastReset => challenge is changed to expired state.
            // if I update dailyReset => daily challenge is recomputed 
            m_userTournamentSubscriptionData.RefreshState(challengeInfoForSub, configData.TournamentPivotDate, ApplicationContext.current.serverPlayFab.ServerTimeStamp, version, lastReset, dailyReset);
        }
    }

    public void InitUserAirline(string userAirlineRaw)
    {
        m_userAirlineData = UserAirlineData.getObjectFromTitleData(userAirlineRaw);
    }

    public void InitAchievements(string achievementsRaw)
    {
        m_userAchievements = AchievementInfo.getObjectFromTitleData(achievementsRaw);
    }

	public void InitSlots(string slotsRaw)
	{
        m_userSlots = UserSlotData.getObjectFromTitleData(slotsRaw);
	}

    public void UpdateSlots(string slotsRaw)
    {
        // Rebuilds the slot list from the raw record, but keeps the existing slot objects whenever
        // the count of plain slots is unchanged.
        System.Collections.Generic.List<UserSlotData> newUserSlots = UserSlotData.getObjectFromTitleData(slotsRaw);
        //non mi interessano i contractSlot differenti dagli slot normali
        newUserSlots.RemoveAll(s => !string.IsNullOrEmpty(s.ContractID));
        // Only a change in count is acted on. Fewer incoming slots drops the stale ones through a
        // HashSet lookup, which relies on UserSlotData equality. More incoming slots appends those
        // not already present. An equal count leaves m_userSlots as it is.
        if(m_userSlots.Count > newUserSlots.Count)
        {
            //tolgo quelli vecchi
            HashSet<UserSlotData> newSlotsHS = newUserSlots.ToHashSet<UserSlotData>();
            m_userSlots.RemoveAll(s => !newSlotsHS.Contains(s));
        }
        else if(m_userSlots.Count < newUserSlots.Count)
        {
            //aggiungo quelli nuovi
            m_userSlots.AddRangeIfNew(newUserSlots);
        }
    }

    /// <summary>
    /// Replaces only the slot with the given SlotID, keeping its position in the list; if the
    /// player has no such slot, nothing changes.
    /// </summary>
    public void UpdateSlot(string slotsRaw, int slotID)
    {
        System.Collections.Generic.List<UserSlotData> newUserSlots = UserSlotData.getObjectFromTitleData(slotsRaw);
        UserSlotData newSlot = newUserSlots.Find(s => s.SlotID == slotID);
        int oldIndex = m_userSlots.FindIndex(s => s.SlotID == slotID);
        if(oldIndex != -1)
        {
            m_userSlots[oldIndex] = newSlot;
        }
    }

    public void InitContracts(string contractRaw)
    {
		m_userContracts = UserContractData.getObjectFromTitleData (contractRaw);
    }

    public void InitContractSituations(string contractSituationRaw)
    {
        m_userContractSitutation = UserContractSituationData.getObjectFromTitleData(contractSituationRaw);
    }

    public void InitAirRoutes(string airRoutesRaw)
    {
        // The list is replaced, and each route's Revenue is then added to HourReward and the route
        // to the unique list.
        m_userAirRoutes = UserAirRouteData.getObjectFromTitleData(airRoutesRaw);
        for (int i = 0; i < m_userAirRoutes.Count; i++)
        {
            HourReward += m_userAirRoutes[i].Revenue;
            m_userUniqueAirRoutes.AddIfNew(m_userAirRoutes[i]);
        }
        // Needs m_datasetRef.hubData to be loaded, since hub unlocking is judged from the route
        // count just parsed.
        this.InitUserAirports();
    }

    public void InitPatents(string patentsRaw)
    {
        // Fills the max route number and both licence lists at once through out parameters.
        UserLicenseData.getObjectFromTitleData(patentsRaw, out m_userMaxAirRouteNumber, out m_patentsData, out m_patentsZeroData);
        // True when the player holds as many regular licences as the catalogue lists and the last
        // one in the list is past NotCompleted.
        IsAllLicenseCompleted = m_patentsData.Count == m_datasetRef.licenseData.Count && m_patentsData.Last().ExamStatus != UserLicenseData.LicenseExamStatus.NotCompleted;
    }

    public void InitLastDailyCollect(UserDataRecord LastDailyCollect)
    {
		// A missing record means no collection yet, so 0 makes the daily reward due at once. A
		// value that fails to parse also ends up 0, because TryParse writes 0 on failure.
		if (LastDailyCollect == null) 
		{
			m_lastDailyCollect = 0;
		} 
		else 
		{
			int.TryParse(LastDailyCollect.Value, out m_lastDailyCollect);
		}
	}

	public void UpdateLastDailyCollect(int lastDailyCollectTime)
	{
		m_lastDailyCollect = lastDailyCollectTime;
	}

	public void InitDisplayNameChanged(UserDataRecord displayNameChanged)
    {
        // A value that cannot be parsed counts as already changed (1), which blocks a further
        // change.
        if (!int.TryParse(displayNameChanged.Value, out m_displayNameChanged))
        {
            m_displayNameChanged = 1;
        }
    }

    public void DisplayNameChanged()
    {
        m_displayNameChanged = 1;
    }
	
    /// <summary>
    /// A hub unlocks once the player's route count reaches its Route threshold. For example, a hub
    /// with Route 5 unlocks at 5 routes. IsEndOfGame ends up holding the result for the last
    /// qualifying hub in hubData order.
    /// </summary>
    private void InitUserAirports()
    {
        System.Collections.Generic.List<HubData> allHub = m_datasetRef.hubData;
        for (int i = 0; i < allHub.Count; i++)
        {
            if (allHub[i].Route <= m_userAirRoutes.Count)
            {
                RW_Airport currAirp = RW_Main.GetAirport(allHub[i].Hub);
                m_userAirports.AddIfNew(currAirp);

                this.IsEndOfGame = currAirp.Ident == RW_Main.EndOfGameAirport.Ident;
                if (!this.IsEndOfGame)
                    m_userAirportsPlayable.AddIfNew(currAirp);
            }
        }
    }

    /// <summary>
    /// Does the same as InitUserAirports but also raises AirportsUpdated for each airport newly
    /// added. The returned flag is whatever AddIfNew gave for the last qualifying hub.
    /// </summary>
    private bool UpdateUserAirports()
    {
        bool added = false;
        System.Collections.Generic.List<HubData> allHub = m_datasetRef.hubData;
        for (int i = 0; i < allHub.Count; i++)
        {
            if (allHub[i].Route <= m_userAirRoutes.Count)
            {
                RW_Airport currAirp = RW_Main.GetAirport(allHub[i].Hub);
                added = m_userAirports.AddIfNew(currAirp);
                this.IsEndOfGame = currAirp.Ident == RW_Main.EndOfGameAirport.Ident;
                if (!this.IsEndOfGame)
                    m_userAirportsPlayable.AddIfNew(currAirp);
                if (added)
                    AirportsUpdated.InvokeSafe(currAirp);
            }
        }
        return added;
    }

    /// <summary>
    /// Null statistics leave level, rank and routes unchanged. Names other than "Level" and "Route"
    /// are ignored.
    /// </summary>
    public void InitLevelRoute(System.Collections.Generic.List<StatisticValue> statistics)
    {
        if (statistics == null)
            return;

        for (int i = 0; i < statistics.Count; i++)
        {
			StatisticValue sv = statistics[i];
            switch (sv.StatisticName)
            {
                case "Level":
                    {
                        int prevLevel = m_level;
                        m_level = sv.Value;
                        // Raised even when the value did not change, so listeners can refresh
                        // after load.
                        LevelUpdated.InvokeSafe(prevLevel, m_level);

                        int prevRank = m_rank;
                        // Rank is recomputed from the new level rather than read from the server.
                        m_rank = m_datasetRef.GetRankByLevel(m_level);
                        RankUpdated.InvokeSafe(prevRank, m_rank);
                    }
                    break;
                case "Route":
                    m_routes = sv.Value;
                    RouteUpdated.InvokeSafe();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// The aircraft and airport dictionaries are filled only from the "StatAircrafts" and
    /// "StatAirports" records when present. Within each record StatisticIDs must be unique, and
    /// must not already be in the dictionary, as Dictionary.Add throws on a repeated key.
    /// </summary>
    public void InitStats(System.Collections.Generic.List<PlayFab.ClientModels.StatisticValue> statistics, Dictionary<string, UserDataRecord> userData)
    {
		m_genericStatistic = new StatisticData(statistics);

		List<StatisticData> listStatistics;
		UserDataRecord obj;
		if (userData.TryGetValue("StatAircrafts", out obj))
		{
			listStatistics = StatisticData.getObjectFromTitleData(obj.Value);
			for (int i = 0; i < listStatistics.Count; i++)
			{
				StatisticData data = listStatistics[i];
            	m_aircraftStatistic.Add(data.StatisticID, data);
			}
		}

		if (userData.TryGetValue("StatAirports", out obj))
		{
			listStatistics = StatisticData.getObjectFromTitleData(obj.Value);
			for (int i = 0; i < listStatistics.Count; i++)
			{
				StatisticData data = listStatistics[i];
            	m_airportsStatistic.Add(data.StatisticID, data);
			}
		}
    }

    /// <summary>
    /// One flight result updates three statistics: the player's total, the record for the flight's
    /// aircraft, and the record for the relevant airport.
    /// </summary>
    public void UpdateStatistics(RW_FlightActivity activity, int rewardPP, int rewardVCS, bool crashed, bool isPerfectScore, int flightTime)
    {
        m_genericStatistic.UpdateStats(activity, rewardPP, rewardVCS, crashed, flightTime, isPerfectScore);

        UpdateAircraftStatistic(activity, rewardPP, rewardVCS, crashed, flightTime, isPerfectScore);
        UpdateAirportStatistic(activity, rewardPP, rewardVCS, crashed, flightTime, isPerfectScore);
    }

    /// <summary>
    /// Returns null for an unknown id instead of throwing; the Update helpers use that null to
    /// create the record.
    /// </summary>
    public StatisticData GetAircraftStatisticFromID(string aircraftID)
    {
        StatisticData result = null;
        m_aircraftStatistic.TryGetValue(aircraftID, out result);
        return result;
    }

    private void UpdateAircraftStatistic(RW_FlightActivity activity, int rewardPP, int rewardVCS, bool crashed, int flightTime, bool isPerfectScore)
    {
        StatisticData aircraftStats = this.GetAircraftStatisticFromID(activity.Flight.AircraftID);
        // The first flight with an aircraft creates its statistic record and stores it under the
        // aircraft id, so later flights add to it.
        if(aircraftStats == null)
        {
            aircraftStats = new StatisticData();
            aircraftStats.StatisticID = activity.Flight.AircraftID;
            m_aircraftStatistic.Add(aircraftStats.StatisticID, aircraftStats);
        }
        aircraftStats.UpdateStats(activity, rewardPP, rewardVCS, crashed, flightTime, isPerfectScore);
    }

    public StatisticData GetAirportStatisticFromID(string airportID)
    {
        StatisticData result = null;
        m_airportsStatistic.TryGetValue(airportID, out result);
        return result;
    }

    private void UpdateAirportStatistic(RW_FlightActivity activity, int rewardPP, int rewardVCS, bool crashed, int flightTime, bool isPerfectScore)
    {
        // Takeoff activities count toward the departure airport; all other activity types count
        // toward the arrival airport.
        string airportID = activity.Flight.arrivalAirportFsCode;
        if (RW_FlightActivityEnum.IsTakeoff(activity.Type))
        {
           airportID = activity.Flight.departureAirportFsCode;
        }

        StatisticData airportStats = this.GetAirportStatisticFromID(airportID);
        if(airportStats == null)
        {
            airportStats = new StatisticData();
            airportStats.StatisticID = airportID;
            m_airportsStatistic.Add(airportStats.StatisticID, airportStats);
        }
        airportStats.UpdateStats(activity, rewardPP, rewardVCS, crashed, flightTime, isPerfectScore);
    }

    public AchievementInfo GetAchievementInfo(string achievementID)
    {
        AchievementInfo result = null;
        // Stops at the first achievement with a matching id; returns null if none matches.
        for (int i = 0; i < m_userAchievements.Count && result == null; i++)
        {
            if(m_userAchievements[i].id == achievementID)
            {
                result = m_userAchievements[i];
            }
        }
        return result;
    }

    /// <summary>
    /// Counts achievements flagged as waiting to be collected; a null achievement list gives 0.
    /// </summary>
    public int GetCollectableAchievementsCount()
    {
        int result = 0;
        for (int i = 0; m_userAchievements != null && i < m_userAchievements.Count; i++)
        {
            if(m_userAchievements[i].hasToCollect)
            {
                result++;
            }
        }
        return result;
    }

    /// <summary>
    /// Unlike GetCollectableAchievementsCount, this adds each achievement's own collectable count,
    /// so one achievement can add more than 1.
    /// </summary>
    public int GetTotCollectableAchievementsCount()
    {
        int result = 0;
        for (int i = 0; m_userAchievements != null && i < m_userAchievements.Count; i++)
        {
            result += m_userAchievements[i].GetCollectableCount();
        }
        return result;
    }

    /// <summary>
    /// Adds only to the IsZero list, and deducts the premium cost only when the licence was not
    /// already present, so a repeat call costs nothing. Sort keeps the list in UserLicenseData's
    /// own order.
    /// </summary>
    public void LocalStartUserLicenseVCP(UserLicenseData userLicense, int VCPUsed)
    {
        if(m_patentsZeroData.AddIfNew(userLicense))
        {
            m_patentsZeroData.Sort();
            m_userCurrency.SetPremiumCurrency(m_userCurrency.PremiumCurrency - VCPUsed);
        }
    }

    public void LocalStartUserLicenseVCS(UserLicenseData userLicense, int VCSUsed)
    {
        // Picks the target list from the licence's IsZero flag. Soft currency is deducted only
        // when the licence is newly added.
        if(userLicense.License.IsZero)
        {
            if(m_patentsZeroData.AddIfNew(userLicense))
            {
                m_patentsZeroData.Sort();
                m_userCurrency.SetSoftCurrency(m_userCurrency.SoftCurrency - VCSUsed);
            }
        }
        else
        {
            if(m_patentsData.AddIfNew(userLicense))
            {
                m_patentsData.Sort();
                m_userCurrency.SetSoftCurrency(m_userCurrency.SoftCurrency - VCSUsed);
            }
        }
    }

    /// <summary>
    /// Setting TimeStatus to 0 marks the timer finished: GetEndTime then returns 0 and
    /// GetFinishLicenseInstantCost returns 0.
    /// </summary>
    public void LocalFinishUserLicense(string licenseID, int VCPUsed = 0)
    {
        if(VCPUsed > 0)
            m_userCurrency.AddPremiumCurrency(-VCPUsed);

        // Licences are matched by the hash of their id string, looking first in the regular list
        // and then in the IsZero list.
        int licenseIDHC = licenseID.GetHashCode();
        UserLicenseData license = m_patentsData.Find(l => l.LicenseID.GetHashCode() == licenseIDHC);
        if (license == null)
            license = m_patentsZeroData.Find(l => l.LicenseID.GetHashCode() == licenseIDHC);

        if (license != null)
        { 
            license.TimeStatus = 0;
        }
    }

    /// <summary>
    /// Deducts VCPUsed premium currency first, even when the licence is then not found.
    /// </summary>
    public void LocalEnableUserLicense(string licenseID, int VCPUsed = 0)
    {
        m_userCurrency.AddPremiumCurrency(-VCPUsed);
        int licenseIDHC = licenseID.GetHashCode();
        UserLicenseData license = m_patentsData.Find(l => l.LicenseID.GetHashCode() == licenseIDHC);
        if (license == null)
            license = m_patentsZeroData.Find(l => l.LicenseID.GetHashCode() == licenseIDHC);

        if (license != null)
        {
            UserLicenseData.LicenseExamStatus prevExamStatus = license.ExamStatus;
            // Paying premium currency marks the exam Payed instead of Completed; both count as
            // past NotCompleted in the `> NotCompleted` checks elsewhere.
            license.ExamStatus = VCPUsed == 0 ? UserLicenseData.LicenseExamStatus.Completed : UserLicenseData.LicenseExamStatus.Payed;
            license.TimeCompleted = ApplicationContext.current.serverPlayFab.ServerTimeStamp;
            // Unlock side effects run only on the first move out of NotCompleted, so enabling the
            // same licence again does not add NewRoute twice.
            if (prevExamStatus == UserLicenseData.LicenseExamStatus.NotCompleted)
            {
                LicenseData licenseData = license.License;
                if (licenseData != null)
                {
                    this.IsAllLicenseCompleted = m_patentsData.Count == m_datasetRef.licenseData.Count && m_patentsData.Last().ExamStatus != UserLicenseData.LicenseExamStatus.NotCompleted;
                    m_userMaxAirRouteNumber += licenseData.NewRoute;
                    MaxRouteUpdated.InvokeSafe();
                }

                if (!ApplicationContext.current.serverPlayFab.isTutorial)
                {
                    HintsManager.instance.UpdateLicesesGot(licenseData);
                }

                // An IsZero licence unlocks an airplane, which becomes the flight-list airplane; a
                // regular licence updates the generated contracts instead.
                if (licenseData.IsZero)
                {
                    RW_Main.FlightlistAirplane = m_datasetRef.GetAirplane(licenseData.AirplaneID);
                }
                else
                {
                    ContractsGenerator.Instance.UpdateContractsLicense(licenseData);
                }
            }
        }
        else
        {
            Debug.LogError("Try to Enable a license not started! LocalStartUserLicense before enable!");
        }
    }

    public void LocalReduceUserLicenseTime(string licenseID, int timeToReduce)
    {
        int licenseIDHC = licenseID.GetHashCode();
        UserLicenseData license = m_patentsData.Find(l => l.LicenseID.GetHashCode() == licenseIDHC);
        if (license == null)
            license = m_patentsZeroData.Find(l => l.LicenseID.GetHashCode() == licenseIDHC);

        if (license != null)
        {
            // TimeStatus is the start time that GetEndTime adds the licence duration to, so
            // lowering it brings the end forward. For example, a start of 1000 with a reduction of
            // 300 gives 700.
            license.TimeStatus = license.TimeStatus - timeToReduce;
        }
    }

    private void LocalIncreaseRoute(int routeToAdd)
    {
        m_routes += routeToAdd;
        this.genericStatistic.UpdateRouteStats(routeToAdd);

        // Compares against the route requirement of the next level. A single call can raise the
        // level by at most one, and never past GetMaxLevel.
        int nextLevelRouteCount = m_datasetRef.GetLevelDataInfo(m_level + 1).Route;
        if (m_routes >= nextLevelRouteCount)
        {
            int prevLevel = m_level;
            m_level = Mathf.Min(m_level + 1, m_datasetRef.GetMaxLevel());

            int prevRank = m_rank;
            m_rank = m_datasetRef.GetRankByLevel(m_level);
            // Rank events fire only when the new level crosses a rank boundary, whereas the level
            // events below always fire on a level-up.
            if(prevRank != m_rank)
            {
                RankUpdated.InvokeSafe(prevRank, m_rank);
                RankUp.InvokeSafe(prevRank, m_rank);
            }

            LevelUpdated.InvokeSafe(prevLevel, m_level);
            LevelUp.InvokeSafe(prevLevel, m_level);

            //controllo se l'utente è loggato con i social, e se non lo è fargli vedere un popup ogni 3 livelli per invitarlo a fare il login e prendersi il premio 
            if(m_level % 3 == 0 && prevRank == m_rank)
            {
                //controlla se l'utente è loggato e nel caso lo fa vedere
                SocialLoginCheck.CheckSocialLogin();
            }            
        }
        
        // Runs after every route increase, with or without a level-up, so that hubs whose
        // thresholds are now met unlock and raise AirportsUpdated.
        this.UpdateUserAirports();

        RouteUpdated.InvokeSafe();
    }

    /// <summary>
    /// Records the contract as active and turns each of its slot activities into a flight activity
    /// in RW_Main.ActivitiesList. Activity i takes its difficulty from contract.Activities[i], so
    /// both lists must line up index by index.
    /// </summary>
    public UserContractData LocalActivateContract(RW_Contract contract, int startTS)
    {
        UserContractData activeContract = new UserContractData(contract, startTS);
        m_userContracts.Add(activeContract);
        for (int i = 0; i < activeContract.SlotActivities.Count; i++)
        {
            UserSlotData userSlot = activeContract.SlotActivities[i];
            RW_Flight contractFlight = MissionHelper.CreateFlight(userSlot);
            RW_FlightActivity contractAct = new RW_FlightActivity(contractFlight, userSlot, GrindRewardType.FP);
            contractAct.NormalizedDifficulty = contract.Activities[i].NormalizedDifficulty;
            RW_Main.ActivitiesList.Add(contractAct);
        }
        return activeContract;
    }
    public void AddPremiumCurrency(int VCPToAdd)
    {
        m_userCurrency.AddPremiumCurrency(VCPToAdd);
    }

    /// <summary>
    /// Returns the route count of the given level and of the next level. At or above max level both
    /// values are that level's count. For example, at level 3 with levels needing 10 and 15 routes,
    /// the result is (10, 15).
    /// </summary>
    public Tuple<int, int> GetRouteCountLimits(int level)
    {
        Tuple<int, int> data = new Tuple<int, int>();
        if(level >= m_datasetRef.GetMaxLevel())
        {
            int routeCount = m_datasetRef.GetLevelDataInfo(level).Route;
            data.value1 = routeCount;
            data.value2 = routeCount;
        }
        else
        {
            data.value1 = m_datasetRef.GetLevelDataInfo(level).Route;
            data.value2 = m_datasetRef.GetLevelDataInfo(level + 1).Route;
        }

        return data;
    }

    /// <summary>
    /// Returns the starting level of the given rank and of the next rank; at or above max rank the
    /// upper bound is the max level instead.
    /// </summary>
    public Tuple<int, int> GetLevelCountLimits(int rank)
    {
        Tuple<int, int> data = new Tuple<int, int>();
        if (rank >= m_datasetRef.GetMaxRank())
        {
            int levelCount = m_datasetRef.GetRankDataInfo(rank).Level;
            data.value1 = levelCount;
            data.value2 = m_datasetRef.GetMaxLevel();
        }
        else
        {
            data.value1 = m_datasetRef.GetRankDataInfo(rank).Level;
            data.value2 = m_datasetRef.GetRankDataInfo(rank + 1).Level;
        }
        
        return data;
    }

    /// <summary>
    /// Looks in the regular licences first and then in the IsZero licences; returns null when
    /// neither holds the id.
    /// </summary>
    public UserLicenseData GetUserLicenseData(string licenseID)
    {
        UserLicenseData result = null;
        int licenseIDHC = licenseID.GetHashCode();
        result = this.patentsData.Find(l => l.LicenseID.GetHashCode() == licenseIDHC);
        if (result == null)
        {
            result = m_patentsZeroData.Find(p => p.LicenseID.GetHashCode() == licenseIDHC);
        }
        return result;
    }

    /// <summary>
    /// With no regular licence passed for the airplane, falls back to its IsZero licence if that
    /// one has status COMPLETED; otherwise returns null.
    /// </summary>
    public LicenseData GetLastLicenseCompleted(string airplaneID)
    {
        LicenseData result = null;
        System.Collections.Generic.List<LicenseData> airplaneLicenses = m_datasetRef.GetLicensesOfAirplane(airplaneID);
        int indexLastCompleted = this.GetLastLicenseCompletedIndex(airplaneID);
        if(indexLastCompleted != -1)
        {
            result = airplaneLicenses[indexLastCompleted];
        }
        else
        {
            result = m_datasetRef.licenseZeroData.Find(p => p.AirplaneID == airplaneID && p.GetLicenseStatus() == LicenseData.LicenseStatus.COMPLETED);
        }
        return result;
    }

    public int GetLastLicenseCompletedIndex(string airplaneID)
    {
        int result = -1;
        // The index counts only this airplane's licences, in the order they appear in
        // m_patentsData. GetLastLicenseCompleted and GetNextLicense use it to index the airplane's
        // catalogue list, so both lists must share that order.
        System.Collections.Generic.List<UserLicenseData> patentsDataList = m_patentsData.FindAll(p => p.AirplaneID == airplaneID);
        result = patentsDataList.FindLastIndex(l => l.ExamStatus > UserLicenseData.LicenseExamStatus.NotCompleted);
        return result;
    }

    public LicenseData GetNextLicense(string airplaneID)
    {
        LicenseData result = null;
        int indexLastCompleted = this.GetLastLicenseCompletedIndex(airplaneID);
        System.Collections.Generic.List<LicenseData> airplaneLicenses = m_datasetRef.GetLicensesOfAirplane(airplaneID);
        // The -1 case gives index 0, the first licence. Once the last licence is done the index
        // stays at the final one. For example, index 4 of 5 licences stays at 4.
        int index = Mathf.Min(indexLastCompleted + 1, airplaneLicenses.Count - 1);
        result = airplaneLicenses[index];
        return result;
    }

    public System.Collections.Generic.List<LicenseData> GetNextAvailableLicenses()
    {
        System.Collections.Generic.List<LicenseData> result = new System.Collections.Generic.List<LicenseData>();
        for (int i = 0; i < m_datasetRef.licenseData.Count; i++)
        {
            LicenseData data = m_datasetRef.licenseData[i];
            // Only licences tied to the player's current level and currently AVAILABLE are listed.
            if (data.Level == this.level && data.GetLicenseStatus() == LicenseData.LicenseStatus.AVAILABLE)
            {
                result.Add(data);
            }
        }
        return result;
    }

    public System.Collections.Generic.List<LicenseData> GetNextAvailableAircrafts()
    {
        System.Collections.Generic.List<LicenseData> result = new System.Collections.Generic.List<LicenseData>();
        for (int i = 0; i < m_datasetRef.licenseZeroData.Count; i++)
        {
            LicenseData data = m_datasetRef.licenseZeroData[i];
            if (data.Level == this.level && data.GetLicenseStatus() == LicenseData.LicenseStatus.AVAILABLE)
            {
                result.Add(data);
            }
        }
        return result;
    }

    public System.Collections.Generic.List<AirplaneData> GetUnlockedAirplanes()
    {
        return m_datasetRef.airplanesData.FindAll(a => this.GetLastLicenseCompleted(a.AirplaneID) != null);
    }

    public int GetAvailableLicenseNumber()
    {
        int result = 0;
        System.Collections.Generic.List<LicenseData> licenseZeroData = m_datasetRef.licenseZeroData;
        // Each IsZero licence adds at most 1: either it is AVAILABLE itself, or its airplane has
        // at least one AVAILABLE regular licence.
        for (int i = 0; i < licenseZeroData.Count; i++)
        {
            if (licenseZeroData[i].GetLicenseStatus() == LicenseData.LicenseStatus.AVAILABLE)
            {
                result++;
            }
            else
            {
                LicenseData firstAvailable = m_datasetRef.GetLicensesOfAirplane(licenseZeroData[i].AirplaneID).Find(l => l.GetLicenseStatus() == LicenseData.LicenseStatus.AVAILABLE);
                if(firstAvailable != null)
                {
                    result++;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the highest airplane index that is not locked, or 0 when every airplane is locked.
    /// </summary>
    public int GetLastAvailableAirplaneIndex()
    {
        int result = 0;
        System.Collections.Generic.List<AirplaneData> airplanesData = m_datasetRef.airplanesData;
        for (int i = 0; i < airplanesData.Count; i++)
        {
            if (!this.IsAirplaneLocked(airplanesData[i].AirplaneID))
            {
                result = i;
            }
        }
        return result;
    }

    public LicenseData GetInProgressLicense()
    {
        LicenseData result = null;
        // Reads the licence list through ApplicationContext's player data rather than this
        // instance, scanning from the end of the list.
        System.Collections.Generic.List<UserLicenseData> userLicenseData = ApplicationContext.current.serverPlayFab.playerData.patentsData;
        for (int i = userLicenseData.Count - 1; i >= 0 && result == null; i--) 
        {
            // A licence counts as in progress while its timer is still set (TimeStatus non-zero)
            // or its exam is not yet passed.
            if(userLicenseData[i].TimeStatus != 0 || userLicenseData[i].ExamStatus == UserLicenseData.LicenseExamStatus.NotCompleted)
            {
                result = m_datasetRef.GetLicenseData(userLicenseData[i].LicenseID);
            } 
        }
        return result;
    }

    public int GetFinishLicenseInstantCost(LicenseData license)
    {
        int result = 0;
        int remainingTime = this.GetRemainingTime(license);
        if(remainingTime > 0)
        {
            // Each VCPToTime seconds costs one premium unit, rounded up, with a floor of 1. For
            // example, 250 s at 100 s per unit costs 3, and 30 s costs 1.
            result = Mathf.CeilToInt((float)remainingTime / m_datasetRef.configData.VCPToTime);
            result = Mathf.Max(result, 1);
        }
        return result;
    }

    public int GetEndTime(LicenseData license)
    {
        int result = 0;
        UserLicenseData userLicenseData = this.GetUserLicenseData(license.LicenseID);
        // A TimeStatus of 0 means no running timer, so the end time is 0.
        if(userLicenseData != null && userLicenseData.TimeStatus != 0)
        {
            result = userLicenseData.TimeStatus + license.Time;
        }
        return result;
    }

    /// <summary>
    /// Returns 0 when there is no timer. Otherwise it is the end time minus now, which can be
    /// negative once the end has passed. The tutorial uses RW_Main's clock instead of server time.
    /// </summary>
    public int GetRemainingTime(LicenseData license)
    {
        int result = this.GetEndTime(license);
        if(result > 0)
        {
            int unixTS = ApplicationContext.current.serverPlayFab.ServerTimeStamp;
            if(ApplicationContext.current.serverPlayFab.isTutorial)
            {
                unixTS = RW_Main.TimeUtc.ToTimeStamp();
            }
            result = result - unixTS;
        }
        return result;
    }

    public System.Collections.Generic.List<int> GetAvailableAirplaneIndexes()
    {
        System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();
        int lastIndexCompleted = 0;
        System.Collections.Generic.List<AirplaneData> allAirplanes = m_datasetRef.airplanesData;
        for (int i = 0; i < allAirplanes.Count; i++)
        {
            lastIndexCompleted = this.GetLastLicenseCompletedIndex(allAirplanes[i].AirplaneID);
            if(lastIndexCompleted != -1)
            {
                result.Add(m_datasetRef.GetAirplaneIndex(allAirplanes[i].AirplaneID));
            }
        }
        return result;
    }

    /// <summary>
    /// An index with no airplane behind it counts as locked.
    /// </summary>
    public bool IsAirplaneLocked(int airplaneIndex)
    {
        bool result = true;
        AirplaneData simAirl = m_datasetRef.GetAirplaneAtIndex(airplaneIndex);
        if (simAirl != null)
        {
            result = this.IsAirplaneLocked(simAirl.AirplaneID);
        }
        return result;
    }

    public bool IsAirplaneLocked(string airplaneID)
    {
        //se la licenza zero in cui c'è l'airplaneID è completata vuol dire che l'aereo è disponibile
        LicenseData data = m_datasetRef.GetLicenseZeroOfAirplane(airplaneID);
        return data == null || data.GetLicenseStatus() == LicenseData.LicenseStatus.LOCKED;
    }

    /// <summary>
    /// Returns the first active contract for the airplane, or null.
    /// </summary>
    public UserContractData GetContractInProgress(string airplaneID)
    {
        return m_userContracts.Find(c => c.AirplaneID == airplaneID);
    }

    public bool IsContractInProgress(string airplaneID)
    {
        return this.GetContractInProgress(airplaneID) != null;
    }

    public bool IsDailyRewardCollectable()
    {
		// Collectable once the server time is strictly past the last collection plus
		// PeriodRewardMin minutes. For example, collected at 1000 with a 60-minute minimum, it
		// becomes collectable after 4600.
		return ApplicationContext.current.serverPlayFab.ServerTimeStamp > m_lastDailyCollect + ApplicationContext.current.serverPlayFab.datasets.configData.PeriodRewardMin * 60;
    }

    public bool IsDailyRewardFull()
    {
        // Reads LastDailyCollect through ApplicationContext's player data, not directly from
        // m_lastDailyCollect.
        int durationFromLastCollect = ApplicationContext.current.serverPlayFab.ServerTimeStamp - ApplicationContext.current.serverPlayFab.playerData.LastDailyCollect;
        return durationFromLastCollect >= ApplicationContext.current.serverPlayFab.datasets.configData.PeriodRewardMax * 60;
    }

    /// <summary>
    /// Goes negative once the reward is full. For example, 3000 s since collecting against a
    /// 60-minute maximum gives 600.
    /// </summary>
    public int GetDailyRewardTimeToFullSecs()
    {
        int durationFromLastCollect = ApplicationContext.current.serverPlayFab.ServerTimeStamp - ApplicationContext.current.serverPlayFab.playerData.LastDailyCollect;
        return ApplicationContext.current.serverPlayFab.datasets.configData.PeriodRewardMax * 60 - durationFromLastCollect;
    }

    public int GetMaxDailyRewardCollectable()
    {
        // Scales (RewardDaily minus the total plane cost) by PeriodRewardMax minutes out of a
        // 1440-minute day, truncating. For example, (1000 - 200) * 720 / 1440 = 400.
        return (this.genericStatistic.RewardDaily - this.GetAirplaneCost()) * m_datasetRef.configData.PeriodRewardMax / (60 * 24);
    }

    /// <summary>
    /// Sums PlaneCost over every completed licence, both IsZero and regular.
    /// </summary>
    public int GetAirplaneCost()
    {
        int result = 0;
        this.CalculateAirplaneCost(m_datasetRef.licenseZeroData, ref result);
        this.CalculateAirplaneCost(m_datasetRef.licenseData, ref result);
        return result;
    }

    private void CalculateAirplaneCost(System.Collections.Generic.List<LicenseData> licenses, ref int cost)
    {
        for (int i = 0; i < licenses.Count; i++)
        {
            if(licenses[i].IsLicenseCompleted())
            {
                cost += licenses[i].PlaneCost;
            }
        }
    }

    public AirportForAircraftData GetAirportForAircraftData(string aircraftID, string airportIdent)
    {
        RW_Airport targetAirport = RW_Main.ManagedAirports.Find(airp => airp.Ident.Equals(airportIdent));
        AirportForAircraftData.AirportState state = AirportForAircraftData.AirportState.NOT_AVAILABLE;
        AirportInfo info = null;
        LicenseData lockLicenses = null;
        int remainingRoutesForAircraft = 1;
        System.Collections.Generic.List<UserSlotData> slotAvailables = new System.Collections.Generic.List<UserSlotData>();
        System.Collections.Generic.List<RW_Contract> contractsAvailables = new System.Collections.Generic.List<RW_Contract>();
        UserContractData activeContract = null;

        System.Collections.Generic.List<UserAirRouteData> routesOpenedToThisAirport = m_userAirRoutes.FindAll(r => r.AirportHubID == airportIdent);
        int routesOpenedToThisAirportNum = routesOpenedToThisAirport.Count;
        int routesOpenedToThisAirportHourReward = 0;
        for (int i = 0; i < routesOpenedToThisAirportNum; i++)
        {
            routesOpenedToThisAirportHourReward += routesOpenedToThisAirport[i].Revenue;
        }

        // Starts as AVAILABLE if the airport is one of the player's unlocked airports; the
        // contract branch below may replace that state.
        state = m_userAirports.Contains(targetAirport) ? AirportForAircraftData.AirportState.AVAILABLE : AirportForAircraftData.AirportState.NOT_AVAILABLE;

        // In grind mode only slots are gathered, optionally for all airplanes. Otherwise only
        // contracts are gathered, and only when the airplane has no active contract.
        if (RW_Main.FlightlistOnlyShowGrinds)
        {
            if (RW_Main.FlightlistAllAirplanes)
                slotAvailables = m_userSlots.FindAll(slot => slot.AirportID == targetAirport.Ident);
            else
                slotAvailables = m_userSlots.FindAll(slot => slot.AirplaneID == aircraftID && slot.AirportID == targetAirport.Ident);

			// Follows the hint system: when FP is needed, soft-reward slots are dropped, and when
			// SOFT is needed, the others are dropped. Slots without an activity are kept. Any
			// other value keeps every slot.
			switch (HintsManager.instance.GetGrindNeeded()) 
			{
				case HintsManager.GrindNeeded.FP:
					slotAvailables.RemoveAll(s => s.Activity != null && s.Activity.IsRewardInSoft);
				break;
				case HintsManager.GrindNeeded.SOFT:
					slotAvailables.RemoveAll(s => s.Activity != null && !s.Activity.IsRewardInSoft);
				break;
			}
        }
        else
        {
            activeContract = this.GetContractInProgress(aircraftID);
            if(activeContract != null)
            {
                // An active contract at another hub locks this airport for the airplane.
                if (activeContract.AirportHubID == targetAirport.Ident)
                    state = AirportForAircraftData.AirportState.CONTRACT_IN_PROGRESS;
                else
                    state = AirportForAircraftData.AirportState.LOCKED_BY_CONTRACT;
            }
            else
            {
                if (RW_Main.FlightlistAllAirplanes)
                    contractsAvailables = RW_Main.Contracts.FindAll(c => c.AirportHubID == airportIdent);
                else
                    contractsAvailables = RW_Main.Contracts.FindAll(c => c.AirplaneID == aircraftID && c.AirportHubID == airportIdent);
            }
        }

        // info, lockLicenses and remainingRoutesForAircraft are always passed as null, null and 1.
        return new AirportForAircraftData(targetAirport, info, state, lockLicenses, remainingRoutesForAircraft, slotAvailables, activeContract, contractsAvailables, routesOpenedToThisAirportNum, routesOpenedToThisAirportHourReward);
    }

    public int GetRemainingRoutesCountFor(string airportID)
    {
        // Returns -1 for an airport that is not a hub. Otherwise it is the hub's threshold minus
        // the routes opened. For example, Route 8 with 5 routes gives 3, and the value is 0 or
        // less once unlocked.
        int result = -1;
        HubData hubData = m_datasetRef.hubData.Find(h => h.Hub == airportID);
        if(hubData != null)
        {
            result = hubData.Route - m_userAirRoutes.Count;
        }
        return result;
    }

    /// <summary>
    /// Only the Failure, Communications and Weather classes are tracked; a skill of any other class
    /// is skipped by the ContainsKey check. UNKNOWN accepts every activity type.
    /// </summary>
    public Dictionary<SkillData.SkillClass, int> GetMaxDifficulties(RW_FlightActivityType type)
    {
        Dictionary<SkillData.SkillClass, int> result = new Dictionary<SkillData.SkillClass, int>
                {
                        { SkillData.SkillClass.Failure, 0 },
                        { SkillData.SkillClass.Communications, 0 },
                        { SkillData.SkillClass.Weather, 0 },
                };


        for (int i = 0; i < m_patentsData.Count; i++)
        {
            UserLicenseData data = m_patentsData[i];
            LicenseData licenseData = m_datasetRef.GetLicenseData(data.LicenseID);
            SkillData skillData = m_datasetRef.GetSkill(licenseData);
            if (type == RW_FlightActivityType.UNKNOWN || skillData.CheckType(type))
            {
                if(result.ContainsKey(skillData.ClassEnum) && skillData.Level > result[skillData.ClassEnum])
                {
                    result[skillData.ClassEnum] = skillData.Level;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Unlike the overload above, this one reads only licences already passed, through
    /// GetSkillsAvailable, and keeps each class's highest Level.
    /// </summary>
    public Dictionary<SkillData.SkillClass, int> GetMaxDifficulties(string airplaneID, RW_FlightActivityType type)
    {
        Dictionary<SkillData.SkillClass, int> result = new Dictionary<SkillData.SkillClass, int>
                {
                        { SkillData.SkillClass.Failure, 0 },
                        { SkillData.SkillClass.Communications, 0 },
                        { SkillData.SkillClass.Weather, 0 },
                };

        System.Collections.Generic.List<SkillData> skillAvailable = this.GetSkillsAvailable(airplaneID);
        for (int i = 0; i < skillAvailable.Count; i++)
        {
            SkillData skillData = skillAvailable[i];
            if (type == RW_FlightActivityType.UNKNOWN || skillData.CheckType(type))
            {
                if (result.ContainsKey(skillData.ClassEnum) && skillData.Level > result[skillData.ClassEnum])
                {
                    result[skillData.ClassEnum] = skillData.Level;
                }
            }
        }

        result.Remove(SkillData.SkillClass.Control);

        return result;
    }

    public Dictionary<SkillData.SkillClass, int> GetMaxDifficulties(string airplaneID)
    {
        return this.GetMaxDifficulties(airplaneID, RW_FlightActivityType.UNKNOWN);
    }

    /// <summary>
    /// Sums the per-class maximums. For example, Failure 2, Communications 1 and Weather 3 give 6.
    /// </summary>
    public int GetMaxDifficulty(string airplaneID, RW_FlightActivityType type)
    {
        Dictionary<SkillData.SkillClass, int> maximums = this.GetMaxDifficulties(airplaneID, type);
        int result = 0;
        foreach (int val in maximums.Values)
        {
            result += val;
        }
        return result;
    }

    public int GetMaxDifficulty(string airplaneID)
    {
        return this.GetMaxDifficulty(airplaneID, RW_FlightActivityType.UNKNOWN);
    }

    public bool IsSkillAvailable(SkillData skill)
    {
        return this.IsSkillAvailable(skill.SkillID);
    }

    public bool IsSkillAvailable(string skillID)
    {
        // Sensor and brake sub-skills have no licence of their own; they are checked against the
        // combined licence that grants them.
        if(skillID.Equals("sensoraltitude") || skillID.Equals("sensorspeed"))
        {
            skillID = "sensorall";
        }
        else if(skillID.Equals("brake"))
        {
            skillID = "airbrake";
        }

        int skillHC = skillID.GetHashCode();
        // Matches licences by the hash of their SkillID; the skill id must belong to some regular
        // licence for license to be found.
        LicenseData license = m_datasetRef.licenseData.Find(l => l.SkillID.GetHashCode() == skillHC);
        return license.IsLicenseCompleted();
    }

    public System.Collections.Generic.List<SkillData> GetSkillsAvailable(string airplaneID)
    {
        // The HashSet removes duplicates when several licences grant the same skill. Skills of
        // class None are left out.
        System.Collections.Generic.HashSet<SkillData> aircraftSkill = new System.Collections.Generic.HashSet<SkillData>();
        for (int i = 0; i < m_patentsData.Count; i++)
        {
            UserLicenseData pdata = m_patentsData[i];
            if (pdata.ExamStatus > UserLicenseData.LicenseExamStatus.NotCompleted)
            {
                LicenseData ldata = pdata.License;
                SkillData skill = ldata.Skill;
                if (skill.ClassEnum != SkillData.SkillClass.None)
                {
                    aircraftSkill.Add(skill);
                    // The combined licences also grant their sub-skills. For example, "sensorall"
                    // adds "sensorspeed" and "sensoraltitude", and "airbrake" adds "brake" when
                    // the dataset defines it.
                    if (skill.SkillID == "sensorall")
                    {
                        SkillData sensorspeed = m_datasetRef.GetSkill("sensorspeed");
                        aircraftSkill.Add(sensorspeed);

                        SkillData sensoralt = m_datasetRef.GetSkill("sensoraltitude");
                        aircraftSkill.Add(sensoralt);
                    }
                    else if (skill.SkillID == "airbrake")
                    {
                        SkillData brakeSkill = m_datasetRef.GetSkill("brake");
                        if (brakeSkill != null)
                        {
                            aircraftSkill.Add(brakeSkill);
                        }
                    }
                }
            }
        }

        return new System.Collections.Generic.List<SkillData>(aircraftSkill);
    }

	public UserLicenseData GetFirstLicenseCompleted(SkillData skill)
	{
		System.Collections.Generic.List<UserLicenseData> patents = this.patentsData.FindAll(p => p.ExamStatus != UserLicenseData.LicenseExamStatus.NotCompleted && p.License.Skill == skill);

		int earliestTime = int.MaxValue;
		UserLicenseData earliestLicense = null;
		for (int i = 0; i < patents.Count; i++) 
		{
			// The strict comparison keeps the first licence in list order when completion times
			// tie; returns null if no passed licence grants the skill.
			if(patents[i].TimeCompleted < earliestTime)
			{
				earliestTime = patents[i].TimeCompleted;
				earliestLicense = patents[i];
			}
		}

		return earliestLicense;
	}

    public bool CanOpenAirRoute()
    {
        // A new route can only be opened when no contract is active and the route count is below
        // the licensed maximum.
        return m_userContracts.Count == 0 && userAirRoutes.Count < userMaxAirRouteNumber;
    }

    public void UpdateAirRoutes(UserAirRouteData userAirRoute)
    {                
        m_userAirRoutes.Add(userAirRoute);
        HourReward += userAirRoute.Revenue;

        m_userUniqueAirRoutes.AddIfNew(userAirRoute);

        // Counts as one new route, which can level the player up and unlock hubs through
        // LocalIncreaseRoute.
        this.LocalIncreaseRoute(1);
    }

    /// <summary>
    /// Picks the nearest route target among the next rank, the next level and the next hub. value1
    /// is the route count needed, and value2 is a rank title, a level label or an airport name,
    /// whichever has the smallest target.
    /// </summary>
    public Tuple<int, string> GetNextObjective()
    {
        Tuple<int, string> nextObjective = new Tuple<int, string>();
        nextObjective.value1 = 0;
        nextObjective.value2 = string.Empty;

        // Relies on rankData and levelData being in ascending level order, since Find returns the
        // first entry above the current level.
        RankData nextRank = m_datasetRef.rankData.Find(r => r.Level > level);
        if (nextRank != null)
        {
            LevelData levelData = m_datasetRef.levelData.Find(l => l.Level == nextRank.Level);
            if(levelData != null)
            {
                nextObjective.value1 = levelData.Route;
                nextObjective.value2 = Localization.Get(LocalizationKeys.Ranking.GetRankTitleKey(nextRank.Rank));
            }
        }

        LevelData nextLevel = m_datasetRef.levelData.Find(l => l.Level > level);
        if(nextLevel != null)
        {
            // A later candidate replaces the current one only with a strictly lower route target,
            // so on a tie the rank wins over the level and the level over the hub.
            if (nextObjective.value1 == 0 || nextObjective.value1 > nextLevel.Route)
            {
                nextObjective.value1 = nextLevel.Route;
                nextObjective.value2 = string.Format("{0} {1}", Localization.Get("profile_level"), nextLevel.Level);
            }
        }

        HubData nextAirportToUnlock = m_datasetRef.hubData.Find(h => h.Route > routes);
        if(nextAirportToUnlock != null)
        {
            if (nextObjective.value1 == 0 || nextObjective.value1 > nextAirportToUnlock.Route)
            {
                nextObjective.value1 = nextAirportToUnlock.Route;
                nextObjective.value2 = string.Empty;
                RW_Airport airport = RW_Main.GetAirport(nextAirportToUnlock.Hub);
                if (airport != null)
                {
                    nextObjective.value2 = airport.Name;
                }
            }
        }

        return nextObjective;
    }

    public int GetContractAvailableCount()
    {
        int result = 0;

        m_userContractSitutation.ForEach(cs =>
        {
            result += cs.AvailableCount;
        });

        // The summed per-airplane counts are capped by the limit for the number of unlocked
        // airports.
        int maxAvailableCount = m_datasetRef.GetContractDetailCount(userAirports.Count);
        result = Mathf.Clamp(result, 0, maxAvailableCount);

        return result;
    }

    public int GetAirplaneContractAvailableCount(string airplaneID)
    {
        int contractNum = 0;
        // An airplane with no situation record has 0 contracts available.
        UserContractSituationData userContractSituationData = m_userContractSitutation.Find(cs => cs.AirplaneID == airplaneID);
        if(userContractSituationData != null)
        {
            contractNum = userContractSituationData.AvailableCount;
        }
        return contractNum;
    }

    public void RemoveAvailableContract(string airplaneID)
    {
        UserContractSituationData userContractSituationData = m_userContractSitutation.Find(cs => cs.AirplaneID == airplaneID);
        if (userContractSituationData != null)
        {
            // Nothing stops the count from going below 0 here; GetContractAvailableCount clamps
            // only the total.
            userContractSituationData.AvailableCount--;
        }
        else
        {
            Debug.LogError("RemoveAvailableContract: ContractSituation not exist for airplane " + airplaneID);
        }
    }

    public ChallengeData GetCurrentChallengeData()
    {
        // Needs m_userTournamentSubscriptionData to be set; returns null when no challenge matches
        // its ChallengeID.
        ChallengeData result = m_datasetRef.challengeData.Find(c => c.TournamentID == m_userTournamentSubscriptionData.ChallengeID); 
        return result;
    }

    public ChallengeConfigData GetCurrentChallengeConfigData()
    {
        ChallengeData currentChallengeData = this.GetCurrentChallengeData();
        ChallengeConfigData result = m_datasetRef.challengeConfigData.Find(c => c.ChallengeType == currentChallengeData.ChallengeType);
        return result;
    }

    public void CalcCurrRewardForSubscribedChallenge(PlayerLeaderboardEntry myEntry, out int vcsReward, out int fpsReward, out int vcpReward)
    {
        vcsReward = 0;
        vcpReward = 0;
        fpsReward = 0;

        ChallengeData challengeData = this.GetCurrentChallengeData();
        // Reward tables alternate with the leaderboard version: version 1 gives index 0, version 2
        // gives 1, and version 3 gives 0 again.
        int challengeDataIndex = (lastPlayerChallengeLeaderboard.Version - 1) % 2;
        // The reward row must match the index, the challenge rank and a From..To range containing
        // the player's position. Its Currency fills exactly one of the three outputs.
        ChallengeRewardData rewards = m_datasetRef.challengeRewardData.Find(r => r.Index == challengeDataIndex && r.Rank == challengeData.Rank && myEntry.Position >= r.From && myEntry.Position <= r.To);

        if(rewards != null)
        {
            switch (rewards.Currency)
            {
                case "PM": vcpReward = rewards.Reward; break;
                case "SF": vcsReward = rewards.Reward; break;
                case "PP": fpsReward = rewards.Reward; break;
            }
        }
    }

    public void GetMyEntryInLastChallengeLeaderboard(ChallengeInfoData cInfoForPlayer, Action<PlayerLeaderboardEntry> onEntryRetrieved, Action<PlayFabError> onFailure)
    {
        // Asks for a single entry around the player on the subscribed leaderboard version.
        GetLeaderboardAroundPlayerRequest request = new GetLeaderboardAroundPlayerRequest
        {
            StatisticName = cInfoForPlayer.LeaderboardKey,
            MaxResultsCount = 1,
            ProfileConstraints = new PlayerProfileViewConstraints { ShowStatistics = true, ShowDisplayName = true },
            Version = userTournamentSubscriptionData.Version
        };

        PlayFabClientAPI.GetLeaderboardAroundPlayer(
        request,
        (result) => { 
            // The callback receives null when the player's own id is not in the returned entries.
            var myEntry = result.Leaderboard.Find(p => p.PlayFabId == ApplicationContext.current.serverPlayFab.getUserPlayFabId());
            onEntryRetrieved.InvokeSafe(myEntry); },
        onFailure);
    }

    /// <summary>
    /// A result of -1 means no result and scores Min. Otherwise the result is scaled by Factor,
    /// rounded and clamped. For example, 12.34 with Factor 100 gives 1234 within [Min, Max].
    /// </summary>
    public int CalculateCurrentLeaderboardScore(float result) 
    {
        ChallengeConfigData challengeConfigData = this.GetCurrentChallengeConfigData();
        int score = challengeConfigData.Min;
        if (result != -1f)
        {
            score = Mathf.Clamp(Mathf.RoundToInt(result * challengeConfigData.Factor), challengeConfigData.Min, challengeConfigData.Max);
        }
        return score;
    }

    public float CalculateCurrentLeaderboardResult(int score)
    {
        ChallengeConfigData challengeConfigData = this.GetCurrentChallengeConfigData();
        float result = -1f;
        // Only scores strictly between Min and Max convert back; a score at either bound returns
        // -1.
        if (score > challengeConfigData.Min && score < challengeConfigData.Max)
        {
            result = (float)score / (float)challengeConfigData.Factor; 
        }
        return result;

    }

    public float GetCurrentLeaderboardBestResult()
    {
        float bestResult = -1f;
        if (lastPlayerChallengeLeaderboard != null && lastPlayerChallengeLeaderboard.Leaderboard != null)
        {
            PlayerLeaderboardEntry myPlayerEntryInLeaderboard = lastPlayerChallengeLeaderboard.Leaderboard.Find(p => p.PlayFabId == ApplicationContext.current.serverPlayFab.getUserPlayFabId());
            // A best result is reported only after more than one try and only when the player
            // appears in the stored leaderboard; otherwise -1 is returned.
            if (myPlayerEntryInLeaderboard != null && userTournamentSubscriptionData.NumberOfTries > 1)
            {
                int score = myPlayerEntryInLeaderboard.StatValue;
                bestResult = this.CalculateCurrentLeaderboardResult(score);
            }
        }
        return bestResult;
    }

    /// <summary>
    /// Releases the tournament subscription object if one was created.
    /// </summary>
    public void Dispose()
    {
        if(m_userTournamentSubscriptionData != null)
        {
            m_userTournamentSubscriptionData.Dispose();
        }
    }
}
