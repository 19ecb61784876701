/*
 * Keeps the player's running counters of flights, crashes, rewards and challenges, one public int
 * field per statistic. Counters are filled by name from server statistic values through reflection
 * and read back by key the same way. The Update methods advance them after each flight or reward.
 * Because lookup uses field names, each statistic name must match a field name exactly.
 */
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[Serializable]
public class StatisticData
{
    public const float MAX_RATING = 5f;

    public string   StatisticID = string.Empty;
    public int      Route;
    public int      Crash;
    public int      FlightTime;
    public int      Takeoff;
    public int      TakeoffComplete;
    public int      Landing;
    public int      LandingComplete;
    public int      FlightComplete;
    public int      RewardDaily;
    public int      SoftCurrencyEarned;
    public int      PilotPointsEarned;
    public int      Challenge;
    public int      PerfectActivity;

    public StatisticData()
    {
    }

    /// <summary>
    /// Copies each statistic whose name equals a public field name. Names with no matching field
    /// are skipped silently.
    /// </summary>
    public StatisticData(List<StatisticValue> statistics)
    {
        for(int i=0; i<statistics.Count; i++)
        {
            var f = this.GetType().GetField(statistics[i].StatisticName);
            if(f != null)
            {
                f.SetValue(this, statistics[i].Value);
            }
                
        }
    }

    /// <summary>
    /// These totals count simple and complete variants together. FlightComplete appears only in
    /// TotActivities.
    /// </summary>
    public int TotLanding { get { return Landing + LandingComplete; } }
    public int TotTakeoff { get { return Takeoff + TakeoffComplete; } }
    public int TotActivities
    {
        get {
            return Landing + LandingComplete + Takeoff + TakeoffComplete + FlightComplete;
        }
    }

    /// <summary>
    /// Returns 0 for an unknown key. The cast needs the key to name an int field.
    /// </summary>
    public int GetValueFromKey(string key)
    {
        int value = 0;
        var f = this.GetType().GetField(key);
        if (f != null)
            value = (int)(f.GetValue(this));

        return value;
    }

    public static List<StatisticData> getObjectFromTitleData(string Json)
    {
        if (!string.IsNullOrEmpty(Json))
            return PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<StatisticData>>(Json);
        else
            return null;
    }

    /// <summary>
    /// A crash records only the crash count and the flight time. Activity counts, rewards and
    /// perfect scores are added only for flights that did not crash. Negative rewards and times are
    /// clamped to zero, so a rewardPP of -5 adds nothing.
    /// </summary>
    public void UpdateStats(RW_FlightActivity activity, int rewardPP, int rewardVCS, bool crashed, int flightTime, bool isPerfectScore)
    {
        if (crashed)
        {
            Crash++;
        }
        else
        {
            switch (activity.Type)
            {
                case RW_FlightActivityType.TAKEOFF:
                    Takeoff++;
                    break;
                case RW_FlightActivityType.TAKEOFF_COMPLETE:
                    TakeoffComplete++;
                    break;
                case RW_FlightActivityType.LANDING:
                    Landing++;
                    break;
                case RW_FlightActivityType.LANDING_COMPLETE:
                    LandingComplete++;
                    break;
                case RW_FlightActivityType.FLIGHT_COMPLETE:
                    FlightComplete++;
                    break;
            }

            PilotPointsEarned += Math.Max(0, rewardPP);
            SoftCurrencyEarned += Math.Max(0, rewardVCS);

            if (isPerfectScore)
                PerfectActivity++;
        }

        FlightTime += Math.Max(0, flightTime);
    } 

    public void UpdateDailyRewardStat(UserContractData newContract)
    {
        RewardDaily += newContract.Revenue;
    }

    public void UpdateVCSStat(int VCSReward)
    {
        // Unlike UpdateStats, this adds VCSReward without clamping, so a negative value lowers the
        // total.
        SoftCurrencyEarned += VCSReward;
    }

    public void UpdateChallengeStat()
    {
        Challenge++;
    }

    public void UpdateRouteStats(int route)
    {
        // The argument is added rather than counted, so callers pass the number of routes to add.
        Route += route;
    }
}
