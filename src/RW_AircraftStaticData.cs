using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Asset loaded from Resources (rworld/data/aircraftstaticdata) by RW_Main: the catalogue of the
/// flyable and AI aircraft models.
/// </summary>
public class RW_AircraftStaticData : ScriptableObject
{
    public List<RW_Aircraft> AircraftList;

    /// <summary>
    /// Case-sensitive match on ID. An unknown id logs an error and returns null.
    /// </summary>
    public RW_Aircraft GetAircraftDataFromID(string ID)
    {
        RW_Aircraft aircraft = AircraftList.FirstOrDefault(a => a.ID == ID);
        if (aircraft == null)
        {
            Debug.LogError("Aircraft id not found " + ID);
        }
        return aircraft;
    }

    /// <summary>
    /// Finds the model of an IATA equipment code ("738", "32A"): an exact prefix match first, then
    /// one on the first two characters ("73" finds the 737). Null, with an error logged, when
    /// neither matches.
    /// </summary>
    public RW_Aircraft GetAircraftDataFromIataCode(string iataCode)
    {
        if (string.IsNullOrEmpty(iataCode))
        {
            return null;
        }
        RW_Aircraft aircraft = AircraftList.FirstOrDefault(a => a.EquipmentIataPrefix != null && a.EquipmentIataPrefix.Contains(iataCode));
        if (aircraft == null && iataCode.Length >= 2)
        {
            string shortCode = iataCode.Substring(0, 2);
            aircraft = AircraftList.FirstOrDefault(a => a.EquipmentIataPrefix != null && a.EquipmentIataPrefix.Contains(shortCode));
        }
        if (aircraft == null)
        {
            Debug.LogError("Aircraft iata code not found " + iataCode);
        }
        return aircraft;
    }
}
