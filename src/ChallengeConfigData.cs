using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// Leaderboard score scale of one challenge type: a result is stored as result × Factor, kept
/// within Min..Max, where Min (and Max) mean no valid result.
/// </summary>
[Serializable]
public class ChallengeConfigData
{
    public string ChallengeType = string.Empty;
    public int Min;
    public int Max;
    public float Factor = 1f;

    /// <summary>
    /// Returns null when the "ChallengeConfig" key is missing.
    /// </summary>
    public static List<ChallengeConfigData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("ChallengeConfig", out jsonString))
        {
            return PlayFabSimpleJson.DeserializeObject<List<ChallengeConfigData>>(jsonString);
        }
        return null;
    }

    /// <summary>
    /// Turns a leaderboard score back into the result shown to the player, e.g. 1234 with Factor
    /// 100 gives "12.34".
    /// </summary>
    public string ConvertLeaderboardScore(int score)
    {
        float factor = Factor != 0f ? Factor : 1f;
        float result = score / factor;
        return result.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
    }

    public override string ToString()
    {
        return "[ChallengeConfigData: ChallengeType={0}, Min={1}, Max={2}, Factor={3}]".Format(ChallengeType, Min, Max, Factor);
    }
}
