/*
 * Per-level multiplier record with one float per activity, deserialized as a list from the
 * ActivityMultiplier title-data entry.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ActivityMultiplierData
{
    public int Level;
    public float FlightPath;
    public float GForce;
    public float Landing;
    public float TaxiPath;
    public float Gate;
    public float Engine;

    public ActivityMultiplierData()
    {
        Level = 0;
        FlightPath = 0f;
        GForce = 0f;
        Landing = 0f;
        TaxiPath = 0f;
        Gate = 0f;
        Engine = 0f;
    }

    /// <summary>
    /// Factory for json to ActivityMultiplierData transformation.
    /// </summary>
    /// <returns>The object from title data.</returns>
    /// <param name="JsonData">Json data from title data</param>
    public static List<ActivityMultiplierData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string dataValue = string.Empty;
        // A missing key yields null rather than an empty list.
        if (JsonData.TryGetValue("ActivityMultiplier", out dataValue))
        {
            return PlayFab.Json.PlayFabSimpleJson.DeserializeObject<List<ActivityMultiplierData>>(dataValue);
        }
        return null;
    }

    public override string ToString()
    {
        // Only Level and the first three multipliers are printed; TaxiPath, Gate and Engine are
        // left out.
        return StringExt.Format("[ActivityMultiplierData: Level={0}, FlightPath={1}, GForce={2}, Landing={3}]", this.Level, this.FlightPath, this.GForce, this.Landing);
    }
}
