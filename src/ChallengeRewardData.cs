using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// One reward band of a tournament leaderboard: positions From..To of the given rank earn Reward
/// of Currency ("SF", "PM" or "PP"). Index alternates between leaderboard versions.
/// </summary>
[Serializable]
public class ChallengeRewardData
{
    public int Index;
    public int Rank;
    public int From;
    public int To;
    public string Currency = string.Empty;
    public int Reward;

    /// <summary>
    /// Returns null when the "ChallengeReward" key is missing.
    /// </summary>
    public static List<ChallengeRewardData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("ChallengeReward", out jsonString))
        {
            return PlayFabSimpleJson.DeserializeObject<List<ChallengeRewardData>>(jsonString);
        }
        return null;
    }

    public override string ToString()
    {
        return "[ChallengeRewardData: Index={0}, Rank={1}, From={2}, To={3}, Reward={4} {5}]".Format(Index, Rank, From, To, Reward, Currency);
    }
}
