using System.Collections.Generic;

using PlayFab.Json;

/// <summary>
/// Airports data
/// </summary>
[System.Serializable]
public class AirportInfo{
    // AIRPORTS INFO
    public string AirportID;
    public int Cost;
    public bool Purchased;

    /// <summary>
    /// Initializes a new instance of the <see cref="AirportInfo"/> class.
    /// </summary>
    public AirportInfo() {
    }


    /// <summary>
    /// This returns null, not an empty list, for null or empty JSON, so callers must check before
    /// using the result.
    /// </summary>
    public static List<AirportInfo> getObjectFromTitleData(string JsonData)
    {
        if(string.IsNullOrEmpty(JsonData))
        {
            
            return null;
        }

        return PlayFabSimpleJson.DeserializeObject<List<AirportInfo>>(JsonData);  
    }

    public override string ToString() {
        return string.Format("[AirportInfo: AirportID={0}, Cost={1}", AirportID,Cost);
    }
}
