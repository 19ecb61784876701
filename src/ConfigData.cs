using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// Game tuning read from the "Config" title data object: ad frequencies and bonuses, currency
/// conversions, daily reward period, flight alerts and leaderboard fetch intervals. Values missing
/// from the object keep the defaults below.
/// </summary>
[Serializable]
public class ConfigData
{
    // Ads
    public int AdsToTime;                    // seconds an ad takes off a timer
    public int AdsTimeFrequency;             // seconds between two "TimeAd" ads
    public int AdsPrizeFrequency;            // seconds between two "PrizeAd" ads
    public float AdsRewardBonusGrind;        // percent of the flight reward
    public float AdsRewardBonusContract;     // percent of the contract reward

    // Currency conversions: how much one premium unit buys
    public int VCPToTime = 1;                // seconds
    public int VCPToVCS = 1;                 // soft currency
    public int VCPToPP = 1;                  // pilot points

    // Daily reward, in minutes
    public int PeriodRewardMin;
    public int PeriodRewardMax;

    // Flight alerts, in seconds
    public float ParkingTime = 45f;
    public float EngineAlert1 = 10f;
    public float EngineAlert2 = 20f;
    public float FirstIdleAlertTime = 60f;
    public float SecondIdleAlertTime = 90f;

    // Leaderboards and tournaments
    public float OpenLeaderboardFetchSecsInterval;
    public float WMLeaderboardFetchSecsInterval;
    public int TournamentPivotDate;          // timestamp the tournament rotation counts from
    public int TurnamentInactiveDelta;       // seconds before the leaderboard reset

    public int LevelGrindThreshold;

    public ConfigData()
    {
    }

    /// <summary>
    /// Returns the defaults when the "Config" key is missing.
    /// </summary>
    public static ConfigData getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        ConfigData data = null;
        if (JsonData.TryGetValue("Config", out jsonString))
        {
            data = PlayFabSimpleJson.DeserializeObject<ConfigData>(jsonString);
        }
        return data ?? new ConfigData();
    }

    public override string ToString()
    {
        return "[ConfigData: AdsToTime={0}, VCPToTime={1}, PeriodRewardMin={2}, PeriodRewardMax={3}]".Format(
            AdsToTime, VCPToTime, PeriodRewardMin, PeriodRewardMax);
    }
}
