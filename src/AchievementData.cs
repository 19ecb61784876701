/*
 * Loads achievement definitions from title data and combines them with the player's saved tier per
 * achievement into AchievementInfo objects that hold progress, reward and localized texts. Each
 * definition's Function string names a progress function by its first comma token and passes the
 * remaining tokens as parameters. UpdateProgressFromData runs that function, derives the tier the
 * progress reaches, and decides whether to notify and whether the tier is ready to collect.
 * CheckAchievements repeats that update for every definition and raises AchievementUnlocked for
 * newly reached tiers, while UnlockNextLevel advances a collected tier and refreshes reward, texts
 * and target. The Label picks a translation function and, for TIME_HOUR, the progress formatting.
 */
using System.Linq;
using System;
using System.Collections.Generic;

using PlayFab.Json;

using UnityEngine;

/// <summary>
/// One achievement definition: Value1 to Value3 are the progress thresholds of the three tiers and
/// Reward1 to Reward3 their rewards. Function is a comma-separated spec whose first token keys
/// progressFunctions and whose other tokens become parameters.
/// </summary>
[Serializable]
public class AchievementData
{
    public string AchievementID;
    public int Value1;
    public int Value2;
    public int Value3;
    public int Reward1;
    public int Reward2;
    public int Reward3;
    public string Function;
    public string Label;

    /// <summary>
    /// Factory for json to AchievementData transformation.
    /// </summary>
    /// <returns>The object from title data.</returns>
    /// <param name="JsonData">Json data from title data</param>
    public static List<AchievementData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string dataValue = string.Empty;
        // A missing Achievements key yields null rather than an empty list.
        if (JsonData.TryGetValue("Achievements", out dataValue))
        {
            return PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<AchievementData>>(dataValue);
        }
        return null;
    }

    /// <summary>
    /// Threshold of the next tier to reach from the given status: NOT_COMPLETED maps to Value1,
    /// LEVEL_1 to Value2, and LEVEL_2 or LEVEL_3 to Value3, the same mapping as
    /// AchievementsFunctions.GetValueByStatus.
    /// </summary>
    public int GetValueByStatus(AchievementInfo.LevelStatus status)
    {
        switch(status)
        {
        case AchievementInfo.LevelStatus.NOT_COMPLETED:
            return this.Value1;
        case AchievementInfo.LevelStatus.LEVEL_1:
            return this.Value2;
        default:
            return this.Value3;
        }
    }
}

/// <summary>
/// Contém os dados de uma achievement e os campos dinâmicos para os estados das achievements no context.
/// </summary>
public class AchievementInfo
{
    /// <summary>
    /// Tiers collected so far; the numeric values 0 to 3 are subtracted as counts in
    /// GetCollectableCount and incremented by UnlockNextLevel.
    /// </summary>
    public enum LevelStatus
    {
        NOT_COMPLETED = 0,
        LEVEL_1,
        LEVEL_2,
        LEVEL_3
    }

    private const string LABEL_TIME = "TIME_HOUR";

    private AchievementData achievementData;

    /// <summary>
    /// Status de progresso das achievement. [0, 1] para normalizado e >= 1 para desbloqueado.
    /// </summary>
    /// <remarks>
    /// Serve para exibição ao jogador
    /// </remarks>
    /// <value>The unlocked progress.</value>
    public int currProgress;
    /// <summary>
    /// Threshold of the next tier for the current status; rewritten with currProgress only while
    /// hasToCollect is false.
    /// </summary>
    public int targetProgress;

    /// <summary>
    /// currProgress divided by targetProgress, so it goes above 1 once progress passes the target.
    /// </summary>
    public float normalizedProgress;

    /// <summary>
    /// Set once progress meets the target of a tier below LEVEL_3; while set,
    /// UpdateProgressFromData leaves currProgress, targetProgress and normalizedProgress frozen
    /// until UnlockNextLevel clears it.
    /// </summary>
    public bool hasToCollect;
    /// <summary>
    /// True only when the last update derived a higher tier than statusNotified held before it.
    /// </summary>
    public bool hasToNotify;

    public int reward;
    public LevelStatus status;
    /// <summary>
    /// Tier last derived from progress, used to report each tier once; starts at NOT_COMPLETED
    /// because neither constructor sets it.
    /// </summary>
    public LevelStatus statusNotified;
    public string title;
    public string desc;

    /// <summary>
    /// Construtor para exibição. Normalmente usado para carregar dados na UI.
    /// </summary>
    /// <param name="data">Data.</param>
    /// <param name="i_normalizedProgress">I normalized progress.</param>
    /// <param name="i_reward">I reward.</param>
    /// <param name="i_status">I status.</param>
    public AchievementInfo(AchievementData data, float i_normalizedProgress, int i_reward, LevelStatus i_status)
        :this(data)
    {
        achievementData = data;

        // Runs after the chained constructor, so these values replace its defaults; title, desc,
        // currProgress and targetProgress stay unset.
        normalizedProgress = i_normalizedProgress;

        status = i_status;
        reward = i_reward;

    }

    /// <summary>
    /// Construtor para manipulação
    /// </summary>
    /// <param name="data">Data.</param>
    public AchievementInfo(AchievementData data)
    {
        achievementData = data;

        normalizedProgress = 0.0f;

        hasToCollect = false;
        hasToNotify = false;

        reward = 0;
        status = LevelStatus.NOT_COMPLETED;
    }

    public string id { get { return achievementData.AchievementID; } }

    /// <summary>
    /// Convert json string to object. This function is used to deserialize data from server.
    /// </summary>
    /// <returns>The object from title data.</returns>
    /// <param name="JsonData">Json data from player data server.</param>
    public static List<AchievementInfo> getObjectFromTitleData(string JsonData)
    {
        // Builds one info per loaded definition, not per saved entry, so saved IDs without a
        // definition are dropped.
        List<AchievementInfo> dataReturn = new List<AchievementInfo>();
        Dictionary<string, LevelStatus> dataInfo = new Dictionary<string, LevelStatus>();

        // Null or empty JSON keeps the empty dictionary, so every achievement starts at
        // NOT_COMPLETED.
        if (!string.IsNullOrEmpty(JsonData))
        {
            dataInfo = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<Dictionary<string, LevelStatus>>(JsonData);
        }

        List<AchievementData> metaData = ApplicationContext.current.serverPlayFab.datasets.achievementData;
        for(int i = 0; i < metaData.Count; i ++)
        {
            AchievementInfo aInfo = new AchievementInfo(metaData[i]);
            LevelStatus status = LevelStatus.NOT_COMPLETED;

            // On a missing ID TryGetValue writes default(LevelStatus), which is NOT_COMPLETED (0).
            dataInfo.TryGetValue(metaData[i].AchievementID, out status);
            aInfo.status = status;
            aInfo.reward = AchievementsFunctions.GetRewardByStatus(metaData[i], status);

            Tuple<string,string> tupleInfo = AchievementsFunctions.GetTranslatedLabelFromData(metaData[i], status);
            aInfo.title = tupleInfo.value1;
            aInfo.desc = tupleInfo.value2;
            
            // Also sets statusNotified to the tier the current progress reaches, so later
            // CheckAchievements calls report only tiers gained after loading.
            AchievementsFunctions.UpdateProgressFromData(metaData[i], aInfo);
            
			// Cleared after the update so loading itself never reports tiers the player already
			// had.
			aInfo.hasToNotify = false;
            dataReturn.Add(aInfo);
        }

        return dataReturn;

    }
    
    public static event Action<AchievementInfo> AchievementUpdated;
    
    public void UnlockNextLevel()
    {
        // Moves one tier up, e.g. LEVEL_1 to LEVEL_2; reward, texts and target below then follow
        // the new status.
        status = status + 1;
        reward = AchievementsFunctions.GetRewardByStatus(achievementData, status);

        Tuple<string,string> tupleInfo = AchievementsFunctions.GetTranslatedLabelFromData(achievementData, status);
        title = tupleInfo.value1;
        desc = tupleInfo.value2;
        
        // Cleared first, so the progress update below is not skipped and sets it for the next tier.
        hasToCollect = false;

        AchievementsFunctions.UpdateProgressFromData(achievementData, this);

        AchievementUpdated.InvokeSafe(this);
    }

    public bool IsCompleted()
    {
        // At LEVEL_3 targetProgress is Value3, so this holds once the last threshold is met.
        return status == LevelStatus.LEVEL_3 && currProgress >= targetProgress;
    }

    public int GetCollectableCount()
    {
        // Counts tiers reached by currProgress but not yet collected: with Value1=10, Value2=50,
        // Value3=100, progress 60 and status LEVEL_1 it gives 2 - 1 = 1; a negative result is
        // clamped to 0.
        int amount = 0;

        if (currProgress >= achievementData.Value3)
        {
            amount = 3;
        }
        else if (currProgress >= achievementData.Value2)
        {
            amount = 2;
        }
        else if (currProgress >= achievementData.Value1)
        {
            amount = 1;
        }

        amount -= (int)status;

        amount = Mathf.Max(0, amount);

        return amount;
    }

    public string GetCurrProgress()
    {
        // TIME_HOUR labels divide by 3600 and show two decimals, so 5400 gives 1.50; other labels
        // use currency formatting.
        if(string.Equals(achievementData.Label, LABEL_TIME))
        {
            return StringExt.Format("{0:N2}",currProgress/3600.0f);
        }
        else
        {
            return AppUtils.FormatPrettyCurrencies(currProgress);
        }
    }
    
    public string GetTargetProgress()
    {
        // Uses 0.## instead of N2, so trailing zeros drop: 7200 shows as 2 and 5400 as 1.5.
        if(string.Equals(achievementData.Label, LABEL_TIME))
        {
            return StringExt.Format("{0:0.##}",targetProgress/3600.0f);
        }
        else
        {
            return AppUtils.FormatPrettyCurrencies(targetProgress);
        }
    }
}

/// <summary>
/// Stateless helpers that map tiers to rewards and thresholds, run the progress functions named in
/// AchievementData.Function and build localized texts.
/// </summary>
public class AchievementsFunctions
{
    /// <summary>
    /// Label values that pick a translation function; an empty or unregistered Label falls back to
    /// GENERIC.
    /// </summary>
    private const string GenericTranslateFunction = "GENERIC";
    private const string CurrencyTranslateFunction = "CURRENCY";
    private const string TimeHourTranslateFunction = "TIME_HOUR";
    
    /// <summary>
    /// Source names accepted as the first CountStats parameter.
    /// </summary>
    private const string StatAircrafts = "StatAircrafts";
    private const string StatAirports = "StatAirports";
    private const string StatAirlines = "StatAirlines";
    
    //Progress functions. Check how much the player has currently achieved.
    private static readonly Dictionary<string, Func<List<string>, int>> progressFunctions = new Dictionary<string, Func<List<string>, int>>()
    {
        {"STATAIRC",    StatsAircrafts}, //STATAIRC, DAMAGE, 20
        {"STATAIRP",    StatsAirports}, //STATAIRP, DAMAGE 
        {"STATS",       Stats}, //STATS, IDSTAT1, IDSTAT2, IDSTAT3 ...
        {"HUBCOUNT",    HubCount}, //HUBCOUNT
        {"ENABLELIC",   EnableLicenses}, //ENABLELIC, HELICOPTER
        {"ENABLEAIRC",  EnableAircraft}, //ENABLEAIRC
        {"COUNTSTATS",  CountStats} //COUNTSTATS, StatAircrafts, Profit, 100000
    };

    /// <summary>
    /// Raised by CheckAchievements for each achievement whose progress reached a tier above the
    /// last reported one.
    /// </summary>
    public static event Action<AchievementInfo> AchievementUnlocked;

    /// <summary>
    /// Reward for collecting the next tier: NOT_COMPLETED gives Reward1, LEVEL_1 Reward2, and both
    /// LEVEL_2 and LEVEL_3 Reward3.
    /// </summary>
    public static int GetRewardByStatus(AchievementData data, AchievementInfo.LevelStatus status)
    {
        switch(status)
        {
        case AchievementInfo.LevelStatus.NOT_COMPLETED:
            return data.Reward1;
        case AchievementInfo.LevelStatus.LEVEL_1:
            return data.Reward2;
        case AchievementInfo.LevelStatus.LEVEL_2:
            return data.Reward3;
        case AchievementInfo.LevelStatus.LEVEL_3:
        default:
            return data.Reward3;
        }
    }

    public static int GetValueByStatus(AchievementData data, AchievementInfo.LevelStatus status)
    {
        switch(status)
        {
        case AchievementInfo.LevelStatus.NOT_COMPLETED:
            return data.Value1;
        case AchievementInfo.LevelStatus.LEVEL_1:
            return data.Value2;
        case AchievementInfo.LevelStatus.LEVEL_2:
            return data.Value3;
        case AchievementInfo.LevelStatus.LEVEL_3:
        default:
            return data.Value3;
        }
    }

    /// <summary>
    /// Threshold of the tier already reached, one step behind GetValueByStatus, with 0 for
    /// NOT_COMPLETED.
    /// </summary>
    private static int GetValueForCurrLevel(AchievementData data, AchievementInfo.LevelStatus status)
    {
        switch(status)
        {
        case AchievementInfo.LevelStatus.NOT_COMPLETED:
            return 0;
        case AchievementInfo.LevelStatus.LEVEL_1:
            return data.Value1;
        case AchievementInfo.LevelStatus.LEVEL_2:
            return data.Value2;
        case AchievementInfo.LevelStatus.LEVEL_3:
        default:
            return data.Value3;
        }
    }

    /// <summary>
    /// Highest tier whose threshold the progress meets, checked from Value3 down: with 10/50/100,
    /// progress 60 gives LEVEL_2 and 9 gives NOT_COMPLETED.
    /// </summary>
    private static AchievementInfo.LevelStatus GetLevelFromProgress(AchievementData data, int currProgress)
    {
        AchievementInfo.LevelStatus status = AchievementInfo.LevelStatus.NOT_COMPLETED;

        if(currProgress >= data.Value3)
        {
            status = AchievementInfo.LevelStatus.LEVEL_3;
        }
        else if(currProgress >= data.Value2)
        {
            status = AchievementInfo.LevelStatus.LEVEL_2;
        }
        else if(currProgress >= data.Value1)
        {
            status = AchievementInfo.LevelStatus.LEVEL_1;
        }

        return status;
    }

    public static void UpdateProgressFromData(AchievementData data, AchievementInfo o_info)
    {
        // Tokens are not trimmed, so a space after a comma stays in the parameter; an unregistered
        // first token leaves o_info untouched.
        List<string> pars = new List<string>(data.Function.Split(','));
        string firtElem = pars[0];
        pars.RemoveAt(0);

        if(progressFunctions.ContainsKey(firtElem))
        {
            int currProgress = progressFunctions[firtElem](pars);
            AchievementInfo.LevelStatus statusFromProgress = GetLevelFromProgress(data, currProgress);
            
            // Compares against the tier derived last time, not against status, so a tier is
            // reported once even before it is collected.
            o_info.hasToNotify = statusFromProgress > o_info.statusNotified;

            // Overwritten even with a lower tier, so if progress falls the same tier is reported
            // again once regained.
            o_info.statusNotified = statusFromProgress;

            if(!o_info.hasToCollect) // Deixa-se de atualizar o progresso para uma achievement que está apta a ser coletada (necessita click do usuario)
            {
                o_info.currProgress = currProgress;
                // Example: Value1=10, status NOT_COMPLETED, progress 12 gives target 10,
                // hasToCollect true and normalizedProgress 1.2. A target of 0 makes the float
                // division give infinity or NaN.
                o_info.targetProgress = GetValueByStatus(data, o_info.status);
                o_info.hasToCollect = (currProgress >= o_info.targetProgress) && o_info.status != AchievementInfo.LevelStatus.LEVEL_3;
                o_info.normalizedProgress = (float) currProgress / (float)o_info.targetProgress;
            }
        }
    }

    public static Tuple<string,string> GetTranslatedLabelFromData(AchievementData data, AchievementInfo.LevelStatus achievementLevel)
    {
        List<string> pars = new List<string>(data.Function.Split(','));
        // Only the parameters are passed on; the function token is dropped.
        pars.RemoveAt(0);

        Tuple<string,string> result = new Tuple<string, string>(LocalizationKeys.Achievements.GetTitleKeyByID(data.AchievementID), LocalizationKeys.Achievements.GetDescKeyByID(data.AchievementID));

        bool isGeneric = false;
        if(!string.IsNullOrEmpty(data.Label))
        {
            //Check whether achievement has a translation function
            if(translationFunctions.ContainsKey(data.Label))
            {
                result = translationFunctions[data.Label](data, achievementLevel, pars);
            }
            else
            {
                isGeneric = true;
            }

        }else
        {
            isGeneric = true;
        }

        // Empty and unregistered labels both end here, using the GENERIC entry that
        // translationFunctions is built with.
        if(isGeneric)
        {
            result = translationFunctions[GenericTranslateFunction](data, achievementLevel, pars);
        }

        return result;
    }
    
    public static void CheckAchievements()
    {
        // No achievement is checked while the tutorial flag is set.
        if(!ApplicationContext.current.serverPlayFab.isTutorial)
        {
            List<AchievementData> allAchievements = ApplicationContext.current.serverPlayFab.datasets.achievementData;
    
            for(int i = 0; i < allAchievements.Count; i ++)
            {
                AchievementData aData = allAchievements[i];
    
                AchievementInfo aInfo = ApplicationContext.current.serverPlayFab.playerData.GetAchievementInfo(aData.AchievementID);
    
                // Reads live player statistics through the progress function; the title and reward
                // logged below are those already stored on aInfo, since this update does not
                // change them.
                AchievementsFunctions.UpdateProgressFromData(aData, aInfo);
                if(aInfo.hasToNotify)
                {
                    RConsole.Log(StringExt.Format("Achievement unlocked: {0}, reward: {1}", aInfo.title, aInfo.reward), DebugTags.DEBUG_ACHIEVEMENTS);
                    RAnalytics.DesignEvents("ACHIEVEMENT","Gain",aInfo.id,GAEvents.PlayerLevel,null);
                    if(AchievementUnlocked != null)
                    {
                        AchievementUnlocked(aInfo);
                    }

                }
            }
        }
    }

    #region AchievementFunctions

    /// <summary>
    /// Needs exactly two parameters, an aircraft key into aircraftStatistic and the stat key read
    /// from its entry; any other count or an unknown aircraft gives 0.
    /// </summary>
    private static int StatsAircrafts(List<string> pars)
    {
        int res = 0;
        //Exemple:  {"STATAIRC,DAMAGE,20"}
        StatisticData sData;
        if(pars.Count == 2 && ApplicationContext.current.serverPlayFab.playerData.aircraftStatistic.TryGetValue(pars[0], out sData))
        {
            res = sData.GetValueFromKey(pars[1]);
        }

        return res;
    }

    /// <summary>
    /// Same as StatsAircrafts but over airportsStatistic.
    /// </summary>
    private static int StatsAirports(List<string> pars)
    {
        //Exemple:  {"STATAIRP,DAMAGE"}
        int res = 0;
        StatisticData sData;
        if(pars.Count == 2 && ApplicationContext.current.serverPlayFab.playerData.airportsStatistic.TryGetValue(pars[0], out sData))
        {
            res = sData.GetValueFromKey(pars[1]);
        }

        return res;
    }

    /// <summary>
    /// Sums the genericStatistic value of every parameter, so STATS,A,B adds A and B; no parameters
    /// give 0.
    /// </summary>
    private static int Stats(List<string> pars)
    {
        //Exemple: {"STATS,IDSTAT1,IDSTAT2,IDSTAT3,..."}
        //Exemple: {"STATS,FloatingStages"}
        int res = 0;
        for(int i = 0; i < pars.Count; i ++)
        {
            res += ApplicationContext.current.serverPlayFab.playerData.genericStatistic.GetValueFromKey(pars[i]);
        }

        return res;
    }

    /// <summary>
    /// Number of the player's airports; parameters are ignored.
    /// </summary>
    private static int HubCount(List<string> pars)
    {
        int res = ApplicationContext.current.serverPlayFab.playerData.userAirports.Count;
        return res;
    }

    private static int EnableLicenses(List<string> pars)
    {
        //Exemple: {"ENABLELIC,IDAIRPLANE"}
        string airplaneID = pars.First();
        int res = 0;

        List<UserLicenseData> patents = ApplicationContext.current.serverPlayFab.playerData.patentsData.FindAll(patent => patent.IsLicenseCompleted());
        if(!string.IsNullOrEmpty(airplaneID))
        {
            patents = patents.FindAll(patent => patent.AirplaneID == airplaneID);
        }
        res = patents.Count;

        return res;
    }

    private static int EnableAircraft(List<string> pars)
    {
        //Exemple: {"ENABLEAIRC"}
        int res = ApplicationContext.current.serverPlayFab.playerData.patentsZeroData.Count;
        return res;
    }

    private static int CountStats(List<string> pars)
    {
        //Exemple: COUNTSTATS,StatAircrafts,Profit,100000
        int amount = 0;
        if(pars.Count == 3)
        {
            string statType = pars[0];
            string statName = pars[1];
            int value = int.Parse(pars[2]);

            Dictionary<string, StatisticData> stats = null;
            if(statType == StatAircrafts)
            {
                stats = ApplicationContext.current.serverPlayFab.playerData.aircraftStatistic;
            }
            else if(statType == StatAirports)
            {
                stats = ApplicationContext.current.serverPlayFab.playerData.airportsStatistic;
            }
            else if(statType == StatAirlines)
            {
                stats = ApplicationContext.current.serverPlayFab.playerData.airlinesStatistic;
            }

            foreach (KeyValuePair<string, StatisticData> entry in stats)
            {
                if(entry.Value.GetValueFromKey(statName) > value)
                {
                    amount ++;
                }
            }
        }

        return amount;
    }
    #endregion

    #region AchievementsTranslationFunctions

    /// <summary>
    /// The description text is formatted with the next-tier threshold for the given status.
    /// </summary>
    private static Tuple<string, string> TranslateGeneric(AchievementData data, AchievementInfo.LevelStatus status, List<string> pars)
    {
        return new Tuple<string, string>(Localization.Get(LocalizationKeys.Achievements.GetTitleKeyByID(data.AchievementID)),
                                         StringExt.Format(Localization.Get(LocalizationKeys.Achievements.GetDescKeyByID(data.AchievementID)),data.GetValueByStatus(status)));
    }

    /// <summary>
    /// Same threshold, shown through currency formatting and a currency-aware description format.
    /// </summary>
    private static Tuple<string, string> TranslateCurrency(AchievementData data, AchievementInfo.LevelStatus status, List<string> par)
    {
        return new Tuple<string, string>(Localization.Get(LocalizationKeys.Achievements.GetTitleKeyByID(data.AchievementID)),
            StringExt.Format(StaticConf.DialogFormatting.GetCurrencyFormattedTranslatedText(LocalizationKeys.Achievements.GetDescKeyByID(data.AchievementID)) ,
            AppUtils.FormatPrettyCurrencies(data.GetValueByStatus(status))));  
    }


    /// <summary>
    /// Integer division truncates, so a threshold of 5400 shows as 1.
    /// </summary>
    private static Tuple<string, string> TranslateTimeHour(AchievementData data, AchievementInfo.LevelStatus status, List<string> par)
    {
        return new Tuple<string, string>(Localization.Get(LocalizationKeys.Achievements.GetTitleKeyByID(data.AchievementID)),
            StringExt.Format(Localization.Get(LocalizationKeys.Achievements.GetDescKeyByID(data.AchievementID)) ,
                data.GetValueByStatus(status) / 3600));                       
    }

    //Data translation functions. Translate data from PlayFab in achievement's texts. Returns a Tuple<Title, Description>.
    private static readonly Dictionary<string, Func<AchievementData, AchievementInfo.LevelStatus, List<string>, Tuple<string, string>>> translationFunctions = new Dictionary<string, Func<AchievementData, AchievementInfo.LevelStatus, List<string>, Tuple<string, string>>>()
    {
        {GenericTranslateFunction,  TranslateGeneric},
        {CurrencyTranslateFunction,  TranslateCurrency},
        {TimeHourTranslateFunction, TranslateTimeHour}
    };

    #endregion
}
