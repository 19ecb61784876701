using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// Tournament settings for one rank: its leaderboard, the try prices (FreeStart free tries, then
/// Cost plus Increment per extra try) and the rotation (NumberT challenges of DurationMM minutes).
/// </summary>
[Serializable]
public class ChallengeInfoData
{
    public int Rank;
    public string LeaderboardKey = string.Empty;
    public int FreeStart;
    public int Cost;
    public float Increment;
    public int DurationMM = 1;
    public int NumberT = 1;

    /// <summary>
    /// Returns null when the "ChallengeInfo" key is missing.
    /// </summary>
    public static List<ChallengeInfoData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("ChallengeInfo", out jsonString))
        {
            return PlayFabSimpleJson.DeserializeObject<List<ChallengeInfoData>>(jsonString);
        }
        return null;
    }

    public override string ToString()
    {
        return "[ChallengeInfoData: Rank={0}, LeaderboardKey={1}]".Format(Rank, LeaderboardKey);
    }
}
