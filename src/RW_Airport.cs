/*
 * An airport waypoint that holds catalogue data, looks up its nearest weather on demand and, after
 * LoadDetail has loaded its detail asset from Resources, chooses arrival and departure procedures.
 * Route lookup runs in two steps: the coordinate overloads of GetLandingRoute and GetTakeoffRoute
 * pick the closest non-excluded border waypoint of the assigned runway, then pass its ident to the
 * string overloads, which match STAR/approach/transition or SID/transition chains against it.
 * Without a prior LoadDetail the coordinate overloads return an empty route. ILS objects for the
 * airport's runways come from the shared RW_ILS.AllILSs registry and are cached as a main ILS and
 * a second one, on another runway where one exists, returned by GetruntimeILSTakeoffAI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[Serializable]
public class RW_Airport : RW_Waypoint
{
    public string Name = string.Empty;
    public string IataCode = string.Empty;
    public string Continent = string.Empty;
    public string Country = string.Empty;
    public string City = string.Empty;
    public float Lenght;
    public float Orientation;
    /// <summary>
    /// Overwritten with the detail asset's elevation when LoadDetail finds one.
    /// </summary>
    public float Elevation;
    public bool IsImplemented;
    /// <summary>
    /// Set to true only by LoadDetail when the detail asset exists; not serialized, so a
    /// deserialized airport starts unmanaged and the coordinate route lookups return empty routes
    /// until LoadDetail runs again.
    /// </summary>
    [NonSerialized]
    public bool IsManaged;
    /// <summary>
    /// Filled lazily by CurrentWeather; null until first read or set.
    /// </summary>
    private RW_Weather _currentWeather;
    /// <summary>
    /// Not serialized and filled only by LoadDetail.
    /// </summary>
    [NonSerialized]
    public RW_AirportDetail AirportDetail;
    /// <summary>
    /// Border waypoint idents skipped by the coordinate-based route lookups; split from
    /// comma-separated text in LoadDetail and null before it.
    /// </summary>
    private string[] LandingExclusions;
    private string[] TakeoffExclusions;
    /// <summary>
    /// Cached results of evaluateRuntimeIls; both are set in the same pass, so once an ILS has been
    /// found neither getter evaluates again.
    /// </summary>
    private RW_ILS runtimeIls;
    private RW_ILS runtimeIlsTakeoffAI;

    public RW_Airport()
    {

    }

    /// <summary>
    /// The other catalogue fields keep their empty-string defaults.
    /// </summary>
    public RW_Airport(string ident, string iata)
    {
        this.Ident = ident;
        this.IataCode = iata;
    }

    public RW_Weather CurrentWeather
    {
        // The nearest weather is looked up once and cached; if the lookup yields null, the next
        // read tries again. A non-null value assigned through the setter is kept and not replaced
        // by the lookup.
        get
        {
            if (this._currentWeather == null)
            {
                this._currentWeather = RW_Main.GetNearestWeather(this.Latitude, this.Longitude);
            }

            return this._currentWeather;
        }
        set
        {
            this._currentWeather = value;
        }
    }

    public string MenuDescription
    {
        // Name followed by bold IATA/Ident using Unity rich-text tags, e.g. "Name
        // <b>XYZ/ABCD</b>".
        get
        {
            return StringExt.Format("{0} <b>{1}/{2}</b>", this.Name, this.IataCode, this.Ident);
        }
    }

    public override string ToString()
    {
        // Placeholders are out of argument order, so the text reads uid, Ident, Continent,
        // Country, City, Name, Latitude, Longitude.
        return StringExt.Format("[RW_Airport {0} {1} {5} {6} {7} {2} {3} {4}]", this.uid, this.Ident, this.Name, this.Latitude, this.Longitude, this.Continent, this.Country, this.City);
    }

    /// <summary>
    /// -1 marks the hash as not yet computed.
    /// </summary>
    int IdentHC = -1;
    /// <summary>
    /// The hash depends only on Ident and is cached at first call, so changing Ident later keeps
    /// the old hash; an Ident whose hash is exactly -1 is recomputed on every call.
    /// </summary>
    public override int GetHashCode()
    {
        if (this.IdentHC == -1)
        {
            this.IdentHC = this.Ident.GetHashCode();
        }

        return IdentHC;
    }

    /// <summary>
    /// Carrega os detalhes deste Airport:
    /// Frequencias, ILS, Taxi Points, etc.
    /// Quando maior o número de Aeroportos com detalhes, mais
    /// recursos de memória RAM ela utiliza.
    /// </summary>
    public void LoadDetail()
    {
        // The as cast yields null when the asset is missing or of another type; the airport then
        // stays unmanaged and its fields are unchanged.
        this.AirportDetail = Resources.Load(StringExt.Format("rworld/airac/{0}", this.Ident)) as RW_AirportDetail;
        if (this.AirportDetail != null)
        {
            this.Elevation = this.AirportDetail.Elevation;
            // Split keeps empty entries and surrounding spaces, so an empty exclusion string gives
            // one empty ident.
            this.LandingExclusions = this.AirportDetail.LandingExclusions.Split(',');
            this.TakeoffExclusions = this.AirportDetail.TakeoffExclusions.Split(',');
            this.IsManaged = true;
        }
    }

    /// <summary>
    /// Takes the runway procedure whose Runway equals assignedRunway exactly, chooses its nearest
    /// border waypoint not listed in LandingExclusions, and resolves the route through the string
    /// overload. Returns an empty RW_Route when the airport is unmanaged, the runway is unknown or
    /// every border waypoint is excluded.
    /// </summary>
    public RW_Route GetLandingRoute(RW_Coordinate coords, string assignedRunway)
    {
        RW_Route foundRoute = new RW_Route();

        if (this.AirportDetail == null || !this.IsManaged)
        {
            return foundRoute;
        }

        // Starting minimum: only waypoints closer than this can be selected, and on equal
        // distances the earlier one in BorderWPList wins.
        float max = 100000000F;
        string FoundSelectedFix = string.Empty;
        RW_Proc choosenRunway = this.AirportDetail.LandingRunwayList.FirstOrDefault((RW_Proc a) => { return a.Runway == assignedRunway; });
        if (choosenRunway != null)
        {
            foreach (RW_Waypoint wp in choosenRunway.BorderWPList)
            {
                if (!this.LandingExclusions.Contains(wp.Ident))
                {
                    var currentDistance = coords - wp;
                    if (currentDistance < max)
                    {
                        max = currentDistance;
                        FoundSelectedFix = wp.Ident;
                    }
                }
            }

            if (string.IsNullOrEmpty(FoundSelectedFix))
            {
                return foundRoute;
            }

            return this.GetLandingRoute(FoundSelectedFix, assignedRunway);
        }

        return foundRoute;
    }

    /// <summary>
    /// Requires AirportDetail to be loaded. For each approach on assignedRunway, in list order,
    /// three passes run before the next approach is tried: first a STAR serving the runway (or
    /// listing "All") that starts at entrypoint and ends where a non-empty approach transition
    /// begins, giving Star, Approach and ApproachTransition; then an EndInVector STAR starting at
    /// entrypoint; then any other STAR starting at entrypoint, both without a transition. With no
    /// match the route stays empty.
    /// </summary>
    public RW_Route GetLandingRoute(string entrypoint, string assignedRunway)
    {
        RW_Route foundRoute = new RW_Route();

        foreach (var approach in this.AirportDetail.ApproachList)
        {
            if (approach.Runway == assignedRunway)
            {
                foreach (var transition in approach.Transitions)
                {
                    // Transitions without points cannot be chained, because First() below needs at
                    // least one.
                    if (transition.ProcedurePoints.Count > 0)
                    {
                        foreach (var star in this.AirportDetail.StarList)
                        {
                            if (star.Runways.Contains(approach.Runway) || star.Runways.Contains("All"))
                            {
                                // First() and Last() throw on an empty point list, so STARs
                                // with no procedure points are skipped.
                                if (star.ProcedurePoints.Count > 0 &&
                                    star.ProcedurePoints.Last().Waypoint.Ident == transition.ProcedurePoints.First().Waypoint.Ident &&
                                    star.ProcedurePoints.First().Waypoint.Ident == entrypoint)
                                {
                                    // For example STAR points ABC..XYZ, entrypoint ABC and a
                                    // transition whose first point is XYZ join into one continuous
                                    // chain.
                                    foundRoute.Star = star;
                                    foundRoute.Approach = approach;
                                    foundRoute.ApproachTransition = transition;
                                    return foundRoute;
                                }
                            }
                        }
                    }
                }

                //if no star is suitable for runway, assume a EndInVector Star
                foreach (var star in this.AirportDetail.StarList)
                {
                    if (star.Runways.Contains(approach.Runway) || star.Runways.Contains("All"))
                    {
                        if (star.EndInVector && star.ProcedurePoints.Count > 0 && star.ProcedurePoints.First().Waypoint.Ident == entrypoint)
                        {
                            foundRoute.Star = star;
                            foundRoute.Approach = approach;
                            foundRoute.ApproachTransition = null;
                            return foundRoute;
                        }
                    }
                }

                //if no suitable EndInVector star is found, take first star with entrypoint
                foreach (var star in this.AirportDetail.StarList)
                {
                    if (star.Runways.Contains(approach.Runway) || star.Runways.Contains("All"))
                    {
                        if (!star.EndInVector && star.ProcedurePoints.Count > 0 && star.ProcedurePoints.First().Waypoint.Ident == entrypoint)
                        {
                            foundRoute.Star = star;
                            foundRoute.Approach = approach;
                            foundRoute.ApproachTransition = null;
                            return foundRoute;
                        }
                    }
                }
            }
        }

        return foundRoute;
    }

    /// <summary>
    /// Same nearest-border-waypoint choice as the landing overload, but TakeoffExclusions applies
    /// and the runway procedure matches when its Runway contains assignedRunway as a substring, so
    /// "27" also matches "27L"; the first match in TakeoffRunwayList is used.
    /// </summary>
    public RW_Route GetTakeoffRoute(RW_Coordinate coords, string assignedRunway)
    {
        RW_Route foundRoute = new RW_Route();

        if (this.AirportDetail == null || !this.IsManaged)
        {
            return foundRoute;
        }

        float max = 100000000F;
        string FoundSelectedFix = string.Empty;
        RW_Proc choosenRunway = this.AirportDetail.TakeoffRunwayList.FirstOrDefault((RW_Proc a) => { return a.Runway.Contains(assignedRunway); });
        if (choosenRunway != null)
        {
            foreach (RW_Waypoint wp in choosenRunway.BorderWPList)
            {
                if (!this.TakeoffExclusions.Contains(wp.Ident))
                {
                    var currentDistance = coords - wp;
                    if (currentDistance < max)
                    {
                        max = currentDistance;
                        FoundSelectedFix = wp.Ident;
                    }
                }
            }

            if (string.IsNullOrEmpty(FoundSelectedFix))
            {
                return foundRoute;
            }

            return this.GetTakeoffRoute(FoundSelectedFix, assignedRunway);
        }

        return foundRoute;
    }

    /// <summary>
    /// Requires AirportDetail to be loaded. Among SIDs whose Runways contains assignedRunway, a SID
    /// without transitions matches when its own last point is exitpoint; a SID with transitions
    /// matches only through a transition whose last point is exitpoint, and its own last point is
    /// not checked. The first match in SidList order is returned, otherwise an empty route.
    /// </summary>
    public RW_Route GetTakeoffRoute(string exitpoint, string assignedRunway)
    {
        RW_Route foundRoute = new RW_Route();

        foreach (var sid in this.AirportDetail.SidList)
        {
            if (sid.Runways.Contains(assignedRunway))
            {
                // Empty SIDs are skipped because Last() throws on an empty list.
                if (sid.ProcedurePoints.Count == 0)
                {
                    continue;
                }

                if (sid.Transitions.Count == 0 && sid.ProcedurePoints.Last().Waypoint.Ident == exitpoint)
                {
                    foundRoute.Sid = sid;
                    foundRoute.SidTransition = null;
                    return foundRoute;
                }
                else
                {
                    foreach (var transition in sid.Transitions)
                    {
                        if (transition.ProcedurePoints.Last().Waypoint.Ident == exitpoint)
                        {
                            foundRoute.Sid = sid;
                            foundRoute.SidTransition = transition;
                            return foundRoute;
                        }
                    }
                }
            }
        }

        return foundRoute;
    }

    /// <summary>
    /// Stays null, and is evaluated again on each call, while no registered ILS matches this
    /// airport.
    /// </summary>
    public RW_ILS GetruntimeILS()
    {
        if (this.runtimeIls == null)
        {
            this.evaluateRuntimeIls();
        }

        return this.runtimeIls;
    }

    public RW_ILS GetruntimeILSTakeoffAI()
    {
        if (this.runtimeIlsTakeoffAI == null)
        {
            this.evaluateRuntimeIls();
        }

        return this.runtimeIlsTakeoffAI;
    }

    /// <summary>
    /// Collects registered ILS objects whose ILS_ID contains this airport's Ident, orders them by
    /// runwayIndex and takes the lowest index. When the current activity has a flight, includes a
    /// landing and this airport is its arrival airport, the ILS is instead drawn at random;
    /// Random.Range with int bounds excludes the maximum, so with 3 entries the index is 0, 1 or 2.
    /// </summary>
    private void evaluateRuntimeIls()
    {
        List<RW_ILS> ListILS = RW_ILS.AllILSs.Where(a => a.ILS_ID.Contains(this.Ident)).OrderBy(a => a.runwayIndex).ToList();

        if (ListILS.Count > 0)
        {
            this.runtimeIls = ListILS[0];
            if (RW_Main.Activity != null && RW_Main.Activity.Flight != null)
            {
                if (RW_FlightActivityEnum.HasLanding(RW_Main.Activity.Type))
                {
                    if (this == RW_Main.Activity.Flight.arrivalAirport)
                    {
                        this.runtimeIls = ListILS[UnityEngine.Random.Range(0, ListILS.Count)];
                    }
                }
            }


            // The takeoff AI ILS is the first entry in registry order, not sorted, on a different
            // runwayIndex; with a single runway it shares the main ILS.
            ListILS = RW_ILS.AllILSs.Where(a => a.ILS_ID.Contains(this.Ident) && a.runwayIndex != runtimeIls.runwayIndex).ToList();

            if (ListILS.Count > 0)
            {
                this.runtimeIlsTakeoffAI = ListILS[0];
            }
            else
            {
                this.runtimeIlsTakeoffAI = this.runtimeIls;
            }
        }
    }
}
