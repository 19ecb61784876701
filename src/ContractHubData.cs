using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// Contract settings for a number of owned hubs.
/// </summary>
[Serializable]
public class ContractHubData
{
    public int HubCount;
    public int Contracts;

    /// <summary>
    /// Returns null when the "ContractHub" key is missing.
    /// </summary>
    public static List<ContractHubData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("ContractHub", out jsonString))
        {
            return PlayFabSimpleJson.DeserializeObject<List<ContractHubData>>(jsonString);
        }
        return null;
    }

    public override string ToString()
    {
        return "[ContractHubData: HubCount={0}, Contracts={1}]".Format(HubCount, Contracts);
    }
}
