using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// A contract template: how many activities it asks for, how long it runs (Timer, seconds), the
/// reward multipliers, the activity types that may be drawn at the hub and at the other airport
/// (RW_FlightActivityType names), and the challenges that may be added (RW_ChallengeType names).
/// </summary>
[Serializable]
public class ContractDetailData
{
    public string ContractID = string.Empty;
    public int Activities = 1;
    public int Timer;

    public float RewardMult = 1f;
    public float RewVCPMult = 1f;
    public float RouteMult = 1f;
    public float PPMult = 1f;

    public List<string> HubTypes = new List<string>();
    public List<string> OtherTypes = new List<string>();
    public List<string> Challenges = new List<string>();

    private List<RW_FlightActivityType> m_hubTypes;
    private List<RW_FlightActivityType> m_otherTypes;
    private List<RW_ChallengeType> m_challenges;

    /// <summary>
    /// Returns null when the "ContractDetail" key is missing.
    /// </summary>
    public static List<ContractDetailData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("ContractDetail", out jsonString))
        {
            return PlayFabSimpleJson.DeserializeObject<List<ContractDetailData>>(jsonString);
        }
        return null;
    }

    /// <summary>
    /// Draws one of the types allowed at the hub, or at the other airport. With no type listed the
    /// activity is a takeoff at the hub and a landing elsewhere.
    /// </summary>
    public RW_FlightActivityType GetRandomType(bool isHub)
    {
        if (m_hubTypes == null)
        {
            m_hubTypes = ParseNames<RW_FlightActivityType>(HubTypes);
            m_otherTypes = ParseNames<RW_FlightActivityType>(OtherTypes);
        }

        List<RW_FlightActivityType> types = isHub ? m_hubTypes : m_otherTypes;
        if (types.Count == 0)
        {
            return isHub ? RW_FlightActivityType.TAKEOFF : RW_FlightActivityType.LANDING;
        }
        return types[UnityEngine.Random.Range(0, types.Count)];
    }

    /// <summary>
    /// INVALID (no challenge) when the template lists none.
    /// </summary>
    public RW_ChallengeType GetRandomChallenge()
    {
        if (m_challenges == null)
        {
            m_challenges = ParseNames<RW_ChallengeType>(Challenges);
        }
        if (m_challenges.Count == 0)
        {
            return RW_ChallengeType.INVALID;
        }
        return m_challenges[UnityEngine.Random.Range(0, m_challenges.Count)];
    }

    private static List<T> ParseNames<T>(List<string> names) where T : struct
    {
        List<T> result = new List<T>();
        if (names == null)
        {
            return result;
        }
        for (int i = 0; i < names.Count; i++)
        {
            T value;
            if (!string.IsNullOrEmpty(names[i]) && Enum.TryParse<T>(names[i], true, out value))
            {
                result.Add(value);
            }
        }
        return result;
    }

    public override string ToString()
    {
        return "[ContractDetailData: ContractID={0}, Activities={1}, Timer={2}]".Format(ContractID, Activities, Timer);
    }
}
