/*
 * Parses a JSON object whose keys name groups and whose values are lists of airport entries into a
 * dictionary of AirportsData. Each value is turned back into a string and parsed by
 * AirportInfo.getObjectFromTitleData. A null or empty input returns null instead of an empty
 * dictionary.
 */
using System.Collections.Generic;

using PlayFab.Json;

/// <summary>
/// Airports data
/// </summary>
[System.Serializable]
public class AirportsData {
    // AIRPORTS INFO
    public List<AirportInfo> info=new List<AirportInfo>();

    /// <summary>
    /// Initializes a new instance of the <see cref="AirportsData"/> class.
    /// </summary>
    public AirportsData() {
    }


    public static Dictionary<string,AirportsData> getObjectFromTitleData(string JsonData)
    {

        if(string.IsNullOrEmpty(JsonData))
        {
            return null;
        }


        Dictionary<string,AirportsData> dataFromJson=new Dictionary<string, AirportsData>();

        var  tmp = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>> (JsonData);

        foreach(var js in tmp)
        {

            AirportsData data = new AirportsData ();

            // Replaces the default empty list with whatever the per-group parse returns.
            data.info=AirportInfo.getObjectFromTitleData(js.Value.ToString());

            dataFromJson.Add (js.Key,data);

        }

        return dataFromJson;  
    }

    public override string ToString() {
        return string.Format("[AirportsData: Airports={0}", info.Count);
    }
}
