/*
 * Holds one available count per airplane, deserialized from a JSON array; null or empty input
 * yields an empty list rather than null, unlike the other loaders here.
 */
using System.Collections.Generic;
using PlayFab.Json;

[System.Serializable]
public class UserContractSituationData
{
	#region Fields

	public int AvailableCount;
    public string AirplaneID = string.Empty;

	#endregion

	#region Public and protected methods

	public static List<UserContractSituationData> getObjectFromTitleData(string JsonData)
	{
		if (string.IsNullOrEmpty(JsonData))
			return new List<UserContractSituationData>();

		var userFlights = PlayFabSimpleJson.DeserializeObject<List<UserContractSituationData>>(JsonData);
			return userFlights;
	}

	#endregion
}
