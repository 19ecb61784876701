/*
 * Holds one tutorial mission's setup: activity type, local airport hour, a minutes offset,
 * departure and arrival airport codes, the level type, and optional runway indices and traffic
 * rates. Derived properties pick the activity airport from the activity type and convert the local
 * hour to UTC.
 */
using System;

public class TutorialConfig
{
    /// <summary>
    /// Runway indices and both per-10-minute rates default to 0.
    /// </summary>
    public TutorialConfig(RW_FlightActivityType type, float actvityAirportTimeHour,
        float _minutesOffset, string _departureAirportIcao, string _arrivalAirportIcao, Type _missionType)
    {
        actvityType = type;
        m_actvityAirportTimeHour = actvityAirportTimeHour;
        minutesOffset = _minutesOffset;
        departureAirportIcao = _departureAirportIcao;
        arrivalAirportIcao = _arrivalAirportIcao;
        missionType = _missionType;

        takeoffRunwayIndex = 0;
        landingRunwayIndex = 0;
        landingsPer10Mins = 0;
        takeoffPer10Mins = 0;
    }

    /// <summary>
    /// Same as the first constructor but also takes the two per-10-minute rates; runway indices
    /// stay 0.
    /// </summary>
    public TutorialConfig(RW_FlightActivityType type, float actvityAirportTimeHour,
		float _minutesOffset, string _departureAirportIcao, string _arrivalAirportIcao, Type _missionType,
        int _landingsPer10Mins, int _takeoffPer10Mins)
    {
        actvityType = type;
        m_actvityAirportTimeHour = actvityAirportTimeHour;
        minutesOffset = _minutesOffset;
        departureAirportIcao = _departureAirportIcao;
        arrivalAirportIcao = _arrivalAirportIcao;
        missionType = _missionType;

        takeoffRunwayIndex = 0;
        landingRunwayIndex = 0;
        landingsPer10Mins = _landingsPer10Mins;
        takeoffPer10Mins = _takeoffPer10Mins;
    }

    /// <summary>
    /// Chains to the first constructor, then overrides only the two runway indices.
    /// </summary>
    public TutorialConfig(RW_FlightActivityType type, float actvityAirportTimeHour,
        float minutesOffset, string _departureAirportIcao, int _departureRunwayIndex, string _arrivalAirportIcao,
        int _arrivalRunwayIndex, Type missionType) : this(type, actvityAirportTimeHour, minutesOffset, _departureAirportIcao, _arrivalAirportIcao, missionType)
    {
        takeoffRunwayIndex = _departureRunwayIndex;
        landingRunwayIndex = _arrivalRunwayIndex;
    }

    private float m_actvityAirportTimeHour;

    public RW_FlightActivityType actvityType { get; private set; }

    /// <summary>
    /// True for any activity type whose enum value is at or above LANDING.
    /// </summary>
    public bool isLanding
    {
        get
        {
            return actvityType >= RW_FlightActivityType.LANDING ? true : false;
        }
    }

    /// <summary>
    /// Builds a local time at midnight on a fixed calendar day plus the configured hour, then
    /// converts it to UTC with the activity airport's longitude. Example: 13.1 hours adds 47160
    /// seconds, which is 13:06. The airport code must resolve through RW_Main.GetAirport.
    /// </summary>
    public System.DateTime actvityUtcTime
    {
        get
        {
            RW_Airport airport = RW_Main.GetAirport(activityAirportIcao);

            System.DateTime time = new System.DateTime(2017, 06, 01, 0, 0, 0, 0);
            time = time.AddSeconds(this.m_actvityAirportTimeHour * 3600);

            System.DateTime timeUtc = time.TimeZoneToUtc(airport.Longitude);
            return timeUtc;
        }
    }

    public float minutesOffset { get; private set; }

    public string departureAirportIcao { get; private set; }

    public string arrivalAirportIcao { get; private set; }

    /// <summary>
    /// Arrival airport for landing activities, departure airport otherwise.
    /// </summary>
    public string activityAirportIcao
    {
        get
        {
            return isLanding ? arrivalAirportIcao : departureAirportIcao;
        }
    }

    public Type missionType { get; private set; }

    public int takeoffRunwayIndex { get; private set; }

    public int landingRunwayIndex { get; private set; }

    public int landingsPer10Mins { get; private set; }

    public int takeoffPer10Mins { get; private set; }
}
