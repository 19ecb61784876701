/*
 * Holds one rank-to-level pair. The "Rank" title-data entry stores these pairs as a JSON list.
 */
using PlayFab.Json;
using System;
using System.Collections.Generic;

[Serializable]
public class RankData
{
    public int       Rank;
    public int       Level;

    public RankData()
    {
    }

    public static List<RankData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string sData = string.Empty;
        // A missing "Rank" key yields null, not an empty list, so callers must check for null.
        if (JsonData.TryGetValue("Rank", out sData))
        {
            return PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<RankData>>(sData);
        }
        return null;
    }

    public override string ToString()
    {
        return "[RankData: Rank={0}, Level={1}]".Format(
            Rank, Level);
    }
}
