using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// Reward malus of the arcade flight mode for one player level.
/// </summary>
[Serializable]
public class ArcadeMalusData
{
    public int Level;
    public float ArcadeMalus;

    /// <summary>
    /// Returns null when the "ArcadeMalus" key is missing.
    /// </summary>
    public static List<ArcadeMalusData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("ArcadeMalus", out jsonString))
        {
            return PlayFabSimpleJson.DeserializeObject<List<ArcadeMalusData>>(jsonString);
        }
        return null;
    }

    public override string ToString()
    {
        return "[ArcadeMalusData: Level={0}, ArcadeMalus={1}]".Format(Level, ArcadeMalus);
    }
}
