using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// Result limits of one challenge type: Min..Max for every airplane, unless Airplanes gives an
/// airplane its own [min, max].
/// </summary>
[Serializable]
public class ChallengeLimitData
{
    public string ChallengeType = string.Empty;
    public float Min;
    public float Max;
    public Dictionary<string, float[]> Airplanes = new Dictionary<string, float[]>();

    private RW_ChallengeType m_challengeEnum = RW_ChallengeType.INVALID;
    private bool m_challengeEnumParsed;

    /// <summary>
    /// Parsed once from ChallengeType (case-insensitive); an unknown name reads as INVALID.
    /// </summary>
    public RW_ChallengeType ChallengeEnum
    {
        get
        {
            if (!m_challengeEnumParsed)
            {
                m_challengeEnumParsed = true;
                try
                {
                    m_challengeEnum = (RW_ChallengeType)Enum.Parse(typeof(RW_ChallengeType), ChallengeType, true);
                }
                catch (Exception)
                {
                    m_challengeEnum = RW_ChallengeType.INVALID;
                }
            }
            return m_challengeEnum;
        }
    }

    /// <summary>
    /// Returns null when the "ChallengeLimit" key is missing.
    /// </summary>
    public static List<ChallengeLimitData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("ChallengeLimit", out jsonString))
        {
            return PlayFabSimpleJson.DeserializeObject<List<ChallengeLimitData>>(jsonString);
        }
        return null;
    }

    public Tuple<float, float> GetAirplaneChallengeLimit(string airplaneID)
    {
        float[] limits;
        if (Airplanes != null && airplaneID != null && Airplanes.TryGetValue(airplaneID, out limits) && limits != null && limits.Length >= 2)
        {
            return new Tuple<float, float>(limits[0], limits[1]);
        }
        return new Tuple<float, float>(Min, Max);
    }

    public override string ToString()
    {
        return "[ChallengeLimitData: ChallengeType={0}, Min={1}, Max={2}]".Format(ChallengeType, Min, Max);
    }
}
