using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps ActiveFlights current from RW_Main.Flights in batches, derives VisibleFlights from the map
/// bounds, and turns map taps into airport or flight selection.
/// </summary>
public class RW_FlightManager : MonoBehaviour
{    
    public string aircraftfilter;
    public MapManager mapManager;
    FlightsContent MapListManager;

    public float refreshActiveInterval = .5f;

    private Coroutine m_refreshActiveFlightsRoutine;    

    public float refreshVisibleInterval = .1f;    
    public int limit = 500;

    int index = 0;
    int indexV = 0;

    /// <summary>
    /// Each pass checks up to 1000 flights and yields every 20. A full window spreads over about 50
    /// frames.
    /// </summary>
    const int FlightsToCheckOnRefresh = 1000;
    const int kSpreadCount = 20;

    List<RW_Flight>  toAdd = new List<RW_Flight>();
    List<int> indexesToRemove = new List<int>() ;

    public List<RW_Flight> lists = new List<RW_Flight>();

    #region ' C'tor '

    bool _refreshVisible = true;

    public RW_FlightManager()
    {
    }
    #endregion //'C'TOR'


    #region 'PROPERTIES'  

    public bool refreshVisible
    {
        get
        {
            return _refreshVisible;
        }
        set
        {
            // Cancels any pending call first, so toggling does not stack refresh loops.
            _refreshVisible = value;
            CancelInvoke("refreshVisibleFlights");
            if (_refreshVisible)
                Invoke("refreshVisibleFlights", refreshVisibleInterval);
            }
    }
    #endregion //'PROPERTIES'

    #region ' Methods '

    /// <summary>
    /// Initialization of the flightManager, this function will sort the flights, reset their status and load the default map pins
    /// </summary>
	public void Init(FlightsContent flightContent)
	{
        MapListManager = flightContent;
        RConsole.Log("FLIGHTMANAGER INIT", DebugTags.DEBUG_GENERIC);
		// Flight list will be ordered by state, so you can manage from there 

        //Sort the entirelist of flight ordered first by state and then by arrival date ascending (soonest first)
        RW_Main.Flights.Sort(RW_Flight.StateAscending());
        
        // Must follow the sort: setting every status to UNSET makes the first refresh treat each
        // flight's state as a change.
        ResetFlightsStatus();
        LoadDefaultMapPins();        
    }

    /// <summary>
    /// The one in charge of the inizialization of the stadard pins as Airport pins and City pins.
    /// Their static data belogs to Map static
    /// </summary>
    public void LoadDefaultMapPins()
    {
        // Cleared first so reloading does not duplicate pins.
        mapManager.ClearPins();
        foreach(var city in RW_Main.MapStaticData.Cities)
        {
            mapManager.Pins.Add(
                new MapPin(MapPin.Type.CITY, MapPin.CITY_ID_PREFIX + city.Name, city.Latitude, city.Longitude, 0f, city.ZoomFrom * 1000f, 0f, city.Name, string.Empty, "PinCity", null, false)
            );
        }

        foreach (var airport in RW_Main.AirportStaticData.Airports)
        {
            MapPin pin = new MapPin(MapPin.Type.AIRPORT, airport.Ident, airport.Latitude, airport.Longitude, airport.Orientation, 30f, 0f, airport.Ident, airport.Name, "PinAirport", airport, false); 
            mapManager.Pins.Add(pin);
        }


        foreach (var airport in RW_Main.ManagedAirports)
        {
            AirportForAircraftData afa = ApplicationContext.current.serverPlayFab.playerData.GetAirportForAircraftData(RW_Main.FlightlistAirplane.AirplaneID, airport.Ident);
            MapAirportPin pin = new MapAirportPin(afa, 1000, 0, "PinMGAirport", false);
            mapManager.Pins.Add(pin);
        }        

        mapManager.Refresh();
    }
    public void Show()
    {        
        // Unity's overloaded == makes a destroyed component compare equal to null, so late calls
        // after destruction are skipped.
        if (this != null)
        {
            gameObject.SetActive(true);

            refreshActiveFlightsAsync();
            Invoke("refreshVisibleFlights", refreshVisibleInterval);
        }

    }

    public void Hide()
    {
        if (this != null)
        {
            gameObject.SetActive(false);
        }          
    }

    public bool IsVisible()
    {
       return gameObject.activeSelf;  
    }

    public void Dispose()
    {           
        CancelInvoke();
        if(m_refreshActiveFlightsRoutine!=null)
            StopCoroutine(m_refreshActiveFlightsRoutine);

        toAdd.Clear();
        indexesToRemove.Clear();

        // These lists are shared through RW_Main and are emptied for every reader.
        RW_Main.ActiveFlights.Clear();
        RW_Main.VisibleFlights.Clear();
    }


    private void ResetFlightsStatus()
    {
        for (int i = 0; i < RW_Main.Flights.Count; i++)
        {
            RW_Flight wRW_Flight = RW_Main.Flights [i];                    
            wRW_Flight.status = RW_FlightState.UNSET;
            wRW_Flight.updatedStatus = RW_FlightState.UNSET;
            wRW_Flight.ManagedTag = FlightManagedStatus.NONE;
        }
    }


    /// <summary>
    /// This will check the state of the RW_Main.Flights (and keep them in order):
    /// 
    /// -the first 1000 flights in the entire set as NotActive, Scheduled and Departing state 
    /// -the first 1000 flight in InFlight and Landed state
    /// as we keep them ordered in the arrival date we need to stop check the next one as soon as the state is
    /// different from Inflight also the operation need to be spread over
    /// several frames
    /// 
    /// </summary>
    private void refreshActiveFlightsAsync()
    {
        if(gameObject.activeSelf)
        m_refreshActiveFlightsRoutine = StartCoroutine(refreshActiveFlights());
    }

    private IEnumerator refreshActiveFlights()
    {
        // index persists across passes, so each pass continues where the last one stopped. It
        // wraps to 0 at the end of the list.
        int startIdx = index + FlightsToCheckOnRefresh;    

        while (index < Mathf.Min(startIdx,RW_Main.Flights.Count))
        {
            RW_Flight wRW_Flight = RW_Main.Flights[index];
            wRW_Flight.RefreshFlightStatus();

            // Newly INFLIGHT flights are initialized and queued for ActiveFlights. LANDED ones are
            // queued for removal from Flights, also when another check already took the change.
            if (wRW_Flight.status != wRW_Flight.updatedStatus)
            {
                if (wRW_Flight.status == RW_FlightState.INFLIGHT)
                {
                    wRW_Flight.Initialize();
                    toAdd.Add(wRW_Flight);
                }
                else
                if (wRW_Flight.status == RW_FlightState.LANDED)
                {
                    indexesToRemove.Add(index);
                }

                wRW_Flight.updatedStatus = wRW_Flight.status;
            }
            else if (wRW_Flight.status == RW_FlightState.LANDED)
            {
                indexesToRemove.Add(index);
            }
            index++;

            // The check uses the absolute index, so the first batch of a pass can be shorter than
            // 20.
            if (index % kSpreadCount == 0)
                yield return null;
        }

        OnRefreshedActiveFlights();
    }

    void OnRefreshedActiveFlights()
    {
        //Add the new ones
        RW_Main.ActiveFlights.AddRange(toAdd);

        //Remove the old ones
        for (int i = indexesToRemove.Count - 1; i >= 0; i--)
        {
            try
            {
                // Indexes were recorded in ascending order, so removing from the end keeps the
                // earlier ones valid.
                RW_Main.Flights.RemoveAt(indexesToRemove[i]);
            }
            catch { }
        }

        // ActiveFlights is scanned only when something landed in this pass. i is stepped back
        // after each removal so the shifted element is still checked.
        for (int i = 0; i < RW_Main.ActiveFlights.Count && indexesToRemove.Count > 0; i++) // indexesToRemove == 0 hence no update iss done
        {
            RW_Flight wRW_Flight = RW_Main.ActiveFlights[i];
            if (wRW_Flight.status == RW_FlightState.LANDED)
            {
                RW_Main.ActiveFlights.RemoveAt(i);
                i--;
            }
        }

        toAdd.Clear();
        indexesToRemove.Clear();

        if (RW_Main.Flight != null)
        {
            RW_Main.Flight.RefreshFlightStatus();
        }


        if (index >= RW_Main.Flights.Count)
            index = 0;


        Map_EndMove();

        // The loop ends once the object is inactive. Show restarts it.
        if (gameObject.activeSelf)
            Invoke("refreshActiveFlightsAsync", refreshActiveInterval);         
    }

    /// <summary>
    /// Counts taps at the same spot so that repeated taps cycle through overlapping hits.
    /// </summary>
    static int cicles = 0;

    class FlightSearch
    {
        public RW_Coordinate   RW_Object;
        public float     distance;

        public FlightSearch(RW_Coordinate _RW_Object, float d)
        {
            RW_Object = _RW_Object;
            distance = d;
        }
    }

    public void MapSelect(object coord)
    {
        nearAt((Vector2)coord, mapManager.MapHeightExtension / 20f);
    }

    public void nearAt(Vector2 Coordinate, float minDistance)
    {
        // If we are in contract selection phase we want to make a possible click only of Airport and not flight markers. Hence we need to check in the airport list and the visible flights    

        var activeContract = RW_Main.FlightlistAirplane.GetContractInProgress();
        // Taps are handled only in grind-only listing or when no contract is in progress.
        // Otherwise nothing happens.
        if (RW_Main.FlightlistOnlyShowGrinds || activeContract== null)
        {
            //This mean that we are in replica or single flight mode so we look in visible flights
            //the minimum distance need to be big enought so the user will reach the focus point, but if it click in a small airport inside a big one we need to se that too. Soooo:
            float minDistanceFromAirport = Mathf.Max(minDistance * .8f, 5f);          
            RW_Coordinate wRW_Coordinate = new RW_Coordinate(Coordinate);
            if (wRW_Coordinate - lastPoint > minDistanceFromAirport || lastGroupDistance != minDistanceFromAirport)
            {
                // A tap far from the last one, or at a changed radius, restarts the cycle. The
                // increment below brings it to 0.
                cicles = -1;
            }
            lastPoint = wRW_Coordinate;
            lastGroupDistance = minDistanceFromAirport;

    
            float distance = minDistance;
            List<FlightSearch> foundList = new List<FlightSearch>();


            //First we check if there are suiteble Airport we can click on
            foreach (RW_Airport RW_Airport in RW_Main.ManagedAirports)
            {
                float dist = wRW_Coordinate - RW_Airport;

                // While distance is above the airport radius, a closer hit replaces the list;
                // after that, every hit inside the radius is added. Example with radius 16 and
                // minDistance 20: a hit at 18 gives [A]. A hit at 10 gives [B], and distance
                // becomes 16. A hit at 12 gives [B, C].
                if (dist <= distance)
                {
                    if(distance > minDistanceFromAirport)
                        foundList = new List<FlightSearch>();
                    foundList.Add(new FlightSearch(RW_Airport, dist));
                    distance = Mathf.Max(dist,minDistanceFromAirport);
                }
            }
            
                        
            // Flights are checked only when no managed airport was hit, so airports take priority.
            if(foundList.Count == 0)
            foreach (RW_Flight RW_Flight in RW_Main.VisibleFlights)
            {
                float dist = wRW_Coordinate - RW_Flight;

                if (dist <= distance)
                {
                    if (distance > minDistanceFromAirport)
                        foundList = new List<FlightSearch>();
                    foundList.Add(new FlightSearch(RW_Flight, dist));
                    distance = Mathf.Max(dist, minDistanceFromAirport);
                }
            }

            cicles++;

            if (foundList.Count == 0)
            {
                if (MapListManager.gameObject.activeSelf)
                {
                    MapListManager.Hide();
                }
                RW_Main.Flight = null;
                RW_Main.Airport = null;
                RW_Main.Flight = null;
            }
            else {
                // Repeated taps at the same spot step through the candidates in turn.
                var selectedObj = foundList[cicles % foundList.Count].RW_Object;

                if (selectedObj is RW_Flight)
                {
                    RW_Main.Flight = selectedObj as RW_Flight;
                    RW_Main.Airport = null;
                    MapListManager.HandleSingleFlightClick(RW_Main.Flight);
                }
                else if (selectedObj is RW_Airport)
                {
                    RW_Main.Airport = null;
                    RW_Main.Flight = null;
                    var selectedAirport = selectedObj as RW_Airport;

                    //if we have an active contract and this airport is in the acitve contract airport hub, let the airport be selectable
                    if (activeContract == null || (activeContract != null && activeContract.AirportHubID == selectedAirport.Ident))
                        RW_Main.Airport = selectedAirport;

                    // The click is forwarded even when a contract keeps the airport from becoming
                    // the selection.
                    MapListManager.HandleAirportClick(selectedAirport);
                }
            }


        }               

    }




    RW_Coordinate lastPoint = new RW_Coordinate(new Vector2(-180,-180));
    /// <summary>
    /// Any real radius is at least 5, so the first tap never matches -1 and always starts a new
    /// cycle.
    /// </summary>
    float lastGroupDistance = -1;

    public void refreshVisibleFlights()
    {
        if (indexV > RW_Main.VisibleFlights.Count)
            indexV = 0;


        // Each call checks one flight plus a tenth of the list. Example: 250 visible flights give
        // 26 per call.
        int iterationEnd = Mathf.Min(indexV + 1 + Mathf.FloorToInt(RW_Main.VisibleFlights.Count / 10f),RW_Main.VisibleFlights.Count);

        int removed = 0;

        while (indexV < iterationEnd)
        {
            RW_Flight wRW_Flight = RW_Main.VisibleFlights[indexV];

            wRW_Flight.RefreshFlightStatus();             

            if (wRW_Flight.status != wRW_Flight.updatedStatus)
            {
                wRW_Flight.updatedStatus = wRW_Flight.status;
                if (wRW_Flight.status == RW_FlightState.LANDED)
                {
                    removed++;
                }
            }
            indexV++;
        }

        indexV-=removed;

        if (indexV >= RW_Main.VisibleFlights.Count)
            indexV = 0;


        // DontRequireReceiver lets pins without an AirplanesChanged handler ignore the message.
        mapManager.PinsHolder.BroadcastMessage("AirplanesChanged", SendMessageOptions.DontRequireReceiver);

        Map_EndMove();

        if (gameObject.activeSelf && refreshVisible)
            Invoke("refreshVisibleFlights", refreshVisibleInterval);

    }

    /// <summary>
    /// Rebuilds VisibleFlights from the active flights inside the map, in ActiveFlights order,
    /// capped at limit.
    /// </summary>
    void Map_EndMove()
    {
        RW_Main.VisibleFlights.Clear();

        if (RW_Main.ActiveFlights.Count > 0)
        {
            int count = 0;
            foreach (RW_Flight wRW_Flight in RW_Main.ActiveFlights)
            {
                if (mapManager.IsInMap(wRW_Flight.Latitude, wRW_Flight.Longitude))
                {
                    RW_Main.VisibleFlights.Add(wRW_Flight);
                    count++;
                    if (count >= limit)
                        break;
                }
            }
        }
    }
    #endregion //'METHODS'
}
