/*
 * Wraps an airport-for-aircraft record as a managed-airport map pin, taking the pin's id,
 * position, orientation and label from its airport and keeping the whole record for later lookup.
 */
using System;

public class MapAirportPin : MapPin
{
    private AirportForAircraftData m_airportForAircraftData;
    private const string ID_FORMAT = "{0}{1}";

    /// <summary>
    /// The id is the managed-airport prefix joined directly to the ident, and the label is the
    /// name, a space, then IATA code and ident joined by a slash.
    /// </summary>
    public MapAirportPin(AirportForAircraftData data, float zoomFrom, float zoomTo, string resourceName, bool showAlways) : 
        base(Type.MANAGED_AIRPORT, 
            StringExt.Format(ID_FORMAT, MapPin.MANAGED_AIRPORT_ID_PREFIX, data.airport.Ident), 
            data.airport.Latitude,
            data.airport.Longitude, 
            data.airport.Orientation, 
            zoomFrom, 
            zoomTo,
            StringExt.Format("{0} {1}/{2}", data.airport.Name, data.airport.IataCode, data.airport.Ident),
            String.Empty,
            resourceName,
            data.airport, 
            showAlways)
    {
        m_airportForAircraftData = data;
    }

    public AirportForAircraftData airportForAircraftData
    {
        get
        {
            return m_airportForAircraftData;
        }
    }
}
