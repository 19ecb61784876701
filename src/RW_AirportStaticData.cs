/*
 * Holds the airport list as a ScriptableObject asset and builds, on first access, two lookup
 * dictionaries over it, one keyed by IataCode and one by Ident.
 */
using System.Collections.Generic;
using UnityEngine;

public class RW_AirportStaticData : ScriptableObject
{
    public List<RW_Airport> Airports;
    private Dictionary<string, RW_Airport> m_airportsIataDictionary;
    /// <summary>
    /// Built once from Airports and then cached, so airports added afterwards are not indexed; when
    /// codes repeat, including airports left with an empty code, the first airport in list order
    /// keeps the key.
    /// </summary>
    public Dictionary<string, RW_Airport> AirportsIataDictionary
    {
        get
        {
            if (this.m_airportsIataDictionary == null)
            {
                this.m_airportsIataDictionary = new Dictionary<string, RW_Airport>();
                for (int i = 0; i < this.Airports.Count; i++)
                {
                    if (!this.m_airportsIataDictionary.ContainsKey(this.Airports[i].IataCode))
                    {
                        this.m_airportsIataDictionary.Add(this.Airports[i].IataCode, this.Airports[i]);
                    }
                }
            }
            return this.m_airportsIataDictionary;
        }
    }
    
    private Dictionary<string, RW_Airport> m_airportsIcaoDictionary;

    /// <summary>
    /// Same build-once, first-wins rule, keyed by Ident.
    /// </summary>
    public Dictionary<string, RW_Airport> AirportsIcaoDictionary
    {
        get
        {
            if (this.m_airportsIcaoDictionary == null)
            {
                this.m_airportsIcaoDictionary = new Dictionary<string, RW_Airport>();
                for (int i = 0; i < this.Airports.Count; i++)
                {
                    if (!this.m_airportsIcaoDictionary.ContainsKey(this.Airports[i].Ident))
                    {
                        this.m_airportsIcaoDictionary.Add(this.Airports[i].Ident, this.Airports[i]);
                    }
                }
            }
            return this.m_airportsIcaoDictionary;
        }
    }
}
