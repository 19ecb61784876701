/*
 * Loads the game's configuration tables from a dictionary of JSON strings keyed by table name into
 * typed lists, cross-links them, and answers lookups against them. Datasets.Init hands the same
 * dictionary to each data class's static getObjectFromTitleData, which deserializes its entry with
 * PlayFabSimpleJson. Init then attaches skills and airplanes to licences and groups the zero
 * licences' airplanes into rank bands. The lookup methods only read the lists that Init filled, so
 * Init must run first. EmergencyDistributionData turns six step weights into a cumulative
 * distribution and samples a random emergency value from it.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using PlayFab.Json;

public class Datasets
{

    /// <summary>
    /// Guards Init so it does its work once. It is set only after every table has loaded and been
    /// linked, so if any loader throws, the flag stays false and a later Init call starts over.
    /// </summary>
    private bool m_isInitialized = false;

    public bool IsInitialized {
        get { return m_isInitialized; }
    }
    /// <summary>
    /// Keeps the dictionary that was passed to Init; the lists below are built from it.
    /// </summary>
    private Dictionary<string, string> rawData;

    private List<LicenseData> m_licensesData = new List<LicenseData>();
    /// <summary>
    /// Filled from the second out parameter of LicenseData.getObjectFromTitleData; Init marks every
    /// entry IsZero and uses these entries to build m_airplanesByRank.
    /// </summary>
    private List<LicenseData> m_licenseZeroData = new List<LicenseData>();
    private List<AirplaneData> m_airplanesData = new List<AirplaneData>();
    /// <summary>
    /// Init appends one inner list per rank band, in m_rankData order, so index i lines up with
    /// m_rankData[i]. Inner lists can be empty or hold null entries.
    /// </summary>
    private List<List<AirplaneData>> m_airplanesByRank = new List<List<AirplaneData>>();
    private List<AchievementData> m_achievementData = new List<AchievementData>();
    private List<SkillData> m_skillsData = new List<SkillData>();
    private List<LevelData> m_levelData = new List<LevelData>();
    private List<RankData> m_rankData = new List<RankData>();
    private List<HubData> m_hubData = new List<HubData>();
    private List<SlotData> m_slotData = new List<SlotData>();
    private List<ContractHubData> m_contractHubData = new List<ContractHubData>();
    private List<ContractDetailData> m_contractDetailsData = new List<ContractDetailData>();
    private List<ContractSlotData> m_contractSlotData = new List<ContractSlotData>();
    private List<ChallengeLimitData> m_challengeLimitsData = new List<ChallengeLimitData>();
    private List<EmergencyDistributionData> m_emergencyDistribution = new List<EmergencyDistributionData>();
    private List<ActivityMultiplierData> m_activityMultiplierData = new List<ActivityMultiplierData>();
    private List<FlightsMultiplierData> m_flightsMultiplierData = new List<FlightsMultiplierData>();
    private List<ArcadeMalusData> m_arcadeMalusData = new List<ArcadeMalusData>();
    private ConfigData m_configData = new ConfigData();
    private List<AssetBundlesData> m_assetBundlesData = new List<AssetBundlesData>();
    private List<ChallengeData> m_challengeData = new List<ChallengeData>();
    private List<ChallengeInfoData> m_challengeInfoData = new List<ChallengeInfoData>();
    private List<ChallengeRewardData> m_challengeRewardData = new List<ChallengeRewardData>();
    private List<ChallengeConfigData> m_challengeConfigData = new List<ChallengeConfigData>( );

    public List<LicenseData> licenseData { get { return m_licensesData; } }
    public List<LicenseData> licenseZeroData { get { return m_licenseZeroData; } }
    public List<AirplaneData> airplanesData { get { return m_airplanesData; } }
    public List<List<AirplaneData>> airplanesByRank { get { return m_airplanesByRank; } }
    public List<AchievementData> achievementData { get { return m_achievementData; } }
    public List<SkillData> skillsData { get { return m_skillsData; } }
    public List<LevelData> levelData { get { return m_levelData; } }
    public List<RankData> rankData { get { return m_rankData; } }
    public List<HubData> hubData { get { return m_hubData; } }
    public List<SlotData> slotData { get { return m_slotData; } }
    public List<ActivityMultiplierData> activityMultiplierData { get { return m_activityMultiplierData; } }
    public List<FlightsMultiplierData> flightsMultiplierData { get { return m_flightsMultiplierData; } }
    public List<ArcadeMalusData> arcadeMalusData { get { return m_arcadeMalusData; } }
    public ConfigData configData { get { return m_configData; } }
    public List<AssetBundlesData> assetBundlesData { get { return m_assetBundlesData; } }
    public List<ChallengeData> challengeData { get { return m_challengeData; } }
    public List<ChallengeInfoData> challengeInfoData { get { return m_challengeInfoData; } }
    public List<ChallengeRewardData> challengeRewardData { get { return m_challengeRewardData; } }
    public List<ChallengeConfigData> challengeConfigData { get { return m_challengeConfigData; } }

    /// <summary>
    /// Load order matters: skills and airplanes come before the licence-linking loops that search
    /// them, contract details come before contract slots, and rank data comes before the banding
    /// step. A second call is ignored because of m_isInitialized.
    /// </summary>
    public void Init(Dictionary<string, string> titleDataRaw)
    {
        if(!m_isInitialized)
        {
            rawData = titleDataRaw;

            m_skillsData = SkillData.getObjectFromTitleData(rawData);
            m_skillsData.ShrinkToFit<SkillData>();

            LicenseData.getObjectFromTitleData(rawData, out m_licensesData, out m_licenseZeroData);
            m_licensesData.ShrinkToFit<LicenseData>();
            m_licenseZeroData.ShrinkToFit<LicenseData>();
            m_airplanesData = AirplaneData.getObjectFromTitleData(rawData);
            m_airplanesData.ShrinkToFit<AirplaneData>();
            
            m_levelData = LevelData.getObjectFromTitleData(rawData);
            m_levelData.ShrinkToFit<LevelData>();
            m_rankData = RankData.getObjectFromTitleData(rawData);
            m_rankData.ShrinkToFit<RankData>();

            m_hubData = HubData.getObjectFromTitleData(rawData);
            m_hubData.ShrinkToFit<HubData>();

            m_emergencyDistribution = EmergencyDistributionData.getObjectFromTitleData(rawData);
            m_emergencyDistribution.ShrinkToFit<EmergencyDistributionData>();

            m_slotData = SlotData.getObjectFromTitleData(rawData);
            m_contractHubData = ContractHubData.getObjectFromTitleData(rawData);
            m_contractHubData.ShrinkToFit<ContractHubData>();
            m_contractDetailsData = ContractDetailData.getObjectFromTitleData(rawData);
            m_contractDetailsData.ShrinkToFit<ContractDetailData>();
            // Contract slots receive the contract details list that was just loaded, so that list
            // must be loaded first.
            m_contractSlotData = ContractSlotData.getObjectFromTitleData(rawData, m_contractDetailsData);
            m_contractSlotData.ShrinkToFit<ContractSlotData>();
            m_challengeLimitsData = ChallengeLimitData.getObjectFromTitleData(rawData);
            m_challengeLimitsData.ShrinkToFit<ChallengeLimitData>();

            m_achievementData = AchievementData.getObjectFromTitleData(rawData);
            m_achievementData.ShrinkToFit<AchievementData>();
            m_configData = ConfigData.getObjectFromTitleData(rawData);
            m_activityMultiplierData = ActivityMultiplierData.getObjectFromTitleData(rawData);
            m_activityMultiplierData.ShrinkToFit<ActivityMultiplierData>();
            m_arcadeMalusData = ArcadeMalusData.getObjectFromTitleData(rawData);
            m_arcadeMalusData.ShrinkToFit<ArcadeMalusData>();
            m_flightsMultiplierData = FlightsMultiplierData.getObjectFromTitleData(rawData);
            m_flightsMultiplierData.ShrinkToFit<FlightsMultiplierData>();
            m_assetBundlesData = AssetBundlesData.getObjectFromTitleData(rawData);
            m_assetBundlesData.ShrinkToFit<AssetBundlesData>();

            m_challengeData = ChallengeData.getObjectFromTitleData(rawData);
            m_challengeData.ShrinkToFit<ChallengeData>( );
            m_challengeInfoData = ChallengeInfoData.getObjectFromTitleData(rawData);
            m_challengeInfoData.ShrinkToFit<ChallengeInfoData>( );
            m_challengeRewardData = ChallengeRewardData.getObjectFromTitleData(rawData);
            m_challengeRewardData.ShrinkToFit<ChallengeRewardData>( );
            m_challengeConfigData = ChallengeConfigData.getObjectFromTitleData(rawData);
            m_challengeConfigData.ShrinkToFit<ChallengeConfigData>( );

            // Links each regular licence to its skill and airplane. A missing skill is only logged
            // and leaves Skill unchanged. Airplane takes the Find result, which is null when no
            // airplane ID matches.
            for(int i = 0; i <  m_licensesData.Count; i++)
            {
                var skillData = skillsData.Find( s => s.SkillID == m_licensesData[i].SkillID);
                if (skillData != null)
                {
                    m_licensesData[i].Skill = skillData;
                }
                else
                {
                    RConsole.Log( "{0} skill referenced by License {1} not exist".Format( m_licensesData[i].SkillID, m_licensesData[i].LicenseID ), DebugTags.DEBUG_PLAYFAB );
                }
				m_licensesData[ i ].Airplane = m_airplanesData.Find( a => a.AirplaneID == m_licensesData [ i ].AirplaneID );
            }

            // Runs the same linking for zero licences and also sets IsZero, which marks them apart
            // from the regular list.
            for(int i = 0; i < m_licenseZeroData.Count; i++)
            {
                m_licenseZeroData[i].IsZero = true;
                var skillData = skillsData.Find( s => s.SkillID == m_licenseZeroData[i].SkillID);
                if (skillData != null)
                {
                    m_licenseZeroData[i].Skill = skillData;
                }
                else
                {
                    RConsole.Log( "{0} skill referenced by License {1} not exist".Format( m_licenseZeroData[i].SkillID, m_licenseZeroData[i].LicenseID ), DebugTags.DEBUG_PLAYFAB );
                }
				m_licenseZeroData[ i ].Airplane = m_airplanesData.Find( a => a.AirplaneID == m_licenseZeroData [ i ].AirplaneID );
            }

			// Each pair of consecutive ranks defines a half-open level band [current.Level,
			// next.Level). Example: ranks at levels 1, 5 and 10 give bands 1-4 and 5-9 here, and
			// the final step adds a band for level 10 and above. Zero licences below the first
			// rank's level fall into no band. The bands only stay disjoint and ordered if
			// m_rankData is sorted by ascending Level.
			for (int i = 0; i < m_rankData.Count - 1; i++)
			{
				RankData currentRank = m_rankData [ i ];
				RankData nextRank = m_rankData [ i + 1 ];
				var thisRankLicenses = m_licenseZeroData.FindAll( l => l.Level >= currentRank.Level && l.Level < nextRank.Level);
				AddToAirplanesByRank( thisRankLicenses );
			}

            // Last requires at least one rank entry; with none it throws before m_isInitialized is
            // set.
            RankData lastRank = m_rankData.Last( );
			var thisRankLicenses2 = m_licenseZeroData.FindAll( l => l.Level >= lastRank.Level);
			AddToAirplanesByRank( thisRankLicenses2 );

            m_isInitialized = true;
        }
    }

	/// <summary>
	/// Turns each licence into its airplane through GetAirplane, which adds null when the ID is
	/// unknown. The list is appended even when empty, so band positions keep matching rank
	/// positions.
	/// </summary>
	private void AddToAirplanesByRank( List<LicenseData> licensesForRank )
	{
		List<AirplaneData> airplanesForRank = new List<AirplaneData>( );
		for (int i = 0; i < licensesForRank.Count; i++)
		{
			var thisLicense = licensesForRank [ i ];
			var thisAirplaneData = GetAirplane(thisLicense.AirplaneID );
			airplanesForRank.Add( thisAirplaneData );
		}
		m_airplanesByRank.Add( airplanesForRank );
	}

    /// <summary>
    /// Builds a log message that names the table that failed to load or parse.
    /// </summary>
    private string TitleDataError(string tableName)
    {
        return "TitleData: problem with {0} (not found or parsing error)".Format(tableName);
    }

    /// <summary>
    /// Resolves an aircraft code in two passes. First it finds the first airplane whose
    /// AirplaneFamilyIds contains the full code. If none does, it retries with the code's first two
    /// characters, for example "738" becomes "73". If both passes fail, it logs an error and
    /// returns null. Otherwise the matched AirplaneID is looked up in RW_Main.AircraftStaticData.
    /// Codes shorter than two characters make Substring throw.
    /// </summary>
    public RW_Aircraft GetAircraftDataFromIataCode(string iataCode)
    {
		RW_Aircraft thisAircraftData = null;
        AirplaneData thisAirplaneData = m_airplanesData.Find(a => a.AirplaneFamilyIds.Contains(iataCode));
        if (thisAirplaneData == null)
        {
            string iataSubString = iataCode.Substring(0,2);
            thisAirplaneData = m_airplanesData.Find(a => a.AirplaneFamilyIds.Contains(iataSubString));
            if (thisAirplaneData == null)
            {
                UnityEngine.Debug.LogError("Aircraft iata code not found " + iataCode);
                return null;
            }
        }
        if (thisAirplaneData != null)
        {
            thisAircraftData = RW_Main.AircraftStaticData.GetAircraftDataFromID( thisAirplaneData.AirplaneID );
        }
        return thisAircraftData;
    }

    /// <summary>
    /// Scans regular licences by comparing string hash codes and stops at the first match. It then
    /// falls back to an exact-equality search of the zero licences, and returns null when neither
    /// list matches. A null licenseID throws on GetHashCode.
    /// </summary>
    public LicenseData GetLicenseData(string licenseID)
    {
        LicenseData foundLicense = null;
        int licenseIDHC = licenseID.GetHashCode();
        for (int i = 0; i < licenseData.Count && foundLicense == null; i++)
        {
            if (licenseData[i].LicenseID.GetHashCode() == licenseIDHC)
            {
                foundLicense = licenseData[i];
            }
        }

        if(foundLicense == null)
        {
            foundLicense = licenseZeroData.Find(l => l.LicenseID == licenseID);
        }
        return foundLicense;
    }

    /// <summary>
    /// Returns every regular licence for the airplane; the list is empty, not null, when none
    /// match.
    /// </summary>
    public List<LicenseData> GetLicensesOfAirplane(string airplaneID)
    {
        return m_licensesData.FindAll(l => l.AirplaneID == airplaneID);
    }

    /// <summary>
    /// Returns the first zero licence for the airplane, or null.
    /// </summary>
    public LicenseData GetLicenseZeroOfAirplane(string airplaneID)
    {
        return m_licenseZeroData.Find(l => l.AirplaneID == airplaneID);
    }

    /// <summary>
    /// Direct indexing, so an index outside 0 to Count-1 throws instead of returning null.
    /// </summary>
    public AirplaneData GetAirplaneAtIndex(int airplaneIndex)
    {
        AirplaneData airplaneData = null;
        airplaneData = airplanesData[airplaneIndex];
        return airplaneData;
    }

    /// <summary>
    /// Matches by hash code and returns -1 when no airplane matches, which is the FindIndex
    /// convention.
    /// </summary>
    public int GetAirplaneIndex(string airplaneID)
    {
        int index = 0;
        int airplaneIDHC = airplaneID.GetHashCode();
        index = airplanesData.FindIndex(a => a.AirplaneID.GetHashCode() == airplaneIDHC);

        return index;
    }

    public int GetMaxLicensesNumber()
    {
        return 10;
    }

    /// <summary>
    /// Linear scan with exact string equality; returns the first match or null.
    /// </summary>
    public AirplaneData GetAirplane(string airplaneID)
    {
        AirplaneData airplaneData = null;
        for(int i = 0; i < m_airplanesData.Count; i++)
        {
            if(m_airplanesData[i].AirplaneID == airplaneID)
            {
                airplaneData = m_airplanesData[i];
                break;
            }
        }
        return airplaneData;
    }

    public SkillData GetSkill(LicenseData license)
    {
        return GetSkill(license.SkillID);
    }

    /// <summary>
    /// Matches on the hash code of SkillID and returns the first hit, or null.
    /// </summary>
    public SkillData GetSkill(string SkillID)
    {
        int skillHC = SkillID.GetHashCode();
        return skillsData.Find(s => s.SkillID.GetHashCode() == skillHC);
    }

    /// <summary>
    /// Levels are 1-based, and values above the table size clamp to the last entry. Example: with 3
    /// entries, level 7 becomes 3 and reads index 2. A level of 0 or less gives a negative index
    /// and throws.
    /// </summary>
    public LevelData GetLevelDataInfo(int level)
    {
        level = UnityEngine.Mathf.Min(level,m_levelData.Count);
        return m_levelData[level - 1];
    }


    /// <summary>
    /// Same 1-based clamping as GetLevelDataInfo, applied to the rank table.
    /// </summary>
    public RankData GetRankDataInfo(int rank)
    {
        rank = UnityEngine.Mathf.Min(rank,m_rankData.Count);
        return m_rankData[rank - 1];
    }



    /// <summary>
    /// Same 1-based clamping, applied to the emergency distribution rows.
    /// </summary>
    public EmergencyDistributionData GetEmergencyDistributionAt(int level)
    {
        level = UnityEngine.Mathf.Min(level,m_emergencyDistribution.Count);
        return m_emergencyDistribution[level - 1];
    }

    public int GetMaxLevel()
    {
        return m_levelData.Count;
    }


    public int GetMaxRank()
    {
        return m_rankData.Count;
    }


    /// <summary>
    /// Returns 0 when no row has exactly this difficulty.
    /// </summary>
    public float GetFlightMultiplierByDifficulty(int difficulty)
    {
        float multiplier = 0;
        FlightsMultiplierData flightsMultiplier = m_flightsMultiplierData.Find(data => data.Difficulty == difficulty);
        if(flightsMultiplier != null)
        {
            multiplier = flightsMultiplier.VCSMultiplier;
        }

        return multiplier;
    }

    /// <summary>
    /// Scales a 0-1 difficulty to the integer difficulty scale. Example: a maximum of 4 and an
    /// input of 0.6 give 2.4, which rounds to 2. Mathf.RoundToInt sends exact halves to the even
    /// integer.
    /// </summary>
    public float GetFlightMultiplierByDifficultyNormalized(float difficulty)
    {
        int flightMultiplierIndex = UnityEngine.Mathf.RoundToInt(difficulty * GetMaxDifficulty());
        return GetFlightMultiplierByDifficulty(flightMultiplierIndex);
    }

    /// <summary>
    /// Relies on the last row holding the highest difficulty; an empty list makes Last throw.
    /// </summary>
    public int GetMaxDifficulty()
    {
        return m_flightsMultiplierData.Last().Difficulty;
    }


    /// <summary>
    /// Never returns null: when no row matches the level, it returns a newly constructed default
    /// ActivityMultiplierData.
    /// </summary>
    public ActivityMultiplierData GetActivityMultiplierByLevel(int level)
    {
        ActivityMultiplierData multiplierForLevel = m_activityMultiplierData.Find(data => data.Level == level);
        if (multiplierForLevel == null)
        {
            multiplierForLevel = new ActivityMultiplierData();
        }
        return multiplierForLevel;
    }

    /// <summary>
    /// Returns 0 when no row matches the level.
    /// </summary>
    public float GetArcadeMalusByLevel(int level)
    {
        float arcadeMalus = 0;
        ArcadeMalusData arcadeMalusData = m_arcadeMalusData.Find(data => data.Level == level);
        if(arcadeMalusData != null)
        {
            arcadeMalus = arcadeMalusData.ArcadeMalus;
        }
        return arcadeMalus;
    }

    /// <summary>
    /// Clamps hubCount to the range 0 to the number of levels (GetMaxLevel) before an exact
    /// HubCount match. Example: with 5 levels, 8 becomes 5. Returns null when no row has that
    /// count.
    /// </summary>
    public SlotData GetSlotDistributionByHubCount(int hubCount)
    {
        hubCount = UnityEngine.Mathf.Clamp(hubCount, 0, GetMaxLevel());
        SlotData slotDistribution = m_slotData.Find(s => s.HubCount == hubCount);
        return slotDistribution;
    }

    public ContractDetailData GetContractDetail(string contractTemplateID)
    {
        return m_contractDetailsData.Find(c => c.ContractID == contractTemplateID);
    }

    /// <summary>
    /// Uses the same clamping as GetSlotDistributionByHubCount, applied to the contract slot table.
    /// </summary>
    public ContractSlotData GetContractDetailDistributionByHubCount(int hubCount)
    {
        hubCount = UnityEngine.Mathf.Clamp(hubCount, 0, GetMaxLevel());
        ContractSlotData slotDistribution = m_contractSlotData.Find(s => s.HubCount == hubCount);
        return slotDistribution;
    }

    public HubData GetHubData(int hubCount)
    {
        return m_hubData.Find(h => h.HubCount == hubCount);
    }

    public ContractHubData GetContractHubData(int hubCount)
    {
        return m_contractHubData.Find(h => h.HubCount == hubCount);
    }

    /// <summary>
    /// Returns the hub row's Contracts value, or 0 when no row has this hub count.
    /// </summary>
    public int GetContractDetailCount(int hubCount)
    {
        int contractDetailCount = 0;
        HubData hubData = m_hubData.Find(h => h.HubCount == hubCount);
        if (hubData != null)
        {
            contractDetailCount = hubData.Contracts;
        }
        return contractDetailCount;
    }

    /// <summary>
    /// Returns the hub row's Route value, or 0 when no row has this hub count.
    /// </summary>
    public int GetTargetRouteCount(int hubCount)
    {
        int targetRoutes = 0;
        HubData hubData = m_hubData.Find(h => h.HubCount == hubCount);
        if (hubData != null)
        {
            targetRoutes = hubData.Route;
        }
        return targetRoutes;
    }

    [Obsolete( "ChallengeLimit TitleData" )]
    public ChallengeLimitData GetChallengeLimitData(RW_ChallengeType challengeType)
    {
        return m_challengeLimitsData.Find(c => c.ChallengeEnum == challengeType);
    }

    /// <summary>
    /// Expects a limit row for the challenge type, because the result of GetChallengeLimitData is
    /// dereferenced directly.
    /// </summary>
    [Obsolete( "ChallengeLimit TitleData" )]
    public Tuple<float, float> GetChallengeLimits(RW_ChallengeType challengeType, string airplane)
    {
        ChallengeLimitData limitData = GetChallengeLimitData(challengeType);
        return limitData.GetAirplaneChallengeLimit(airplane);
    }

    /// <summary>
    /// Keeps the Rank of the last row whose Level is at or below the given level, starting from 1.
    /// Example: rows (rank 1, level 1), (2, 5), (3, 10) and level 7 give 2. The result is only
    /// correct if rows are in ascending Level order.
    /// </summary>
    public int GetRankByLevel(int level)
    {
        int thisRank = 1;
        for (int i = 0; i < m_rankData.Count; i++)
        {
            RankData rank = m_rankData[i];
            if (rank.Level <= level)
            {
                thisRank = rank.Rank;
            }
        }
        return thisRank;
    }

    /// <summary>
    /// Last throws on an empty list, so the default of 1 applies only when the last element itself
    /// is null.
    /// </summary>
    public int GetLastRank()
    {
        int thisRank = 1;
        RankData lastRank = m_rankData.Last();
        if (lastRank != null)
        {
            thisRank = lastRank.Rank;
        }
        return thisRank;
    }

    /// <summary>
    /// Same pattern as GetLastRank, applied to the level table.
    /// </summary>
    public int GetLastLevel()
    {
        int level = 1;
        LevelData lastLevel = m_levelData.Last();
        if (lastLevel != null)
        {
            level = lastLevel.Level;
        }
        return level;
    }
}

[System.Serializable]
public class EmergencyDistributionData
{
    /// <summary>
    /// Holds one value range per step, and index i pairs with Step i. The first range has equal
    /// bounds, and the rest split 0-1 into fifths.
    /// </summary>
    private static readonly List<Tuple<float,float>> stepRanges = new List<Tuple<float,float>>{
        { new Tuple<float,float>(0, 0) },
        { new Tuple<float,float>(0, 0.2f) },
        { new Tuple<float,float>(0.2f, 0.4f) },
        { new Tuple<float,float>(0.4f, 0.6f) },
        { new Tuple<float,float>(0.6f, 0.8f) },
        { new Tuple<float,float>(0.8f, 1f) }
    };

    /// <summary>
    /// Level is the key of the row. Step0 to Step5 are relative weights, not required to sum to 1,
    /// because Init divides by their total.
    /// </summary>
    public int Level;
    public float Step0;
    public float Step1;
    public float Step2;
    public float Step3;
    public float Step4;
    public float Step5;

    /// <summary>
    /// Holds cumulative fractions filled by Init: six entries that never decrease, with the last
    /// equal to 1 when the weights total more than 0.
    /// </summary>
    private List<float> incrementalDistribution;

    /// <summary>
    /// Unlike the other loaders, this returns an empty list when the key is missing. Every row gets
    /// Init right after deserialization so GetRandomEmergency has its cumulative list.
    /// </summary>
    public static List<EmergencyDistributionData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        List<EmergencyDistributionData> emergencyDistData = new List<EmergencyDistributionData>();
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("EmergencyDistribution", out jsonString))
        {
            emergencyDistData = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<EmergencyDistributionData>>(jsonString);
            for (int i = 0; i < emergencyDistData.Count; i++)
            {
                emergencyDistData[i].Init();
            }
        }
        return emergencyDistData;
    }

    public override string ToString()
    {
        return "[DifficultyDistributionData: Level={0}]".Format(
            this.Level);
    }

    /// <summary>
    /// Builds running totals divided by the overall weight. Example: weights 1, 1, 2, 0, 0, 0 total
    /// 4 and give 0.25, 0.5, 1, 1, 1, 1. When the total is 0, every entry is 0 instead of dividing
    /// by zero.
    /// </summary>
    public void Init()
    {
        incrementalDistribution = new List<float>();
        float totalDistribution = Step0 + Step1 + Step2 + Step3 + Step4 + Step5;

        float temp = Step0;
        float distribution = totalDistribution > 0 ? temp / totalDistribution : 0;
        incrementalDistribution.Add(distribution);

        temp += Step1;
        distribution = totalDistribution > 0 ? temp / totalDistribution : 0;
        incrementalDistribution.Add(distribution);

        temp += Step2;
        distribution = totalDistribution > 0 ? temp / totalDistribution : 0;
        incrementalDistribution.Add(distribution);

        temp += Step3;
        distribution = totalDistribution > 0 ? temp / totalDistribution : 0;
        incrementalDistribution.Add(distribution);

        temp += Step4;
        distribution = totalDistribution > 0 ? temp / totalDistribution : 0;
        incrementalDistribution.Add(distribution);

        temp += Step5;
        distribution = totalDistribution > 0 ? temp / totalDistribution : 0;
        incrementalDistribution.Add(distribution);
    }

    /// <summary>
    /// Picks the first step whose cumulative fraction is at or above the sampled value, then draws
    /// from that step's range. Example: with 0.25, 0.5, 1, ... a sample of 0.3 selects index 1 and
    /// the range 0 to 0.2. A step with zero weight repeats the previous fraction, so the earlier
    /// step always wins. If no entry qualifies, the result stays 0. This needs Init to have run
    /// first.
    /// </summary>
    public float GetRandomEmergency(System.Random randomizer)
    {
        float emergency = 0;

        float rndStep = randomizer.Value();

        for (int i = 0; i < incrementalDistribution.Count; i++)
        {
            if (rndStep <= incrementalDistribution[i])
            {
                emergency = randomizer.Next(stepRanges[i].value1, stepRanges[i].value2);
                break;
            }
        }

        return emergency;
    }

}

/// <summary>
/// Maps each difficulty to the multiplier read by Datasets.GetFlightMultiplierByDifficulty.
/// </summary>
[System.Serializable]
public class FlightsMultiplierData
{
    public int Difficulty;
    public float VCSMultiplier;

    /// <summary>
    /// Returns null, not an empty list, when the key is missing.
    /// </summary>
    public static List<FlightsMultiplierData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("FlightsMultiplier", out jsonString))
        {
            return PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<FlightsMultiplierData>>(jsonString);
        }
        return null;
    }

    public override string ToString()
    {
        return "[FlightsMultiplierData: Difficulty={0}, VCSMultiplier={1}]".Format(
            Difficulty,
            VCSMultiplier);
    }
}



[System.Serializable]
public class HubData
{
    public int HubCount;
    public string Hub;
    public int Route;
    public int Contracts;
    public int Grind;
    public float ContrVCPConv;

    /// <summary>
    /// Returns null when the key is missing. After parsing, it checks that the last hub matches
    /// RW_Main.EndOfGameAirport.Ident; a mismatch is only logged, and the data is still returned.
    /// </summary>
    public static List<HubData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        List<HubData> data = null;

        if(JsonData.TryGetValue("Hub", out jsonString))
        {
            data = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<HubData>>(jsonString);
            if(data.Last().Hub != RW_Main.EndOfGameAirport.Ident)
            {
                UnityEngine.Debug.LogError("HubData: inconsistency between last titleData hub and client end of game hub");
            }
        }
        return data;
    }

    public override string ToString()
    {
        return "[HubData: Hub={0}, Route={1}]".Format(
            Hub,
            Route);
    }

}

[System.Serializable]
public class LevelData
{
    public int Level;
    public int Route;

    /// <summary>
    /// Reads the "Livello" entry and returns null when the key is missing.
    /// </summary>
    public static List<LevelData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("Livello", out jsonString))
        {
            return PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<LevelData>>(jsonString);
        }
        return null;
    }

    public override string ToString()
    {
        return "[LevelData: Level={0}, Route={1}]".Format(
            Level,
            Route);
    }

}
