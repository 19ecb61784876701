/*
 * Holds the game world's shared static state and builds it at startup: static data assets, managed
 * airports, HD zones, weather with map alerts, and the flight schedule. Init does all of it
 * synchronously from bundled resources. InitAsync reloads the static data, asks
 * FlightStatsFileManager to check its files, then parses them through LoadFlightsAsync and reports
 * the result via OnInitializatinEnd. Both flight paths feed text into two StringBuilders that
 * ParseFlights drains into LoadedFlights, keyed by flight hash, before Flights is rebuilt from it.
 * TimeUtc is the game clock that parsed arrivals are compared against and that fallback dates are
 * shifted onto.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using UnityEngine;
using Random = System.Random;

public partial class RW_Main
{
    /// <summary>
    /// Set only by OnInitializatinEnd after a parse that kept at least one flight, and never reset
    /// here. Once it is true, InitAsync reloads only when new flight stats are needed.
    /// </summary>
    private static bool initialized = false;
    public static bool IsInitialized
    {
        get { return initialized; }
    }
    /// <summary>
    /// Raised when loading ends with at least one flight, or straight away when InitAsync finds
    /// nothing to reload.
    /// </summary>
    public static event System.Action InitializationSuccess;
    /// <summary>
    /// Raised when loading ends with LoadedFlights empty; initialized keeps whatever value it had
    /// before.
    /// </summary>
    public static event System.Action InitializationFailed;

    /// <summary>
    /// Sentinel airport that Init and InitAsync append to the end of the static airport list.
    /// </summary>
    public static readonly RW_Airport EndOfGameAirport = new RW_Airport("*EOG", "EOG");
    public static RW_MapStaticData MapStaticData;
    public static RW_AirportStaticData AirportStaticData;
    public static RW_AircraftStaticData AircraftStaticData;
    public static RW_AirlineStaticData AirlineStaticData;

    public static List<RW_Airport> ManagedAirports = new List<RW_Airport>();
    public static List<RW_Weather> Weathers = new List<RW_Weather>();
    public static List<RW_ZoneHD> ZoneHDs = new List<RW_ZoneHD>();
    public static List<RW_MapAlert> MapAlerts = new List<RW_MapAlert>();

    public static RW_FlightActivity Activity = null;
    public static RW_Flight Flight = null;
    public static RW_Airport Airport = null;
    /// <summary>
    /// Flights keyed by RW_Flight.GetHashCode. ParseFlights clears and refills it, dropping any
    /// line whose hash is already present.
    /// </summary>
    public static Dictionary<int, RW_Flight> LoadedFlights = new Dictionary<int, RW_Flight>();

    /// <summary>
    /// Replaced by a new list built from LoadedFlights.Values after every parse, so a reference
    /// kept to the old list no longer follows later loads.
    /// </summary>
    public static List<RW_Flight> Flights = new List<RW_Flight>();
    public static List<RW_Flight> ActiveFlights = new List<RW_Flight>();
    public static List<RW_Flight> VisibleFlights = new List<RW_Flight>();
    public static List<RW_Contract> Contracts = new List<RW_Contract>();
    public static List<UserAirRouteData> SelectedAirRoutes = new List<UserAirRouteData>();

    private static AirplaneData m_flightListAirplane;
    public static AirplaneData FlightlistAirplane
    {
        set
        {
            m_flightListAirplane = value;
            // Persists the selection's Index to player settings; setting null stores 0.
            RPlayerSettings.SelectedAirplaneIndex = value != null ? value.Index : 0;
        }
        get { return m_flightListAirplane; }
    }

    public static bool FlightlistAllAirplanes = false;
    public static bool FlightlistOnlyShowGrinds = false;

    public static List<RW_FlightActivity> SelectedActivitiesList = new List<RW_FlightActivity>();
    public static List<RW_FlightActivity> ActivitiesList = new List<RW_FlightActivity>();

    /// <summary>
    /// Text of non-fallback flight files, filled by LoadFlightsAsync and emptied by ParseFlights.
    /// Entries parsed from it win over fallback entries with the same hash because it is parsed
    /// first.
    /// </summary>
    private static StringBuilder FlightStatsText = new StringBuilder();
    /// <summary>
    /// Fallback flight text, from the bundled flights resource or from fallback files. Its dates
    /// are shifted onto the game day when parsed.
    /// </summary>
    private static StringBuilder FlightStatsFallbackText = new StringBuilder();

    /// <summary>
    /// Game clock in UTC. ParseFlights keeps only flights arriving after it, and fallback dates are
    /// moved onto its day.
    /// </summary>
    public static DateTime TimeUtc;

    public static void UpdateTimeUtc(System.DateTime dateTime)
    {
        TimeUtc = dateTime;
    }
    /// <summary>
    /// Advances the clock by deltaTime seconds, e.g. 0.5 moves it on by half a second.
    /// </summary>
    public static void UpdateTimeUtc(float deltaTime)
    {
        TimeUtc = TimeUtc.AddSeconds(deltaTime);
    }

    /// <summary>
    /// Synchronous startup that does nothing once initialized is true. The order matters:
    /// AirportStaticData must exist before LoadManagedAirports looks airports up, and
    /// ManagedAirports must be filled before LoadWeathers builds map alerts from it.
    /// </summary>
    public static void Init()
    {
        if (!initialized)
        {
            // The clock is set before parsing because ParseFlights filters and shifts flights
            // against TimeUtc.
            UpdateTimeUtc(DateTime.UtcNow);
            // LOAD MAP STATIC DATA
            #region LOAD MAP STATIC DATA
            MapStaticData = Resources.Load("rworld/data/mapstaticdata") as RW_MapStaticData;
            AirportStaticData = Resources.Load("rworld/data/airportstaticdata") as RW_AirportStaticData;
            // Appends the sentinel only when it is not already last, so a second run does not add
            // it again while it stays last. An empty airport list is left empty.
            if (AirportStaticData.Airports.Count > 0 && AirportStaticData.Airports.Last().Ident != EndOfGameAirport.Ident)
            {
                AirportStaticData.Airports.Add(EndOfGameAirport);
            }
            AircraftStaticData = Resources.Load("rworld/data/aircraftstaticdata") as RW_AircraftStaticData;
            AirlineStaticData = Resources.Load("rworld/data/airlinestaticdata") as RW_AirlineStaticData;
            ManagedAirports = LoadManagedAirports();
            LoadZoneHDs();
            LoadWeathers();
            #endregion
            // LOAD FLIGHTS
            #region LOAD FLIGHTS
            LoadFlights();
            // Flights come only from the bundled resource here, so success depends on that text
            // producing at least one flight that arrives after TimeUtc.
            OnInitializatinEnd();
            #endregion
        }
    }

    /// <summary>
    /// Runs the full load when nothing is loaded yet or when FlightStatsFileManager reports that
    /// new stats are needed. Otherwise it only raises InitializationSuccess with the data already
    /// in memory. Flight parsing is deferred to the callback handed to CheckFlightStatsFiles.
    /// </summary>
    public static void InitAsync()
    {
        UpdateTimeUtc(DateTime.UtcNow);
        //it forces the loading flights if they are expired as well
        if ((!initialized || FlightStatsFileManager.Instance.NeedDownloadNewFlightStats()))
        {
            // LOAD MAP STATIC DATA
            #region LOAD MAP STATIC DATA
            MapStaticData = Resources.Load("rworld/data/mapstaticdata") as RW_MapStaticData;
            AirportStaticData = Resources.Load("rworld/data/airportstaticdata") as RW_AirportStaticData;
            if (AirportStaticData.Airports.Count > 0 && AirportStaticData.Airports.Last().Ident != EndOfGameAirport.Ident)
            {
                AirportStaticData.Airports.Add(EndOfGameAirport);
            }
            AircraftStaticData = Resources.Load("rworld/data/aircraftstaticdata") as RW_AircraftStaticData;
            AirlineStaticData = Resources.Load("rworld/data/airlinestaticdata") as RW_AirlineStaticData;
            ManagedAirports = LoadManagedAirports();
            LoadZoneHDs();
            LoadWeathers();
            #endregion
            // LOAD FLIGHT ASYNCHRONOUSLY
            #region LOAD FLIGHT ASYNCHRONOUSLY

            FlightStatsFileManager.Instance.CheckFlightStatsFiles(StartLoadFlightsThread);
            #endregion
        }
        else
        {
            InitializationSuccess.InvokeSafe();
        }
    }

    #region Flights

    /// <summary>
    /// Hands LoadFlightsAsync to a ThreadRunner with OnInitializatinEnd as its completion step, so
    /// the success or failure event follows the parse.
    /// </summary>
    private static void StartLoadFlightsThread()
    {
        ThreadRunner tr = new ThreadRunner(LoadFlightsAsync, OnInitializatinEnd);
        tr.Start();
    }

    /// <summary>
    /// Reads every file FlightStatsFileManager lists and routes each into one of the two builders
    /// by its isFallback flag, then parses both. Reading all files before ParseFlights lets the
    /// non-fallback text be parsed first and take precedence on duplicate hashes.
    /// </summary>
    private static void LoadFlightsAsync()
    {
        var filesToParse = FlightStatsFileManager.Instance.GetFilesToParse();
        RConsole.Log("LoadFlightsAsync files to Parse: " + filesToParse.Count, DebugTags.DEBUG_INIT);
        for (int i = 0; i < filesToParse.Count; i++)
        {
            if(filesToParse[i].isFallback)
            {
                FlightStatsFallbackText.Append(File.ReadAllText(filesToParse[i].filename));
            }
            else
            {
                RConsole.Log("ReadAllText: " + filesToParse[i].filename, DebugTags.DEBUG_INIT);
                FlightStatsText.Append(File.ReadAllText(filesToParse[i].filename));
            }
        }
        RConsole.Log("START PARSE FLIGHTS: ", DebugTags.DEBUG_INIT);
        ParseFlights();
        Flights = LoadedFlights.Values.ToList();
    }

    /// <summary>
    /// Success needs at least one flight in LoadedFlights. An empty result raises
    /// InitializationFailed and leaves initialized untouched, so on a first run the next InitAsync
    /// attempts the full load again.
    /// </summary>
    private static void OnInitializatinEnd()
    {
        if(LoadedFlights != null && LoadedFlights.Count>0)
        {
            initialized = true;
            InitializationSuccess.InvokeSafe();
        }
        else
        {
            InitializationFailed.InvokeSafe();
        }
    }

    /// <summary>
    /// Parses only the bundled flights resource. It is fed through the fallback builder so its
    /// dates are moved onto the current game day.
    /// </summary>
    private static void LoadFlights()
    {
        FlightStatsFallbackText.Append((Resources.Load("rworld/data/flights") as TextAsset).text);
        ParseFlights();
        Flights = LoadedFlights.Values.ToList();
    }

    /// <summary>
    /// Rebuilds LoadedFlights from both builders: non-fallback text first, then fallback text with
    /// its dates shifted. A flight is kept only if no earlier flight has the same GetHashCode and
    /// it arrives strictly after TimeUtc; lines that fail to parse come back null and are dropped.
    /// Each builder is emptied once consumed, so a later call does not parse the same text again.
    /// </summary>
    private static void ParseFlights()
    {
        DateTime start = DateTime.Now;
        RConsole.Log("*** INIT PARSING FLIGHTS", DebugTags.DEBUG_GENERIC);
        // Clearing first means a call with both builders empty leaves no flights, which
        // OnInitializatinEnd reports as failure.
        LoadedFlights.Clear();

        // flights from sourcelist .txt
        if(FlightStatsText.Length > 0)
        {
            // Text ending in a newline yields a trailing empty string here; ParseFlight returns
            // null for it, so it is skipped.
            string[] rawFlight = FlightStatsText.ToString().Split('\n');
            foreach (string rawFlightString in rawFlight)
            {
                RW_Flight sf = ParseFlight(rawFlightString);
                if (sf != null)
                {
                    if (!LoadedFlights.ContainsKey(sf.GetHashCode()) && sf.arrivalTerminalDate > TimeUtc)
                    {
                        LoadedFlights.Add(sf.GetHashCode(), sf);
                    }
                }
            }

            // Setting Length to 0 empties the builder while keeping its capacity.
            FlightStatsText.Length = 0;
        }

        // flights from flights.txt
        if(FlightStatsFallbackText.Length>0)
        {
            string[] rawFlightFallback = FlightStatsFallbackText.ToString().Split('\n');
            foreach (string rawFlightFallbackString in rawFlightFallback)
            {
                RW_Flight sf = ParseFlight(rawFlightFallbackString, true);
                if (sf != null)
                {
                    if (!LoadedFlights.ContainsKey(sf.GetHashCode()) && sf.arrivalTerminalDate > TimeUtc)
                    {
                        LoadedFlights.Add(sf.GetHashCode(), sf);
                    }
                }
            }
            FlightStatsFallbackText.Length = 0;
        }

        RConsole.Log("*** PARSED " + LoadedFlights.Count + " FLIGHTS", DebugTags.DEBUG_GENERIC);
        RConsole.Log("*** ELAPSED " + (DateTime.Now - start).TotalSeconds, DebugTags.DEBUG_GENERIC);
    }

    /// <summary>
    /// Non-fallback form: dates are used exactly as read, with no shift.
    /// </summary>
    private static RW_Flight ParseFlight(string rawFlight)
    {
        return ParseFlight(rawFlight, false);
    }

    /// <summary>
    /// Reads one semicolon-separated record of at least 17 fields: id, carrier, flight number,
    /// departure and arrival airport codes, departure and arrival terminal times, the two
    /// terminals, equipment code, tail number, landing and takeoff runway indexes, two second
    /// offsets and two hour offsets. Fields past the seventeenth are ignored. A missing field or an
    /// unparsable number throws, which is logged and becomes null.
    /// </summary>
    private static RW_Flight ParseFlight(string rawFlight, bool fixOffset)
    {
        string[] flightInfo = rawFlight.Split(';');
        try
        {
            RW_Flight sf = new RW_Flight();
            sf.flightID = flightInfo[0];
            sf.carrierFsCode = flightInfo[1];
            sf.flightNumber = flightInfo[2];
            sf.departureAirportFsCode = flightInfo[3];
            sf.arrivalAirportFsCode = flightInfo[4];
            DateTime departureTerminalDate = parseDateTime(flightInfo[5]);
            DateTime arrivalTerminalDate = parseDateTime(flightInfo[6]);

            double offset = 0;
            // fixOffset moves both terminal dates by whole days so the arrival falls on the game
            // clock's UTC day, keeping its time of day. Example: if the arrival's day is 3 days
            // before the game day, the offset is 3 × 86,400 = 259,200 seconds, and an 08:30
            // arrival becomes 08:30 on the game day. Departure moves by the same amount, so the
            // flight time is unchanged.
            if (fixOffset)
            {
                DateTime gameDate = RW_Main.TimeUtc;
                var gameDateZero = new DateTime(gameDate.Year, gameDate.Month, gameDate.Day, 0, 0, 0, DateTimeKind.Utc);
                var arrivalTerminalDateZero = new DateTime(arrivalTerminalDate.Year, arrivalTerminalDate.Month, arrivalTerminalDate.Day, 0, 0, 0, DateTimeKind.Utc);

                offset = (gameDateZero - arrivalTerminalDateZero).TotalSeconds;
            }

            sf.departureTerminalDate = departureTerminalDate.AddSeconds(offset);
            sf.arrivalTerminalDate = arrivalTerminalDate.AddSeconds(offset);

            sf.departureTerminal = flightInfo[7];
            sf.arrivalTerminal = flightInfo[8];
            sf.scheduledEquipmentIataCode = flightInfo[9];
            sf.tailNumber = flightInfo[10];
            sf.landingRunwayIndex = int.Parse(flightInfo[11]);
            sf.takeoffRunwayIndex = int.Parse(flightInfo[12]);
            // Fields 13 and 14 are seconds added to the shifted terminal times, and flightTime is
            // measured between these results. Example: a 10:00 departure terminal time plus 600
            // gives 10:10, a 12:00 arrival terminal time plus 300 gives 12:05, so flightTime is
            // 6,900 seconds.
            sf.departureDate = sf.departureTerminalDate.AddSeconds(int.Parse(flightInfo[13]));
            sf.arrivalDate = sf.arrivalTerminalDate.AddSeconds(int.Parse(flightInfo[14]));
            sf.flightTime = (float)(sf.arrivalDate - sf.departureDate).TotalSeconds;
            // Local times are the UTC terminal times plus the whole-hour offsets in fields 15 and
            // 16; e.g. 10:00 UTC with 5 gives 15:00 local.
            sf.departureTerminalDateLocal = sf.departureTerminalDate.AddHours(int.Parse(flightInfo[15]));
            sf.arrivalTerminalDateLocal = sf.arrivalTerminalDate.AddHours(int.Parse(flightInfo[16]));
            // A record whose arrival comes before its departure is logged with the raw line and
            // returned as null.
            if (sf.flightTime < 0)
            {
                Debug.LogErrorFormat("DATE ERRATE DA FLIGHTSTATS : {0} - departureTerminalDate {1} arrivalTerminalDate {2}", rawFlight, sf.departureTerminalDate, sf.arrivalTerminalDate);
                sf = null;
            }
            return sf;
        }
        catch (Exception e)
        {
            Debug.LogError("ERROR PARSING FLIGHTS " + e);
            return null;
        }
    }

    /// <summary>
    /// Reads a fixed-width yyyyMMddHHmm value as UTC with seconds set to zero, ignoring any
    /// characters after the twelfth. A shorter string, non-digits or an out-of-range component
    /// throw, and ParseFlight catches the exception.
    /// </summary>
    static private DateTime parseDateTime(string value)
    {
        DateTime datetime = new DateTime(int.Parse(value.Substring(0, 4)), int.Parse(value.Substring(4, 2)), int.Parse(value.Substring(6, 2)), int.Parse(value.Substring(8, 2)), int.Parse(value.Substring(10, 2)), 0, DateTimeKind.Utc);
        return datetime;
    }

    #endregion

    #region Airports

    /// <summary>
    /// Builds a new list of 35 managed airports in this fixed order, looked up by IATA code. An
    /// element is null when the static data is missing or its code is not found.
    /// </summary>
    public static List<RW_Airport> LoadManagedAirports()
    {
        return new List<RW_Airport>() {
        LoadAirportDetail("ATL"),
        LoadAirportDetail("PEK"),
        LoadAirportDetail("DXB"),
        LoadAirportDetail("LAX"),
        LoadAirportDetail("ORD"),
        LoadAirportDetail("HND"),
        LoadAirportDetail("LHR"),
        LoadAirportDetail("HKG"),
        LoadAirportDetail("PVG"),
        LoadAirportDetail("CDG"),
        LoadAirportDetail("DFW"),
        LoadAirportDetail("AMS"),
        LoadAirportDetail("FRA"),
        LoadAirportDetail("IST"),
        LoadAirportDetail("CAN"),
        LoadAirportDetail("JFK"),
        LoadAirportDetail("SIN"),
        LoadAirportDetail("DEN"),
        LoadAirportDetail("ICN"),
        LoadAirportDetail("BKK"),
        LoadAirportDetail("JNB"),
        LoadAirportDetail("MEL"),
        LoadAirportDetail("SYD"),
        LoadAirportDetail("BNE"),
        LoadAirportDetail("AKL"),
        LoadAirportDetail("CGH"),
        LoadAirportDetail("GIG"),
        LoadAirportDetail("BSB"),
        LoadAirportDetail("BOG"),
        LoadAirportDetail("DME"),
        LoadAirportDetail("MAD"),
        LoadAirportDetail("FCO"),
        LoadAirportDetail("JED"),
        LoadAirportDetail("BOM"),
        LoadAirportDetail("DEL"),
    };
    }

    /// <summary>
    /// Returns the object found in the IATA dictionary after calling LoadDetail on it. Returns null
    /// if AirportStaticData is not loaded yet (without logging) or if the code is absent (with a
    /// logged error).
    /// </summary>
    private static RW_Airport LoadAirportDetail(string iataCode)
    {
        if (AirportStaticData == null)
        {
            return null;
        }
        RW_Airport airport;
        AirportStaticData.AirportsIataDictionary.TryGetValue(iataCode, out airport);
        if (airport == null)
        {
            Debug.LogError("Airport {0} not found.".Format(iataCode));
            return null;
        }
        airport.LoadDetail();
        return airport;
    }

    #endregion

    #region ZoneHD
    /// <summary>
    /// Replaces ZoneHDs with a fresh list of 36 entries, each an ICAO ident with latitude and
    /// longitude followed by fixed values. The first entry uses different numbers from the rest.
    /// </summary>
    private static void LoadZoneHDs()
    {
        ZoneHDs = new List<RW_ZoneHD>();
        ZoneHDs.Add(new RW_ZoneHD("LIRF", 41.79764f, 12.252034f, 1, 46000, 48000, false)); //Rome
        ZoneHDs.Add(new RW_ZoneHD("OMDB", 25.251396f, 55.36964f, 1, 40000, 45000, false)); //Dubai
        ZoneHDs.Add(new RW_ZoneHD("YBBN", -27.381296f, 153.12096f, 1, 40000, 45000, false)); //Brisbane
        ZoneHDs.Add(new RW_ZoneHD("VABB", 19.089638f, 72.866104f, 1, 40000, 45000, false)); //Mumbai
        ZoneHDs.Add(new RW_ZoneHD("LTBA", 40.980354f, 28.812654f, 1, 40000, 45000, false)); //Istanbul
        ZoneHDs.Add(new RW_ZoneHD("SBGL", -22.814175f, -43.2407f, 1, 40000, 45000, false)); //Rio De Janeiro
        ZoneHDs.Add(new RW_ZoneHD("SKBO", 4.700563f, -74.14668f, 1, 40000, 45000, false)); //Bogotà
        ZoneHDs.Add(new RW_ZoneHD("YMML", -37.671127f, 144.8385f, 1, 40000, 45000, false)); //Melbourne
        ZoneHDs.Add(new RW_ZoneHD("ZGGG", 23.395636f, 113.299614f, 1, 40000, 45000, false)); //Guangzhou
        ZoneHDs.Add(new RW_ZoneHD("ZBAA", 40.076687f, 116.596855f, 1, 40000, 45000, false)); //Beijing
        ZoneHDs.Add(new RW_ZoneHD("WSSS", 1.357853f, 103.98948f, 1, 40000, 45000, false)); //Singapore
        ZoneHDs.Add(new RW_ZoneHD("EGLL", 51.471344f, -0.452052f, 1, 40000, 45000, false)); //London
        ZoneHDs.Add(new RW_ZoneHD("VHHH", 22.30812f, 113.917656f, 1, 40000, 45000, false)); //Hong Kong
        ZoneHDs.Add(new RW_ZoneHD("YSSY", -33.950794f, 151.17633f, 1, 40000, 45000, false)); //Sydney
        ZoneHDs.Add(new RW_ZoneHD("KDFW", 32.89313f, -97.04061f, 1, 40000, 45000, false)); //Dallas
        ZoneHDs.Add(new RW_ZoneHD("KLAX", 33.942696f, -118.40813f, 1, 40000, 45000, false)); //Los Angeles
        ZoneHDs.Add(new RW_ZoneHD("LEMD", 40.49436f, -3.571191f, 1, 40000, 45000, false)); //Madrid
        ZoneHDs.Add(new RW_ZoneHD("KATL", 33.63697f, -84.425964f, 1, 40000, 45000, false)); //Atlanta
        ZoneHDs.Add(new RW_ZoneHD("EDDF", 50.031033f, 8.561503f, 1, 40000, 45000, false)); //Frankfurt
        ZoneHDs.Add(new RW_ZoneHD("VTBS", 13.690276f, 100.75245f, 1, 40000, 45000, false)); //Bangkok
        ZoneHDs.Add(new RW_ZoneHD("SBBR", -15.871027f, -47.921673f, 1, 40000, 45000, false)); //Brasilia
        ZoneHDs.Add(new RW_ZoneHD("LFPG", 49.004223f, 2.54379f, 1, 40000, 45000, false)); //Paris
        ZoneHDs.Add(new RW_ZoneHD("UUDD", 55.410305f, 37.89992f, 1, 40000, 45000, false)); //Moscow
        ZoneHDs.Add(new RW_ZoneHD("NZAA", -37.000526f, 174.78696f, 1, 40000, 45000, false)); //Auckland
        ZoneHDs.Add(new RW_ZoneHD("EHAM", 52.309135f, 4.763587f, 1, 40000, 45000, false)); //Amsterdam
        ZoneHDs.Add(new RW_ZoneHD("SBSP", -23.628426f, -46.655457f, 1, 40000, 45000, false)); //Sao Paulo
        ZoneHDs.Add(new RW_ZoneHD("RKSI", 37.46253f, 126.436905f, 1, 40000, 45000, false)); //Seoul
        ZoneHDs.Add(new RW_ZoneHD("VIDP", 28.553288f, 77.09464f, 1, 40000, 45000, false)); //New Dehli
        ZoneHDs.Add(new RW_ZoneHD("KDEN", 39.85538f, -104.676216f, 1, 40000, 45000, false)); //Denver
        ZoneHDs.Add(new RW_ZoneHD("RJTT", 35.545567f, 139.79033f, 1, 40000, 45000, false)); //Tokyo
        ZoneHDs.Add(new RW_ZoneHD("ZSPD", 31.143854f, 121.80332f, 1, 40000, 45000, false)); //Shangai
        ZoneHDs.Add(new RW_ZoneHD("KJFK", 40.64384f, -73.78923f, 1, 40000, 45000, false)); //New York JFK
        ZoneHDs.Add(new RW_ZoneHD("OEJN", 21.683275f, 39.150227f, 1, 40000, 45000, false)); //Jeddah
        ZoneHDs.Add(new RW_ZoneHD("FAOR", -26.137192f, 28.245144f, 1, 40000, 45000, false)); //Johannesburg
        ZoneHDs.Add(new RW_ZoneHD("KORD", 41.980034f, -87.91013f, 1, 40000, 45000, false)); //Chicago
        ZoneHDs.Add(new RW_ZoneHD("LIPX", 45.3957f, 10.8885f, 1, 40000, 45000, false)); //Verona
	}
    #endregion

    #region Utilities

    /// <summary>
    /// Looks airports up by ICAO ident, unlike LoadAirportDetail, which uses IATA codes. Logs an
    /// error and returns null when the ident is absent.
    /// </summary>
    public static RW_Airport GetAirport(string airportIdent)
    {
        if (AirportStaticData.AirportsIcaoDictionary.ContainsKey(airportIdent))
            return AirportStaticData.AirportsIcaoDictionary[airportIdent];
        else
        {
            Debug.LogError("Airport " + airportIdent + " no found!");
            return null;
        }
    }

    public static List<RW_Airport> GetReachableAirports(string aircraftID, string mainAirportID)
    {
        RW_Airport mainAirport = GetAirport(mainAirportID);
        RW_Aircraft aircraft = AircraftStaticData.GetAircraftDataFromID(aircraftID);

        return GetReachableAirports(aircraft, mainAirport);
    }

    /// <summary>
    /// Keeps implemented or managed airports whose distance from mainAirport lies strictly between
    /// the aircraft's minimum and maximum range, with the maximum capped at 5000 km and the minimum
    /// floored at 0. Example: rangeMaxKm 8000 and rangeMinKm 300 give bounds of 5,000,000 m and
    /// 300,000 m, so an airport 4,200 km away is kept and one exactly 5,000 km away is not.
    /// </summary>
    public static List<RW_Airport> GetReachableAirports(RW_Aircraft aircraft, RW_Airport mainAirport)
    {
        List<RW_Airport> result = new List<RW_Airport>();

        float maxDist = Mathf.Min(aircraft.rangeMaxKm, 5000) * 1000;
        float minDist = Mathf.Max(aircraft.rangeMinKm, 0) * 1000;

        foreach (RW_Airport airport in AirportStaticData.Airports)
        {
            // mainAirport is skipped by reference so it is never its own destination.
            if (airport == mainAirport)
                continue;

            if (airport.IsImplemented || airport.IsManaged)
            {
                float dist = (RW_Coordinate)mainAirport - (RW_Coordinate)airport; // the distance in meters;
                if (dist < maxDist)
                {
                    if (dist > minDist)
                    {
                        result.Add(airport);
                    }
                }
            }
        }

        return result;
    }

    public static RW_Airport GetNearestReachableAirport(string aircraftID, string mainAirportIdent)
    {
        RW_Airport mainAirport = GetAirport(mainAirportIdent);
        RW_Aircraft aircraft = AircraftStaticData.GetAircraftDataFromID (aircraftID);

        return GetNearestReachableAirport(aircraft, mainAirport);
    }

    /// <summary>
    /// Linear scan for the implemented airport, other than mainAirport, with the smallest Distance.
    /// Ties keep the earlier airport in list order, and null is returned when no other implemented
    /// airport exists. It applies no range bounds and ignores airports that are managed but not
    /// implemented.
    /// </summary>
    public static RW_Airport GetNearestReachableAirport(RW_Aircraft aircraft, RW_Airport mainAirport)
    {
        float distance = float.MaxValue;
        List<RW_Airport> airports = AirportStaticData.Airports;
        RW_Airport resultAirport = null;
        for (int i = 0; i < airports.Count; i++)
        {
            if ((airports[i].IsImplemented) && airports[i] != mainAirport)
            {
                float distanceAux = airports[i].Distance(mainAirport);
                if (distanceAux < distance)
                {
                    distance = distanceAux;
                    resultAirport = airports[i];
                }
            }
        }
        return resultAirport;
    }

    /// <summary>
    /// Overloads without a Random pass null on to GetRandom.
    /// </summary>
    public static RW_Airport GetRandomReachableAirport(string aircraftID, string mainAirportIdent)
    {
        return GetRandomReachableAirport(aircraftID, mainAirportIdent, null);
    }

    public static RW_Airport GetRandomReachableAirport(string aircraftID, string mainAirportIdent, Random randomizer)
    {
        RW_Airport mainAirport = GetAirport(mainAirportIdent);
        RW_Aircraft aircraft = AircraftStaticData.GetAircraftDataFromID(aircraftID);

        return GetRandomReachableAirport(aircraft, mainAirport, randomizer);
    }

    public static RW_Airport GetRandomReachableAirport(RW_Aircraft aircraft, RW_Airport mainAirport)
    {
        return GetRandomReachableAirport(aircraft, mainAirport, null);
    }

    /// <summary>
    /// A random airport among those the aircraft can reach from mainAirport; the nearest one when none is in range.
    /// </summary>
    public static RW_Airport GetRandomReachableAirport(RW_Aircraft aircraft, RW_Airport mainAirport, Random randomizer)
    {
        List<RW_Airport> airports = GetReachableAirports(aircraft, mainAirport);
        return airports.Count > 0 ? airports.GetRandom(randomizer) : GetNearestReachableAirport(aircraft, mainAirport);
    }
    #endregion

    #region Waypoints
    /// <summary>
    /// Loads one waypoint tile resource named from the indexes padded to two digits, e.g. qx 3 and
    /// qy 12 give rworld/waypoints/waypoint_03_12. A missing resource yields an empty list.
    /// </summary>
    public static List<RW_Waypoint> LoadWaypoints(int qx, int qy)
    {
        List<RW_Waypoint> list = new List<RW_Waypoint>();
        TextAsset data = Resources.Load(StringExt.Format("rworld/waypoints/waypoint_{0:00}_{1:00}", qx, qy)) as TextAsset;
        if (data == null)
        {
            return list;
        }

        // Empty lines, such as the one after a final newline, are skipped. The rest are trimmed of
        // surrounding whitespace, including a trailing '\r', before RW_Waypoint.Parse.
        String[] lines = data.text.Split('\n');
        foreach (string line in lines)
        {
            if (!string.IsNullOrEmpty(line))
            {
                list.Add(RW_Waypoint.Parse(line.Trim()));
            }
        }
        return list.ToList();
    }
    #endregion

    #region Weather Management

    /// <summary>
    /// Returns the loaded METAR weather nearest to the point, counting only those with Distance
    /// below 1,000,000. When none qualifies, including when Weathers is empty, a random weather is
    /// returned instead.
    /// </summary>
    public static RW_Weather GetNearestWeather(float Latitude, float Longitude)
    {
        RW_Weather result = null;
        float minDist = 1000000;
        // RW_Coordinate takes longitude first, so the arguments are swapped relative to this
        // method's parameter order.
        RW_Coordinate worldPoint = new RW_Coordinate(Longitude, Latitude);
        foreach (RW_Weather w in Weathers)
        {
            float dist = w.Distance(worldPoint);
            if (dist < minDist)
            {
                minDist = dist;
                result = w;
            }
        }
        if (result == null) return RW_Weather.GetRandom();
        return result;
    }

    /// <summary>
    /// Builds weather for every airport, then rebuilds MapAlerts for the managed airports, so
    /// ManagedAirports must be loaded first. On the first run the bundled METAR text is copied into
    /// PlayerPrefs; later runs read it from PlayerPrefs while the key exists, so a changed resource
    /// is not picked up. Any exception outside the per-line handler is logged and ends the pass,
    /// leaving later steps undone.
    /// </summary>
    public static void LoadWeathers()
    {
        RConsole.Log("Parsing Meteo", DebugTags.DEBUG_GENERIC);

        try
        {
            if (!PlayerPrefs.HasKey("airportmetars"))
            {
                // Load metars
                TextAsset metars = Resources.Load("rworld/data/airportmetars", typeof(TextAsset)) as TextAsset;
                if (metars != null)
                {
                    PlayerPrefs.SetString("airportmetars", metars.text);
                }
            }
            Weathers.Clear();

            string data = PlayerPrefs.GetString("airportmetars", string.Empty);
            String[] lines = data.Split('\n');
            foreach (String line in lines)
            {
                // The first space-separated token is matched against airport Ident. Lines with no
                // matching airport, empty ones included, are ignored.
                string ident = line.Split(' ')[0];

                try
                {
                    RW_Airport airport = AirportStaticData.Airports.FirstOrDefault(a => a.Ident == ident);
                    if (airport != null)
                    {
                        airport.CurrentWeather = new RW_Weather(ident, airport.Latitude, airport.Longitude, line.Trim());
                        // The cloud base is clamped to 100–2000 and then raised by the airport's
                        // elevation; e.g. a parsed 3500 at an airport of elevation 150 ends as
                        // 2150.
                        airport.CurrentWeather.CloudsBase = Mathf.Clamp(airport.CurrentWeather.CloudsBase, 100, 2000);
                        airport.CurrentWeather.CloudsBase += airport.Elevation;
                        // Only METAR-derived weather enters Weathers, so GetNearestWeather does
                        // not search the random weathers assigned below.
                        Weathers.Add(airport.CurrentWeather);
                    }
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    Debug.Log(line);
                }
            }
            foreach (RW_Airport airport in RW_Main.AirportStaticData.Airports)
            {
                // Only airports still without weather get a random one. Weather set on an earlier
                // run is not cleared first, so it stays when the new text has no line for that
                // airport.
                if (airport.CurrentWeather == null)
                {
                    airport.CurrentWeather = RW_Weather.GetRandom();
                    airport.CurrentWeather.CloudsBase = Mathf.Clamp(airport.CurrentWeather.CloudsBase, 100, 2000);
                    airport.CurrentWeather.CloudsBase += airport.Elevation;
                }
            }

            // Each managed airport gets at most one weather-type alert, checked in the order Rain,
            // Snow, Storm, Fog, plus a separate Wind alert when Wind exceeds 10. One airport can
            // therefore have two alerts.
            MapAlerts.Clear();
            foreach (RW_Airport airport in ManagedAirports)
            {
                if (airport.CurrentWeather.WeatherType == RW_WeatherType.Rain)
                    MapAlerts.Add(new RW_MapAlert(airport, RW_MapAlertType.Rain));
                else if (airport.CurrentWeather.WeatherType == RW_WeatherType.Snow)
                    MapAlerts.Add(new RW_MapAlert(airport, RW_MapAlertType.Snow));
                else if (airport.CurrentWeather.WeatherType == RW_WeatherType.Storm)
                    MapAlerts.Add(new RW_MapAlert(airport, RW_MapAlertType.Storm));
                else if (airport.CurrentWeather.WeatherType == RW_WeatherType.Fog)
                    MapAlerts.Add(new RW_MapAlert(airport, RW_MapAlertType.Fog));
                if (airport.CurrentWeather.Wind > 10)
                    MapAlerts.Add(new RW_MapAlert(airport, RW_MapAlertType.Wind));
            }
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
    #endregion

    /// <summary>
    /// Maps the codes "0" to "9" to area names; any other value, null included, returns the initial
    /// empty string.
    /// </summary>
    public static string GetWorldArea(string WorldAreaCode)
    {
        string WorldArea = string.Empty;

        switch (WorldAreaCode)
        {
            case "0":
                WorldArea = "Artic";
                break;
            case "1":
                WorldArea = "Pacific Ocean";
                break;
            case "2":
                WorldArea = "Antartica";
                break;
            case "3":
                WorldArea = "Atlantic Oceano ";
                break;
            case "4":
                WorldArea = "Indian Ocean";
                break;
            case "5":
                WorldArea = "America";
                break;
            case "6":
                WorldArea = "Europe";
                break;
            case "7":
                WorldArea = "Asia";
                break;
            case "8":
                WorldArea = "Australia";
                break;
            case "9":
                WorldArea = "Africa";
                break;
        }
        return WorldArea;
    }

    /// <summary>
    /// Instantiates the active level's additional objects for this airport under the matching ILS.
    /// Non-permanent objects are created on every call. Permanent ones are created only while
    /// RW_WorldManager.instance.Airs.Find returns nothing for their id, and are then kept under a
    /// reference point.
    /// </summary>
    public static void LoadAdditionalObjecs(string AirportIdent, Transform airportTR)
    {
        List<RW_AdditionalLevelObject> AddObjList = new List<RW_AdditionalLevelObject>(from a in Level.ActiveLevel.worldAdditionalObjects where a.ident.Equals(AirportIdent) && (!a.isPermanentElement || (a.isPermanentElement == true && RW_WorldManager.instance.Airs.Find(a.id) == null)) select a);
        if (AddObjList.Count > 0)
        {
            RW_ILS[] ILSArray = airportTR.GetComponentsInChildren<RW_ILS>();
            foreach (RW_AdditionalLevelObject additionalObject in AddObjList)
            {
                // An ILS matches when its runwayIndex equals the object's runway and its
                // runwayOrder parity agrees with reverse: odd orders pair with reverse true, even
                // orders with false. For example, runwayOrder 3 matches only reverse objects.
                RW_ILS Ils = (from a in ILSArray where a.runwayIndex == additionalObject.runway && 
                              (((a.runwayOrder % 2) != 0) == additionalObject.reverse) select a).FirstOrDefault();

                Debug.Log(additionalObject.resourcePath);
                GameObject GO = UnityEngine.Object.Instantiate(Resources.Load(additionalObject.resourcePath), Ils.transform) as GameObject;
                // Position and rotation are set relative to the ILS before any reparenting.
                GO.transform.localPosition = additionalObject.localPosition;
                GO.transform.localEulerAngles = additionalObject.localEuler;
                if (additionalObject.noAntiZFighting)
                {
                    // Assigning Transform.parent keeps the world pose, so the object stays where
                    // the ILS placement put it while moving two levels up the hierarchy.
                    GO.transform.parent = Ils.transform.parent.parent;
                }

                // Objects without an id keep Unity's default clone name.
                if(additionalObject.id != null)
                    GO.name = additionalObject.id;

                if (additionalObject.isPermanentElement)
                {
                    // The permanent object is reparented under a new reference point that is
                    // linked to the same runway and direction and named like the object; again the
                    // world pose is kept.
                    Transform refTransf = RW_ReferencePoint.CreateLinkedToILS(additionalObject.ident, additionalObject.runway, additionalObject.reverse, Vector3.zero, Vector3.zero, additionalObject.id);
                    refTransf.name = GO.name;
                    GO.transform.parent = refTransf;
                }
            }
        }

    }

}
