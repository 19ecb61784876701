/*
 * Simulates one scheduled flight by building a list of flight points from the departure airport to
 * the arrival airport, then placing the aircraft on it according to the simulator clock.
 * CalculateFlightPath first splits the great-circle route into legs shorter than the minimum leg
 * length. Where an airport is managed, it swaps the airport ends for procedure points.
 * RecalculatePath then derives cumulative distances, a cruise speed that fits the scheduled
 * flightTime, and a FlightTime for each point. RefreshFlightStatus reads those FlightTime values
 * to choose a status and to interpolate position, speed and altitude, so in-flight positions
 * depend on Initialize or InitializeForGame having built the path. The two cruise index fields are
 * state shared by all these steps and are adjusted on every insertion or removal, while airports,
 * airline and aircraft are looked up lazily and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Latitude and Longitude inherited from RW_Coordinate hold the flight's current position, which
/// RefreshFlightStatus overwrites on every call.
/// </summary>
public class RW_Flight : RW_Coordinate, System.IComparable<RW_Flight> {
	public string carrierFsCode;
	public string flightNumber;
	public string departureAirportFsCode;
	public string arrivalAirportFsCode;
	/// <summary>
	/// RefreshFlightStatus reads the terminal dates as the bounds of the ground phases and
	/// departureDate/arrivalDate as the bounds of the airborne phase.
	/// </summary>
	public DateTime departureTerminalDate;
	public DateTime arrivalTerminalDate;
	public DateTime departureTerminalDateLocal;
	public DateTime arrivalTerminalDateLocal;
	public DateTime departureDate;
	public DateTime arrivalDate;

	public string departureTerminal;
	public string arrivalTerminal;
	public string scheduledEquipmentIataCode;
	public string tailNumber;
	public int landingRunwayIndex;
	public int takeoffRunwayIndex;

	/// <summary>
	/// Backing field for Aircraft; set by the two-argument constructor or resolved lazily by the
	/// getter.
	/// </summary>
	private  RW_Aircraft aircraft;
	public RW_FlightState status;
	public RW_FlightState updatedStatus;
	public RW_Airport _departureAirport;
	public RW_Airport _arrivalAirport;

	public AirlineData _airlineData;

	// FlightData for simulation
	public bool Initialized;
	/// <summary>
	/// Seconds added to RW_Main.TimeUtc in RefreshFlightStatus, so a positive value shows the
	/// flight as it will be that many seconds later.
	/// </summary>
	public float TimeOffset;
	/// <summary>
	/// Seconds since departureDate at the last in-flight refresh, compared against each point's
	/// cumulative FlightTime.
	/// </summary>
	public float ElapsedSeconds;
	public int NextFlightPointIndex;
	public DateTime lastUpdateDatetime;
	/// <summary>
	/// Scheduled airborne duration read by RecalculatePath, where cruiseTime is what remains of it
	/// after the procedure segments are timed, so it is set before the path is computed.
	/// </summary>
	public float flightTime;
	public float cruiseTime;
	public float speed;
	public float altitude;
	public float cruiseSpeed;
	public float cruiseDistance;
	public float cruiseAltitude;
	public float totalDistance;
	public float heading;
	/// <summary>
	/// Indices into FlightPath bounding the cruise stretch: segments ending after the start index
	/// and up to the end index are timed with cruiseSpeed. Any insert or removal before or inside
	/// this range shifts them.
	/// </summary>
	public int flightPathCruiseIndexStart;
	public int flightPathCruiseIndexEnd;
	/// <summary>
	/// Replaced by CalculateFlightPath or CalculateEstimatedFlightDuration; null until one of them
	/// runs.
	/// </summary>
	public List<RW_FlightPoint> FlightPath{get;private set;}
	public int ManagedTag;

	/// <summary>
	/// Longest leg kept between consecutive route points; multiplied by 1000 wherever it is
	/// compared with the distance that point subtraction yields.
	/// </summary>
	private float MinimumOrthodromicKmDistance = 700f;

    // Runway assegnati al volo, usati quando l'aeroporto
    // non è gestito o non ha un runway attivo valido
    private string assignedTakeoffRunway = string.Empty;
    private string assignedLandingRunway = string.Empty;

    public RW_Sid Sid;
	public RW_Transition SidTransition;
	public RW_Star Star;
	public RW_Approach Approach;
	public RW_Transition ApproachTransition;
	public RW_FlightActivity FlightActivity;
	public string flightID = string.Empty;
	/// <summary>
	/// Cached flightID hash; -1 marks it as not yet computed.
	/// </summary>
	private int flightIDHC = -1;

	// ======================
	// Constructor
	// ======================

	public RW_Flight(){}

	public RW_Flight(string _flightID, string aircraftID){
		flightID = _flightID;
		// Resolves the aircraft by ID immediately, whereas the parameterless constructor leaves it
		// to the Aircraft getter to resolve from scheduledEquipmentIataCode.
		aircraft = RW_Main.AircraftStaticData.GetAircraftDataFromID(aircraftID);
	}

	// ======================
	// Accessori
	// ======================
	public RW_Aircraft Aircraft {
		get {
			// Resolved from scheduledEquipmentIataCode and cached: the PlayFab datasets are used
			// once the server side is initialized, the local static data otherwise. A null result
			// is not kept, so the lookup repeats on the next read.
			if ( aircraft == null ) {
				if ( ApplicationContext.current.isServerPlayfabInitialized ) {
					aircraft = ApplicationContext.current.serverPlayFab.datasets.GetAircraftDataFromIataCode(scheduledEquipmentIataCode);
				}
				else {
					aircraft = RW_Main.AircraftStaticData.GetAircraftDataFromIataCode(scheduledEquipmentIataCode);
				}
			}
			return aircraft;
		}
		set { aircraft = value; }
	}

	public RW_Airport departureAirport {
		get {
			if ( _departureAirport == null ) {
				// Looked up by IATA code on first read and cached in the public backing field,
				// which can also be assigned directly to skip the lookup.
				_departureAirport = RW_Main.AirportStaticData.AirportsIataDictionary[departureAirportFsCode];
			}
			return _departureAirport;
		}
	}

	public RW_Airport arrivalAirport {
		get {
			if ( _arrivalAirport == null ) {
				_arrivalAirport = RW_Main.AirportStaticData.AirportsIataDictionary[arrivalAirportFsCode];
			}
			return _arrivalAirport;
		}
	}

	public AirlineData airlineData {
		get {
			if ( _airlineData == null ) {
				// Resolved by carrier code on first read; a null result is looked up again next
				// time.
				_airlineData = RW_Main.AirlineStaticData.GetAirline(carrierFsCode);
			}
			return _airlineData;
		}
	}

	public string AssignedTakeoffRunway {
		get {
			// A managed airport's active runway list takes precedence; any exception while
			// indexing it, such as a missing list or takeoffRunwayIndex out of range, falls
			// through to the runway stored by the setter.
			if ( departureAirport != null && departureAirport.IsManaged ) {
				try {
					return departureAirport.AirportDetail.ActiveTakeoffRunwayList[takeoffRunwayIndex];
				}
				catch {}
			}
			return assignedTakeoffRunway;
		}
		set { assignedTakeoffRunway = value; }
	}

	public string AssignedLandingRunway {
		get {
			// Same rule as AssignedTakeoffRunway, using the arrival airport and
			// landingRunwayIndex.
			if ( arrivalAirport != null && arrivalAirport.IsManaged ) {
				try {
					return arrivalAirport.AirportDetail.ActiveLandingRunwayList[landingRunwayIndex];
				}
				catch {}
			}
			return assignedLandingRunway;
		}
		set { assignedLandingRunway = value; }
	}

	public string AircraftID {
		get {
			return Aircraft.ID;
		}
	}

    public string CarrierAndNumber
    {
        get
        {
            return carrierFsCode + flightNumber;
        }
    }

	// ============================
	// Confronto
	// ============================
	public override int GetHashCode() {
        // Once computed, the hash stays fixed even if flightID changes later; a flightID whose
        // hash really is -1 is rehashed on every call.
        if ( flightIDHC == -1 ) {
            flightIDHC = flightID.GetHashCode();
        }
        return flightIDHC;
	}

    public override bool Equals(object obj) {
        RW_Flight otherFlight = obj as RW_Flight;
        if ( otherFlight != null ) {
            // Equality is decided by comparing the flightID hash codes, so two instances with the
            // same flightID are equal.
            return GetHashCode() == otherFlight.GetHashCode();
        }
        return false;
    }

    public override string ToString() {
		return StringExt.Format("[RW_Flight: flightID={0}, carrierFsCode={1}, departureAirport={2}, arrivalAirport={3}, flightNumber={4}, departureTerminalDate={5}, arrivalTerminalDate={6}, AircraftID={7}]",
			this.flightID, this.carrierFsCode, this.departureAirportFsCode, this.arrivalAirportFsCode,
			this.flightNumber, this.departureTerminalDate, this.arrivalTerminalDate, AircraftID);
	}

	/// <summary>
	/// Inizializza il volo, calcolando la posizione corrente, in base al momento del simulatore
	/// </summary>
	public void Initialize()
	{
		if ( !Initialized ) {
			Initialized = true;
			CalculateFlightPath( true );
		}
		RefreshFlightStatus();
	}

	/// <summary>
	/// Inizializza il volo per il gioco
	/// </summary>
	public void InitializeForGame()
	{
        status = RW_FlightState.UNSET;
        Initialized = true;
		CalculateFlightPath( false );
		RefreshFlightStatus();
	}

	/// <summary>
	/// Restituisce la data corrispondente all'evento richiesto per questo volo
	/// </summary>
	/// <returns>The activity date from type.</returns>
	/// <param name="type">Type.</param>
	public DateTime GetActivityDateFromType( RW_FlightActivityType type ) {
        
        // Returned when either scheduled time is unset, or when the type matches none of the cases
        // below.
        DateTime defaultResult = RW_Main.TimeUtc;

		if ( arrivalDate != default(DateTime) && departureDate != default(DateTime) ) {
			switch ( type ) 
			{
				case RW_FlightActivityType.LANDING:
				case RW_FlightActivityType.LANDING_COMPLETE:
				case RW_FlightActivityType.UNKNOWN:

					// Example: an arrivalDate of 10:30 gives 10:26.
					defaultResult = arrivalDate.AddMinutes(-4.0);
					break;
				case RW_FlightActivityType.TAKEOFF:

					defaultResult = departureDate;
					break;
				case RW_FlightActivityType.TAKEOFF_COMPLETE:
				case RW_FlightActivityType.FLIGHT_COMPLETE:

					defaultResult = departureTerminalDate;
					break;
			}
		}
        return defaultResult;
	}

    public void RefreshFlightStatus()
    {
        // Example: with TimeOffset 600 the status reflects the simulator clock ten minutes ahead.
        DateTime currentDate = RW_Main.TimeUtc.AddSeconds(TimeOffset);
        lastUpdateDatetime = currentDate;

		// LANDED is final: once set, here or through SetLanded, later calls only update
		// lastUpdateDatetime.
		if ( status == RW_FlightState.LANDED ) {
			return;
		}

        // The checks assume the order departureTerminalDate, departureDate, arrivalDate,
        // arrivalTerminalDate; in each ground phase the aircraft sits on the airport coordinates
        // with zero speed and altitude.
        if ( currentDate > arrivalTerminalDate ) {
            status = RW_FlightState.LANDED;

			speed = 0;
			altitude = 0;
			Latitude = arrivalAirport.Latitude;
			Longitude = arrivalAirport.Longitude;

        }
        else if ( currentDate > arrivalDate ) {
            status = RW_FlightState.TAXI_END;

			speed = 0;
			altitude = 0;
			Latitude = arrivalAirport.Latitude;
			Longitude = arrivalAirport.Longitude;

        }
        else if ( currentDate < departureTerminalDate ) {
            status = RW_FlightState.GROUND;

			speed = 0;
			altitude = 0;
			Latitude = departureAirport.Latitude;
			Longitude = departureAirport.Longitude;

        }
        else if ( currentDate < departureDate ) {
            status = RW_FlightState.TAXI_START;

			speed = 0;
			altitude = 0;
			Latitude = departureAirport.Latitude;
			Longitude = departureAirport.Longitude;

        }
        else {
            // Starts from the departure airport so the position is defined even when no path has
            // been computed.
            status = RW_FlightState.INFLIGHT;

			Latitude = departureAirport.Latitude;
			Longitude = departureAirport.Longitude;

			if ( FlightPath != null && FlightPath.Count > 0 ) {

				ElapsedSeconds = (float)(currentDate - departureDate).TotalSeconds;

				bool foundPoint = false;
				// Finds the first point whose cumulative FlightTime lies beyond the elapsed time;
				// the segment from the previous point to it contains the aircraft.
				for ( int i = 1; i < FlightPath.Count; i++ ) {
					foundPoint = FlightPath[i].FlightTime > ElapsedSeconds;
					if ( foundPoint ) {
						NextFlightPointIndex = i;

						// Speed changes linearly with time across the segment. Distance covered so
						// far is the average of start and current speed times the elapsed part,
						// and that distance fraction drives latitude, longitude and altitude.
						// Example: segment 100 s to 200 s, speeds 100 to 200, distances 0 to
						// 15000; at 150 s speed is 150, distance (150+100)/2*50 = 6250, fraction
						// about 0.42.
						speed = Mathf.Lerp ( FlightPath[ i - 1 ].Speed, FlightPath[ i ].Speed, (ElapsedSeconds - FlightPath[ i - 1 ].FlightTime ) / ( FlightPath[ i ].FlightTime - FlightPath[ i - 1 ].FlightTime ) ); 
						float DistanceFromStart = ( speed + FlightPath[ i - 1 ].Speed ) / 2f * ( ElapsedSeconds - FlightPath[ i - 1 ].FlightTime );
						float DistanceLerp = DistanceFromStart / ( FlightPath[ i ].FlightDistance - FlightPath[ i - 1 ].FlightDistance );
						RW_Coordinate p1 = FlightPath[ i - 1 ];
						RW_Coordinate p2 = FlightPath[ i ];
						Latitude = Mathf.Lerp ( p1.Latitude, p2.Latitude, DistanceLerp );
						Longitude = MapUtils.LerpLongitude ( p1.Longitude, p2.Longitude, DistanceLerp );
						altitude = Mathf.Lerp ( FlightPath[ i - 1 ].Altitude, FlightPath[ i ].Altitude, DistanceLerp );

						// bearing returns the negated bearing from its second argument toward its
						// first, so negating bearing(p2, p1) gives the direction from p1 toward
						// p2.
						heading = -bearing ( p2, p1 );

						break;
					}
				}
				// Elapsed time is beyond the last point's FlightTime, so the aircraft is placed at
				// the arrival airport; the diagnostic dump runs only when this flight is
				// RW_Main.Flight.
				if ( !foundPoint ) {

                    if ( this == RW_Main.Flight )
                    {
                        Debug.Log("PUNTO DI VOLO NON TROVATO: ARRIVATO");

                        Debug.Log(RW_Main.TimeUtc);
                        Debug.Log(departureDate);
                        Debug.Log(departureTerminalDate);
                        Debug.Log(arrivalDate);
                        Debug.Log(arrivalTerminalDate);
                        Debug.Log(TimeOffset);

                        Debug.Log(FlightPath[NextFlightPointIndex].FlightTime);

                        Debug.Log(ElapsedSeconds);
                        Debug.Log(flightTime);
                        Debug.Log((arrivalDate - departureDate).TotalSeconds);
                        Debug.Log("PUNTI DI VOLO");

                        foreach(RW_FlightPoint fp in FlightPath)
                        {
                            Debug.Log(fp.Ident);
                            Debug.Log(fp.FlightTime);
                        }

                    }

					speed = 0;
					altitude = 0;
					Latitude = arrivalAirport.Latitude;
					Longitude = arrivalAirport.Longitude;

				}
			}
        }

    }

    /// <summary>
    /// Calcola il percorso del volo tra l'aeroporto di partenza e quello di arrivo,
    /// includendo le procedure di decollo e atterraggio
    /// </summary>
    public void CalculateFlightPath( bool AddRandomOffset ) {

		// Order matters: both airports go in first, split into short legs, then the takeoff
		// procedure replaces the first point and the landing procedure the last, each setting its
		// cruise index.
		FlightPath = new List<RW_FlightPoint>();

		// Aggiungo l'aeroporto di partenza
		addTargetToFlightPath(departureAirport);

		// Aggiungo l'aeroporto di destinazione
		addTargetToFlightPath(arrivalAirport);

		// Aggiungo la fase di decollo
		addTakeoffProcedure();
		
		// Aggiungo la fase di Atterraggio
		addLandingProcedure();

		// Eliminiamo un eventuale punto fantasma
		if ( flightPathCruiseIndexEnd - flightPathCruiseIndexStart > 1 && FlightPath[flightPathCruiseIndexStart + 1] - FlightPath[flightPathCruiseIndexStart] < MinimumOrthodromicKmDistance * 1000){
			// Removes the first en-route point after the cruise start when it lies closer to it
			// than the minimum leg length; the end index drops by one because everything after it
			// shifts left.
			FlightPath.RemoveAt(flightPathCruiseIndexStart + 1); 
			flightPathCruiseIndexEnd--;
		}

		if ( flightPathCruiseIndexEnd - flightPathCruiseIndexStart > 1 &&  FlightPath[flightPathCruiseIndexEnd - 1] - FlightPath[flightPathCruiseIndexEnd] < MinimumOrthodromicKmDistance * 1000) {
			// Same test at the other end: the point just before the cruise end is removed when it
			// lies within the minimum leg length of it.
			FlightPath.RemoveAt(flightPathCruiseIndexEnd - 1); 
			flightPathCruiseIndexEnd--;
		}

		// Initialize passes true here, InitializeForGame passes false.
		RecalculatePath( AddRandomOffset );
	}

	private void addTargetToFlightPath(RW_Waypoint target)
	{

		// The first target starts the path as is.
		if (FlightPath.Count == 0)
		{
			FlightPath.Add(new RW_FlightPoint(target));
		}
		else
		{
			RW_FlightPoint previousWp = FlightPath[FlightPath.Count -1];
			float distance = previousWp - target;

			// Close enough: the target is appended directly. Otherwise the great-circle midpoint
			// is added recursively first and may split again. Example: a 2000 km leg splits at
			// 1000 km, that half again at 500 km, giving points about every 500 km.
			if (distance < MinimumOrthodromicKmDistance * 1000)
			{
				FlightPath.Add(new RW_FlightPoint(target));
			}
			else
			{
				RW_Coordinate midPoint = CalculateOrthodromicMidPoint(previousWp.Coordinate, target.Coordinate);
				// Midpoints are added as unnamed waypoints of type D.
				addTargetToFlightPath(new RW_Waypoint(string.Empty, string.Empty, "D", midPoint));
				addTargetToFlightPath(target);
			}
		}
	}

	public void addTakeoffProcedure()
	{

		// Without a managed departure airport, the departure airport itself stays at index 0 as
		// the cruise start.
		flightPathCruiseIndexStart = 0;

		if ( departureAirport.IsManaged ) {
			string takeoffRunway = string.Empty;
			if ( departureAirport.AirportDetail.ActiveTakeoffRunwayList != null && departureAirport.AirportDetail.ActiveTakeoffRunwayList.Count > 0 ) {
				// An empty or missing active list passes an empty runway name to GetTakeoffRoute.
				takeoffRunway = departureAirport.AirportDetail.ActiveTakeoffRunwayList[takeoffRunwayIndex];
			}
			// FlightPath[1] is the first point after the departure airport when called from
			// CalculateFlightPath, which always adds both airports beforehand.
			RW_Route takeOffRoute = departureAirport.GetTakeoffRoute(FlightPath[1], takeoffRunway );

			Sid = takeOffRoute.Sid;
			SidTransition = takeOffRoute.SidTransition;

			if (takeOffRoute.Sid != null)
			{
				// The airport point is dropped and the SID points, then any transition points, are
				// inserted in order at the front, each carrying its speed and altitude constraint.
				FlightPath.RemoveAt(0);

				int newPointIndex = 0;

				foreach (RW_ProcedurePoint p in takeOffRoute.Sid.ProcedurePoints)
				{
					RW_FlightPoint p2 = new RW_FlightPoint(p.Waypoint);

					p2.Speed = p.CSpeed;
					p2.Altitude = p.CAltitude;
					p2.IsProcedure = true;
					p2.Airport = departureAirport;

					FlightPath.Insert(newPointIndex, p2);
					newPointIndex++;

				}

				if (takeOffRoute.SidTransition != null)
				{
					foreach (RW_ProcedurePoint p in takeOffRoute.SidTransition.ProcedurePoints)
					{
						RW_FlightPoint p2 = new RW_FlightPoint(p.Waypoint);

						p2.Speed = p.CSpeed;
						p2.Altitude = p.CAltitude;
						p2.IsProcedure = true;
						p2.Airport = departureAirport;

						FlightPath.Insert(newPointIndex, p2);
						newPointIndex++;
					}
				}

				// The cruise starts at the last inserted procedure point. Example: 4 SID points
				// and 2 transition points fill indices 0 to 5, so the start index is 5.
				flightPathCruiseIndexStart = newPointIndex-1;
			}
			else
			{

				// FALLBACK
				// Usiamo i confini della pista come punti d'uscita più vicini
				RW_FlightPoint closestPoint = null;
				// Large starting value so the first border waypoint measured becomes the
				// candidate.
				float bodyLength = 100000000;

				// Picks the runway border waypoint nearest to the first en-route point and gives
				// it fixed speed 150 and altitude 2000.
				foreach (RW_Waypoint p in departureAirport.AirportDetail.LandingRunwayList[0].BorderWPList)
				{
					float distance = FlightPath[1] - p;

					if (distance < bodyLength)
					{
						bodyLength = distance;
						closestPoint = new RW_FlightPoint(p);
						closestPoint.Speed = 150f;
						closestPoint.Altitude = 2000f;
						closestPoint.IsProcedure = true;
						closestPoint.Airport = departureAirport;
					}
				}

				if (closestPoint != null)
				{
					// Replaces the departure airport point; the cruise start stays at index 0.
					FlightPath.RemoveAt(0);
					FlightPath.Insert(0, closestPoint);
					flightPathCruiseIndexStart = 0;
				}
			}
		}
	}

	/// <summary>
	/// Makes later RefreshFlightStatus calls return early, leaving position and speed as they are.
	/// </summary>
	public void SetLanded() {
		status = RW_FlightState.LANDED;
	}

	public void addLandingProcedure()
	{
		// Default cruise end is the arrival airport point, kept when the airport is unmanaged or
		// no STAR is returned.
		flightPathCruiseIndexEnd = FlightPath.Count - 1;

		if ( arrivalAirport.IsManaged ) {
			string landingRunway = string.Empty;
			if ( arrivalAirport.AirportDetail.ActiveLandingRunwayList != null && arrivalAirport.AirportDetail.ActiveLandingRunwayList.Count > 0 ) {
				landingRunway = arrivalAirport.AirportDetail.ActiveLandingRunwayList[landingRunwayIndex];
			}

			// FlightPath[Count - 2] is the last point before the arrival airport, from which the
			// landing route is chosen.
			RW_Route landingRoute = arrivalAirport.GetLandingRoute(FlightPath[FlightPath.Count - 2], landingRunway);
			Star = landingRoute.Star;
			Approach = landingRoute.Approach;
			ApproachTransition = landingRoute.ApproachTransition;

			if (landingRoute.Star != null)
			{
				// Drops the arrival airport point; STAR, optional approach transition and approach
				// points are appended after it, and pointCounter counts each appended point.
				FlightPath.RemoveAt(FlightPath.Count - 1);

				int pointCounter = 0;

				foreach (RW_ProcedurePoint p in landingRoute.Star.ProcedurePoints)
				{
					RW_FlightPoint flightPoint = new RW_FlightPoint(p.Waypoint);

					flightPoint.Speed = p.CSpeed;
					flightPoint.Altitude = p.CAltitude;
					flightPoint.IsProcedure = true;
					flightPoint.Airport = arrivalAirport;

					FlightPath.Add(flightPoint);

					pointCounter++;

				}
				if (landingRoute.ApproachTransition != null)
				{

					// When the transition starts at the STAR's last waypoint, that point takes the
					// transition's constraints. The loop below starts at index 1 in either case,
					// so the transition's first point is never appended.
					if (landingRoute.ApproachTransition.ProcedurePoints.Count > 0 && landingRoute.ApproachTransition.ProcedurePoints[0].Waypoint.Ident == FlightPath[FlightPath.Count - 1].Ident)
					{
						FlightPath[FlightPath.Count - 1].Speed = landingRoute.ApproachTransition.ProcedurePoints[0].CSpeed;
						FlightPath[FlightPath.Count - 1].Altitude = landingRoute.ApproachTransition.ProcedurePoints[0].CAltitude;
					}

					for (int i = 1; i < landingRoute.ApproachTransition.ProcedurePoints.Count; i++)
					{
						RW_ProcedurePoint p = landingRoute.ApproachTransition.ProcedurePoints[i];
						RW_FlightPoint flightPoint = new RW_FlightPoint(p.Waypoint);

						flightPoint.Speed = p.CSpeed;
						flightPoint.Altitude = p.CAltitude;
						flightPoint.IsProcedure = true;
						flightPoint.Airport = arrivalAirport;

						FlightPath.Add(flightPoint);

						pointCounter++;
					}
				}

				// Approach points follow; the last appended point is then marked as the touchdown
				// point with type Y.
				foreach (RW_ProcedurePoint p in landingRoute.Approach.ProcedurePoints)
				{
					RW_FlightPoint flightPoint = new RW_FlightPoint(p.Waypoint);

					flightPoint.Speed = p.CSpeed;
					flightPoint.Altitude = p.CAltitude;
					flightPoint.IsProcedure = true;
					flightPoint.Airport = arrivalAirport;

					FlightPath.Add(flightPoint);

					pointCounter++;
				}

				// Il punto di atterraggio
				FlightPath[FlightPath.Count-1].Type = "Y";

				// The cruise end is the first appended procedure point. Example: 5 points remain
				// after removing the airport; 3 STAR, 2 transition and 4 approach points make 14,
				// so the end index is 14 - 9 = 5.
				flightPathCruiseIndexEnd = FlightPath.Count - pointCounter;

			}
		}
	}

	public void RecalculatePath(bool AddRandomOffset)
	{
		// Jitter needs more than three points and skips index 0 and the last two; procedure points
		// move by up to 3000 on each axis, en-route points by up to 500.
		if ( AddRandomOffset && FlightPath.Count > 3 ) {
			for ( int i = 1; i < FlightPath.Count - 2; i++ ) {
				if ( FlightPath[i].IsProcedure ) {
					FlightPath[i].TranslateMeters(Randomizer.Range(-3000, 3000), Randomizer.Range(-3000, 3000));
				}
				else {
					FlightPath[i].TranslateMeters(Randomizer.Range(-500, 500), Randomizer.Range(-500, 500));
				}
			}
		}

		cruiseDistance = 0;
		totalDistance = 0;
		float procedureLengthTime = 0;

		// Setto i valori di partenza e atterraggio

		if (FlightPath.Count < 2) {
			// With fewer than two points there is no segment to time; distances stay zero and the
			// rest is unchanged.
			return;
		}

		// The first point sits 500 above the departure elevation at takeoff speed, the last on the
		// arrival elevation at landing speed.
		FlightPath[0].Altitude = departureAirport.Elevation + 500;
		FlightPath[0].Speed = Aircraft.takeoffSpeed;
		FlightPath[FlightPath.Count - 1].Altitude = arrivalAirport.Elevation;
		FlightPath[FlightPath.Count - 1].Speed = Aircraft.landingSpeed;

		RW_FlightPoint previousPoint = FlightPath[0];

		FlightPath[0].FlightDistance = 0;

		// Calcolo la distanza per ogni punto
		for (int i = 1; i < FlightPath.Count; i++)
		{
			float currentDistance = previousPoint - FlightPath[i]; 

			// Segments ending inside (start, end] add to cruiseDistance and are timed later with
			// cruiseSpeed; all others are timed now with the average speed of their two ends.
			if (i > flightPathCruiseIndexStart && i <= flightPathCruiseIndexEnd) {
				// QUESTA parte del percorso ha una velocità fissa
				cruiseDistance += currentDistance;
			}
			else {
				procedureLengthTime += currentDistance / ( ( previousPoint.Speed + FlightPath[i].Speed ) / 2 );
			}
			totalDistance += currentDistance;

			FlightPath[i].FlightDistance = totalDistance;

			previousPoint = FlightPath[i];

		}

		// Calcolo l'altitudine di crocera
		if ( cruiseDistance > 500000f ) {

			// Cruise distance above 500000 selects the aircraft's full cruise altitude, otherwise
			// its short-route one.
			cruiseAltitude = Aircraft.CruiseAltitude;

		}
		else {
			cruiseAltitude = Aircraft.shortCruiseAltitude;
		}

		// Calcolo il tempo di crociera
		cruiseTime = flightTime - procedureLengthTime;

		// Tempi di accelerazione e decelerazione da e verso la velocità di crociera
		float takeoffRampDistance = Aircraft.takeoffRampTime;
		// The ramp values act as durations: they are multiplied by speeds below to get distances,
		// and an unmanaged departure doubles the takeoff ramp.
		float landingRampDistance = Aircraft.landingRampTime;

		if ( !departureAirport.IsManaged ) {
			takeoffRampDistance *= 2;
		}

		// Se non abbiamo abbastanza tempo per accellerare fino alla velocità di crociera, rientriamo nella foro di decollo/atterraggio
		if ( cruiseTime < takeoffRampDistance + landingRampDistance + 3600 ) {
			// Short cruise: ramps shrink to at most 100 and 300, or 20% and 60% of cruiseTime.
			// Example: cruiseTime 2000 gives 100 and 300; cruiseTime 300 gives 60 and 180.
			takeoffRampDistance = Mathf.Min( 100, (float)(cruiseTime * 0.20f) );
			landingRampDistance = Mathf.Min( 300, (float)(cruiseTime * 0.60f) );
		}

		// Solves D = (v0+vc)/2*Tt + (ve+vc)/2*Tl + vc*(T-Tt-Tl) for vc, each ramp flown at the
		// average of its end speeds. Example: D 1000000, T 4000, Tt 100, Tl 300, v0 100, ve 80
		// gives (2000000-10000-24000)/7600, about 258.7.
		cruiseSpeed = ( 2 * cruiseDistance - 
			(takeoffRampDistance * FlightPath[flightPathCruiseIndexStart].Speed ) - 
			(landingRampDistance * FlightPath[flightPathCruiseIndexEnd].Speed ) ) / 
			( 2 * cruiseTime - takeoffRampDistance - landingRampDistance );

		// ============================================ NUOVO PUNTO INIZIALE ============================================
		float newPointBearing = bearing( FlightPath[flightPathCruiseIndexStart + 1], FlightPath[flightPathCruiseIndexStart] );
		// The new start point lies on the great circle from the cruise start toward the next
		// point, at the distance flown during the takeoff ramp; inserting it after the cruise
		// start shifts the end index up by one.
		float newPointDistance = ( cruiseSpeed + FlightPath[flightPathCruiseIndexStart].Speed ) / 2 * takeoffRampDistance;
		Vector2 newPoint = pointFromDistanceAndBearing(FlightPath[flightPathCruiseIndexStart], newPointBearing, newPointDistance );
		RW_FlightPoint newCruiseStartPoint = new RW_FlightPoint(newPoint);
		newCruiseStartPoint.Speed = cruiseSpeed;
		newCruiseStartPoint.Altitude = cruiseAltitude;
		// FlightDistance comes from the ramp distance instead of being remeasured from the new
		// coordinates.
		newCruiseStartPoint.FlightDistance = FlightPath[flightPathCruiseIndexStart].FlightDistance + newPointDistance;
		FlightPath.Insert( flightPathCruiseIndexStart + 1, newCruiseStartPoint );
		flightPathCruiseIndexEnd++;

		// ============================================ NUOVO PUNTO FINALE ============================================
		float newEndPointBearing = bearing( FlightPath[flightPathCruiseIndexEnd - 1], FlightPath[flightPathCruiseIndexEnd] );
		// The new end point is placed back from the cruise end toward the previous point by the
		// landing ramp distance and inserted before it; incrementing the end index keeps it on the
		// same original point.
		float newEndPointDistance = ( cruiseSpeed + FlightPath[flightPathCruiseIndexEnd].Speed ) / 2 * landingRampDistance;
		Vector2 newEndPoint = pointFromDistanceAndBearing(FlightPath[flightPathCruiseIndexEnd], newEndPointBearing, newEndPointDistance );
		RW_FlightPoint newCruiseEndPoint = new RW_FlightPoint(newEndPoint);
		newCruiseEndPoint.Speed = cruiseSpeed;
		newCruiseEndPoint.Altitude = cruiseAltitude;
		newCruiseEndPoint.FlightDistance = FlightPath[flightPathCruiseIndexEnd].FlightDistance - newEndPointDistance;
		FlightPath.Insert( flightPathCruiseIndexEnd, newCruiseEndPoint );
		flightPathCruiseIndexEnd++;

		// Calcolo l'orario di transito su ogni punt 
		FlightPath[0].FlightTime = 0;
		for ( int i = 1; i < FlightPath.Count; i++ ) {

			// Points without a speed constraint fly at cruise speed and altitude; each point's
			// time adds its segment length divided by the average speed of the segment's ends.
			if ( FlightPath[i].Speed == 0 ) {
				FlightPath[i].Speed = cruiseSpeed;
				FlightPath[i].Altitude = cruiseAltitude;
			}
			FlightPath[i].FlightTime = FlightPath[i - 1].FlightTime + ( FlightPath[i].FlightDistance - FlightPath[i - 1].FlightDistance ) / ( ( FlightPath[i].Speed + FlightPath[i - 1].Speed ) / 2 );
		}

		int routePoint = 1;

		foreach ( RW_FlightPoint flightPoint in FlightPath ) {
			// Only points without a uid are numbered, counting from 1 across those alone, e.g.
			// GPSROUTE_1 and R001.
			if ( string.IsNullOrEmpty( flightPoint.uid ) ) {
				flightPoint.uid = StringExt.Format("GPSROUTE_{0:0}", routePoint);
				flightPoint.Ident = StringExt.Format("R{0:000}", routePoint);
				routePoint++;
			}
		}

	}
    
	//
	// METODI PER IL CALCOLO DEL PERCORSO DEL VOLO
	//

	/// <summary> 
	/// Restituisce il punto medio tra due punti sull'orthodromica che li unisce 
	/// </summary>
	/// <returns>The orthodromic mid point.</returns>
	/// <param name="point1">Point1.</param>
	/// <param name="point2">Point2.</param>
	public static RW_Coordinate CalculateOrthodromicMidPoint(Vector2 point1, Vector2 point2)
	{

		// Vector2 x is longitude and y latitude, both in degrees.
		float lt1 =  point1.y * Mathf.Deg2Rad;
		float lt2 =  point2.y * Mathf.Deg2Rad;
		float ln1 =  point1.x * Mathf.Deg2Rad;
		float ln2 =  point2.x * Mathf.Deg2Rad;
		float deltaSigma = Mathf.Cos(lt2) * Mathf.Cos(ln2 - ln1);
		float nDeftaSigma = Mathf.Cos(lt2) * Mathf.Sin(ln2 - ln1);

		// Great-circle midpoint; example: (0,0) and (90,0) give (45,0).
		float latitude = Mathf.Atan2( Mathf.Sin(lt1) + Mathf.Sin(lt2), Mathf.Sqrt( (Mathf.Cos(lt1) + deltaSigma) * (Mathf.Cos(lt1) + deltaSigma) + nDeftaSigma * nDeftaSigma ) );
		float longitude =  ln1 + Mathf.Atan2(nDeftaSigma, (Mathf.Cos(lt1)+deltaSigma));

		longitude = longitude * Mathf.Rad2Deg;

		// Normalizes the longitude into -180..180.
		if (longitude < -180)
		{
			longitude += 360;
		}

		if ( longitude > 180 )
		{
			longitude -= 360;
		}

		latitude = latitude * Mathf.Rad2Deg;

		return new RW_Coordinate(longitude, latitude);
	}

	/// <summary>
	/// Restituisce la direzione seguendo l'orthodromica per unire i due punti
	/// </summary>
	/// <returns>orthodromic bearing from two points</returns>
	/// <param name="p1">P1.</param>
	/// <param name="p2">P2.</param>
	public static float bearing(RW_Coordinate p1, RW_Coordinate p2)
	{

		// The result equals the negated initial great-circle bearing from p2 toward p1, in degrees
		// within -180..180; callers either negate it or pass it to pointFromDistanceAndBearing,
		// whose longitude subtraction matches this sign.
		float deltaLong = p2.Longitude - p1.Longitude;

		float y = Mathf.Cos(p1.Latitude * Mathf.Deg2Rad ) * Mathf.Sin( deltaLong * Mathf.Deg2Rad );
		float x = Mathf.Cos(p2.Latitude * Mathf.Deg2Rad ) * Mathf.Sin(p1.Latitude * Mathf.Deg2Rad) - Mathf.Sin(p2.Latitude * Mathf.Deg2Rad) * Mathf.Cos(p1.Latitude * Mathf.Deg2Rad) * Mathf.Cos(deltaLong * Mathf.Deg2Rad);

		return Mathf.Atan2(y, x) * Mathf.Rad2Deg;

	}

	/// <summary>
	/// Restituisce le nuove coordinate GPS del punto, in base ad una direzione e ad una distanza
	/// </summary>
	/// <returns>The from distance and bearing.</returns>
	/// <param name="origin">Origin.</param>
	/// <param name="bearing">Bearing.</param>
	/// <param name="distance">Distance.</param>
	public static Vector2 pointFromDistanceAndBearing(RW_Coordinate origin, float bearing, float distance) {

		// With this radius the distance is in meters; the returned Vector2 holds longitude in x
		// and latitude in y, and the longitude is not normalized.
		float radius = 6371000; // mean earth radius

		float distRatio = distance / radius;
		float distRatioSine = Mathf.Sin(distRatio);
		float distRatioCosine = Mathf.Cos(distRatio);

		float startLatRad = origin.Latitude * Mathf.Deg2Rad;

		float startLatCos = Mathf.Cos(startLatRad);
		float startLatSin = Mathf.Sin(startLatRad);

		float endLatDeg = Mathf.Asin((startLatSin * distRatioCosine) + (startLatCos * distRatioSine * Mathf.Cos( bearing * Mathf.Deg2Rad ) ) ) * Mathf.Rad2Deg;

		// Subtracting the offset pairs with the sign from bearing, so a bearing from bearing(next,
		// origin) moves the point from origin toward next.
		float endLonDeg = origin.Longitude - Mathf.Atan2( Mathf.Sin(bearing * Mathf.Deg2Rad) * distRatioSine * startLatCos, distRatioCosine - startLatSin * Mathf.Sin(endLatDeg * Mathf.Deg2Rad) ) * Mathf.Rad2Deg;

		return new Vector2(endLonDeg, endLatDeg);
	}

	public string GetOriginMetar() {
		// Empty when the airport or its weather is missing; otherwise the ident, a space and the
		// METAR text.
		string result = string.Empty;
		if ( departureAirport != null && departureAirport.CurrentWeather != null ) {
			result = departureAirport.Ident + " " + departureAirport.CurrentWeather.Metar;
		}
		return result;
    }

    public string GetDestinationMetar() {
        string result = string.Empty;
        if ( arrivalAirport != null && arrivalAirport.CurrentWeather != null ) {
            result = arrivalAirport.Ident + " " + arrivalAirport.CurrentWeather.Metar;
        }
        return result;
    }

    public RW_Weather GetOriginWeather() {
        if ( departureAirport != null && departureAirport.CurrentWeather != null ) {
            return departureAirport.CurrentWeather;
        }
        // Random weather stands in when the departure airport has none.
        return RW_Weather.GetRandom();
    }

    public RW_Weather GetDestinationWeather() {
        if ( arrivalAirport != null && arrivalAirport.CurrentWeather != null ) {
            return arrivalAirport.CurrentWeather;
        }
        return RW_Weather.GetRandom();
    }

    public int CompareTo( object obj ) {
        // The cast throws InvalidCastException for a non-flight argument; null passes through and
        // is handled by the typed overload.
        return CompareTo( (RW_Flight)obj );
    }

    /// <summary>
    /// Flights with an activity sort before those without. When both have one, the state comparison
    /// (higher state first) decides, and the flightID comparison breaks ties.
    /// </summary>
    public int CompareTo( RW_Flight obj ) {
        // A null other flight sorts before this one.
        if ( obj == null )
            return 1;

        int result = flightID.CompareTo( obj.flightID );
        if ( FlightActivity == null && obj.FlightActivity == null )
            return result;

        if ( FlightActivity == null )
            return 1;

        if ( obj.FlightActivity == null )
            return -1;

        // The higher numeric State comes first because bState is compared with aState. Example:
        // states 3 and 1 put the state-3 flight first.
        int aState = (int)FlightActivity.State;
        int bState = (int)obj.FlightActivity.State;
        int stateResult = bState.CompareTo( aState );
        return stateResult != 0 ? stateResult : result;
    }

    public static IComparer<RW_Flight> StateAscending() {
        // The returned comparer orders by state like CompareTo but breaks ties by hash code
        // instead of flightID text.
        return new RW_FlightStateComparer();
    }

	/// <summary>
	/// Calcola la durata stimata per questo volo basandosi sull'aeroporto 
	/// di partenza e sull'aeroporto di arrivo
	/// </summary>
	public float CalculateEstimatedFlightDuration()
	{
		// Overwrites FlightPath and both cruise indices, so a path built by CalculateFlightPath is
		// replaced and must be rebuilt before positions are read again.
		FlightPath = new List<RW_FlightPoint>();

		// Aggiungo l'aeroporto di partenza
		addTargetToFlightPath(departureAirport);

		// Aggiungo l'aeroporto di destinazione
		addTargetToFlightPath(arrivalAirport);

		// Aggiungo la fase di decollo
		addTakeoffProcedure();
		
		// Aggiungo la fase di Atterraggio
		addLandingProcedure();

		// Eliminiamo un eventuale punto fantasma
		if ( flightPathCruiseIndexEnd - flightPathCruiseIndexStart > 1 && FlightPath[flightPathCruiseIndexStart + 1] - FlightPath[flightPathCruiseIndexStart] < MinimumOrthodromicKmDistance * 1000){
			FlightPath.RemoveAt(flightPathCruiseIndexStart + 1); 
			flightPathCruiseIndexEnd--;
		}

		if ( flightPathCruiseIndexEnd - flightPathCruiseIndexStart > 1 &&  FlightPath[flightPathCruiseIndexEnd - 1] - FlightPath[flightPathCruiseIndexEnd] < MinimumOrthodromicKmDistance * 1000) {
			FlightPath.RemoveAt(flightPathCruiseIndexEnd - 1); 
			flightPathCruiseIndexEnd--;
		}

		// Senza procedure aggiungo un punto a 15 km dalle estremità del percorso
		if (!FlightPath[0].IsProcedure)
		{
			// Without a procedure at the start, a point 15000 along the way to the next point is
			// inserted at index 1; the end gets the same treatment before its last point.
			float newPointBearing = bearing( FlightPath[1], FlightPath[0] );
			float newPointDistance = 15000;
			Vector2 newPoint = pointFromDistanceAndBearing(FlightPath[0], newPointBearing, newPointDistance );
			RW_FlightPoint newFlightPoint = new RW_FlightPoint(newPoint);

			newFlightPoint.FlightDistance = 15000;
			FlightPath.Insert( 1, newFlightPoint );
		}

		if (!FlightPath[FlightPath.Count - 1].IsProcedure)
		{
			float newEndPointBearing = bearing( FlightPath[FlightPath.Count - 2], FlightPath[FlightPath.Count - 1] );
			float newEndPointDistance = 15000;
			Vector2 newEndPoint = pointFromDistanceAndBearing(FlightPath[FlightPath.Count - 1], newEndPointBearing, newEndPointDistance );
			RW_FlightPoint newFlightPoint2 = new RW_FlightPoint(newEndPoint);

			newFlightPoint2.FlightDistance = 15000;
			FlightPath.Insert( FlightPath.Count - 1, newFlightPoint2 );
		}

		float totalDistance = 0;
		RW_FlightPoint previousPoint = FlightPath[0];

		FlightPath[0].FlightDistance = 0;

		// Calcolo la distanza per ogni punto
		for (int i = 1; i < FlightPath.Count; i++)
		{
			float currentDistance = previousPoint - FlightPath[i]; 
			totalDistance += currentDistance;

			FlightPath[i].FlightDistance = totalDistance;

			previousPoint = FlightPath[i];
		}

		// ============================================= CALCOLO DEI TEMPI DEL VOLO ========================================
		FlightPath[0].Speed = Aircraft.takeoffSpeed;
		FlightPath[FlightPath.Count - 1].Speed = Aircraft.landingSpeed;

		// Zero-speed procedure points inherit the speed of the point before them; zero-speed
		// en-route points take 90% of the aircraft's maxSpeed.
		float latSpeed = FlightPath[0].Speed;

		// assegno una velocità ai punti che non ne hanno una
		for (int i = 0; i < FlightPath.Count; i++)
		{

			if (FlightPath[i].Speed == 0)
			{
				if (FlightPath[i].IsProcedure)
				{
					FlightPath[i].Speed = latSpeed;
				}
				else
				{
					FlightPath[i].Speed = aircraft.maxSpeed * 0.9f;
				}
			}

			latSpeed = FlightPath[i].Speed; // salvo la velocità precedente

		}

		// calcolo il tempo intercorso in ogni step del percorso
		float t = 0;

		for (int i = 1; i < FlightPath.Count; i++)
		{
			// Sums each segment length divided by the average speed of its ends.
			t += (FlightPath[i].FlightDistance - FlightPath[i - 1].FlightDistance) / ((FlightPath[i].Speed + FlightPath[i - 1].Speed) / 2);
		}

		return t;

	}

	/// <summary>
	/// Se volontariamente modifichiamo i punti del percorso, in modo randomico
	/// è necessario chiamare questo metodo per ricalcolare le distanze progressive dei punti
	/// </summary>
	public void RecalculareDistanceProgression()
	{
		// Recomputes only the cumulative FlightDistance from current coordinates; FlightTime
		// values are left untouched.
		float totalDistance = 0;
		RW_FlightPoint previousPoint = FlightPath[0];

		FlightPath[0].FlightDistance = 0;

		// Calcolo la distanza per ogni punto
		for (int i = 1; i < FlightPath.Count; i++)
		{
			float currentDistance = previousPoint - FlightPath[i]; 
			totalDistance += currentDistance;
			FlightPath[i].FlightDistance = totalDistance;
			previousPoint = FlightPath[i];
		}
	}

	public class RW_FlightStateComparer : System.Collections.Generic.IComparer<RW_Flight> {
		public RW_FlightStateComparer() {
		}

		int System.Collections.Generic.IComparer<RW_Flight>.Compare(RW_Flight fa, RW_Flight fb) {
			// Same state ordering as CompareTo, with hash codes breaking ties. A null entry sorts
			// after any non-null one, and two nulls compare equal.
			if ( fa != null && fb != null ) {
				int result = fa.GetHashCode().CompareTo( fb.GetHashCode() );
				if ( fa.FlightActivity == null && fb.FlightActivity == null )
					return result;

				if ( fa.FlightActivity == null )
					return 1;

				if ( fb.FlightActivity == null )
					return -1;

				int aState = (int)fa.FlightActivity.State;
				int bState = (int)fb.FlightActivity.State;
				int stateResult = bState.CompareTo( aState );
				return stateResult != 0 ? stateResult : result;
			}
			else {
				if ( fa == null )
					return 1000000000;
				if ( fb == null ) {
					return -1000000000;
				}
				return 0;
			}
		}
	}
}
