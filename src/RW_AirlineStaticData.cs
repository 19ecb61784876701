using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Asset loaded from Resources (rworld/data/airlinestaticdata) by RW_Main: the airlines by IATA
/// code, plus the player's own airline once AddUserAirlineData has run.
/// </summary>
public class RW_AirlineStaticData : ScriptableObject
{
    public List<AirlineData> Airlines;

    private Dictionary<string, AirlineData> m_airlinesDictionary;

    /// <summary>
    /// Built on first use; the asset's colours are computed then, since deserialising does not.
    /// On duplicate codes the first airline wins.
    /// </summary>
    private Dictionary<string, AirlineData> AirlinesDictionary
    {
        get
        {
            if (m_airlinesDictionary == null)
            {
                m_airlinesDictionary = new Dictionary<string, AirlineData>();
                if (Airlines == null)
                {
                    Airlines = new List<AirlineData>();
                }
                for (int i = 0; i < Airlines.Count; i++)
                {
                    if (Airlines[i] != null && Airlines[i].IATA != null && !m_airlinesDictionary.ContainsKey(Airlines[i].IATA))
                    {
                        Airlines[i].InitColor();
                        m_airlinesDictionary.Add(Airlines[i].IATA, Airlines[i]);
                    }
                }
            }
            return m_airlinesDictionary;
        }
    }

    /// <summary>The airline of an IATA carrier code, or null when unknown.</summary>
    public AirlineData GetAirline(string iata)
    {
        AirlineData airline;
        if (iata != null && AirlinesDictionary.TryGetValue(iata, out airline))
        {
            return airline;
        }
        return null;
    }

    /// <summary>
    /// Adds the player's airline under its ID ("X" + name), or refreshes it when already there,
    /// so flights of the player's airline find its name and colours.
    /// </summary>
    public void AddUserAirlineData(UserAirlineData userAirlineData)
    {
        if (userAirlineData == null)
        {
            return;
        }
        AirlineData airline;
        if (AirlinesDictionary.TryGetValue(userAirlineData.ID, out airline))
        {
            airline.Copy(userAirlineData);
        }
        else
        {
            airline = new AirlineData(userAirlineData);
            Airlines.Add(airline);
            m_airlinesDictionary.Add(airline.IATA, airline);
        }
    }
}
