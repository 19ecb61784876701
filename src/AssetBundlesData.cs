using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// One downloadable asset bundle: the airport it belongs to (ID), where to get it and its version.
/// </summary>
[Serializable]
public class AssetBundlesData
{
    public string ID = string.Empty;
    public string URL = string.Empty;
    public int Version;

    public string GetURL { get { return URL; } }

    /// <summary>
    /// Returns null when the "AssetBundles" key is missing.
    /// </summary>
    public static List<AssetBundlesData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("AssetBundles", out jsonString))
        {
            return PlayFabSimpleJson.DeserializeObject<List<AssetBundlesData>>(jsonString);
        }
        return null;
    }

    public override string ToString()
    {
        return "[AssetBundlesData: ID={0}, URL={1}, Version={2}]".Format(ID, URL, Version);
    }
}
