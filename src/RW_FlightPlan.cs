/*
 * Keeps a flight plan as two lists: the targets that were chosen, and the route points flown
 * between them. Each added target is appended to the points, and a leg of 300 km or more
 * (MinimumOrthodromicKmDistance) is split recursively at its great-circle midpoint, snapped to the
 * nearest loaded waypoint or to a generated GPS point. TotalDistance is summed over the targets
 * only. Plans are saved and restored as a semicolon-separated ident string in PlayerPrefs, and
 * LoadFlight fills both lists from an existing flight instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RW_FlightPlan
{
    public float TotalDistance;
    /// <summary>
    /// Expanded route in flying order, including inserted intermediate waypoints.
    /// </summary>
    private List<RW_Waypoint> points = new List<RW_Waypoint>();
    /// <summary>
    /// Waypoints added through AddTarget or loading; ReRouteAll rebuilds points from these.
    /// </summary>
    private List<RW_Waypoint> targets = new List<RW_Waypoint>();
    /// <summary>
    /// Kilometres; multiplied by 1000 before comparing with distances in meters, so 300 means legs
    /// of 300000 m or more are split.
    /// </summary>
    public float MinimumOrthodromicKmDistance = 300;

    public List<RW_Waypoint> Points
    {
        get { return this.points; }
    }

    public List<RW_Waypoint> Targets
    {
        get { return this.targets; }
    }

    /// <summary>
    /// Removes the first target with this ident and rebuilds the whole route; the loop returns
    /// right after Remove, so enumeration does not continue over the changed list.
    /// </summary>
    public bool RemoveAirport(string ident)
    {
        foreach (RW_Airport apt in this.targets)
        {
            if (apt.Ident == ident)
            {
                this.targets.Remove(apt);
                this.ReRouteAll();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns "IDENT METAR" for the first route point when it is an airport with weather,
    /// otherwise an empty string; reading CurrentWeather may trigger the nearest-weather lookup.
    /// </summary>
    public string GetOriginMetar()
    {
        string met = string.Empty;
        if (this.Points.Count > 0)
        {
            if (this.Points[0].isAirport)
            {
                var apt = this.Points[0] as RW_Airport;
                if (apt != null)
                {
                    if (apt.CurrentWeather != null)
                    {
                        met = apt.Ident + " " + apt.CurrentWeather.Metar;
                    }
                }
            }
        }

        return met;
    }

    /// <summary>
    /// Same as GetOriginMetar, for the last route point.
    /// </summary>
    public string GetDestinationMetar()
    {
        string met = string.Empty;
        if (this.Points.Count > 0)
        {
            if (this.Points[this.Points.Count - 1].isAirport)
            {
                var apt = this.Points[this.Points.Count - 1] as RW_Airport;
                if (apt != null)
                {
                    if (apt.CurrentWeather != null)
                    {
                        met = apt.Ident + " " + apt.CurrentWeather.Metar;
                    }
                }
            }
        }

        return met;
    }

    /// <summary>
    /// Falls back to RW_Weather.GetFromSettings() when the plan is empty, the first point is not an
    /// airport or it has no weather; GetDestinationWeather does the same for the last point.
    /// </summary>
    public RW_Weather GetOriginWeather()
    {
        if (this.Points.Count > 0)
        {
            if (this.Points[0].isAirport)
            {
                var apt = this.Points[0] as RW_Airport;
                if (apt != null)
                {
                    if (apt.CurrentWeather != null)
                    {
                        return apt.CurrentWeather;
                    }
                }
            }
        }

        return RW_Weather.GetFromSettings();
    }

    public RW_Weather GetDestinationWeather()
    {
        if (this.Points.Count > 0)
        {
            if (this.Points[this.Points.Count - 1].isAirport)
            {
                var apt = this.Points[this.Points.Count - 1] as RW_Airport;
                if (apt != null)
                {
                    if (apt.CurrentWeather != null)
                    {
                        return apt.CurrentWeather;
                    }
                }
            }
        }

        return RW_Weather.GetFromSettings();
    }

    public void Reset()
    {
        // New lists rather than Clear(), so a list obtained earlier from Points or Targets keeps
        // its old contents.
        this.targets = new List<RW_Waypoint>();
        this.points = new List<RW_Waypoint>();
        this.recalculateDistance();
    }

    public void AddTarget(RW_Waypoint target)
    {
        if (target == null)
        {
            return;
        }

        this.targets.Add(target);
        this.AddTargetToRoutePoints(target);
        this.recalculateDistance();
    }

    public void ReRouteAll()
    {
        this.points = new List<RW_Waypoint>();
        foreach (RW_Waypoint target in this.targets)
        {
            this.AddTargetToRoutePoints(target);
        }

        this.recalculateDistance();
    }

    /// <summary>
    /// A leg from the last point to target that is 300 km or longer first gets the waypoint nearest
    /// its great-circle midpoint inserted, which may itself be split again, then target is retried
    /// from that waypoint. For example a 700 km leg gets a point near 350 km, the two half-legs are
    /// split again near 175 km, leaving about four legs.
    /// </summary>
    private void AddTargetToRoutePoints(RW_Waypoint target)
    {
        if (this.points.Count == 0)
        {
            this.addRoutePoint(target);
        }
        else
        {
            var lastPoint = this.points[this.points.Count - 1];
            var distance = lastPoint - target; // meters

            if (distance < this.MinimumOrthodromicKmDistance * 1000)
            {
                this.addRoutePoint(target);
            }
            else
            {
                var mid = CalculateOrthodromicMidPoint(lastPoint.Coordinate, target.Coordinate);
                this.AddTargetToRoutePoints(this.GetNearestRoutePoint(mid));
                this.AddTargetToRoutePoints(target);
            }
        }
    }

    /// <summary>
    /// Sums distances between consecutive targets, not the expanded points; the first pass pairs
    /// targets[0] with itself.
    /// </summary>
    private void recalculateDistance()
    {
        this.TotalDistance = 0;

        if (this.targets.Count == 0)
        {
            return;
        }

        var prevWp = this.targets[0];
        for (int i = 0; i < this.targets.Count; i++)
        {
            this.TotalDistance += prevWp - this.targets[i];
            prevWp = this.targets[i];
        }
    }

    /// <summary>
    /// Searches only the waypoint grid cell given by the coordinate's QuadroX and QuadroY, loaded
    /// through RW_Main.LoadWaypoints; if none is found a synthetic waypoint is created at the
    /// coordinate, e.g. with 7 points so far uid GPSROUTE__7 and ident R007.
    /// </summary>
    private RW_Waypoint GetNearestRoutePoint(RW_Coordinate Coordinate)
    {
        List<RW_Waypoint> loaded = null;
        int lastQuadroX = -1;
        int lastQuadroY = -1;

        var qx = Coordinate.QuadroX;
        var qy = Coordinate.QuadroY;

        if (loaded == null || qx != lastQuadroX || qy != lastQuadroY)
        {
            loaded = RW_Main.LoadWaypoints(qx, qy);
        }

        float currentDistance = 100000000f;
        RW_Waypoint foundNearest = null;
        foreach (var item in loaded)
        {
            var distance = item - Coordinate;
            if (distance < currentDistance)
            {
                currentDistance = distance;
                foundNearest = item;
            }
        }

        if (foundNearest != null)
        {
            return foundNearest;
        }

        return new RW_Waypoint("GPSROUTE__" + this.points.Count, "R" + StringExt.Format("{0:000}", this.points.Count), "D", Coordinate);
    }

    /// <summary>
    /// Generated GPS points are renumbered to the index they take in points, so one created while 7
    /// points existed but added at index 8 becomes GPSROUTE__8 and R008.
    /// </summary>
    private void addRoutePoint(RW_Waypoint routePoint)
    {
        if (routePoint.uid.StartsWith("GPSROUTE__"))
        {
            routePoint.uid = "GPSROUTE__" + this.points.Count; // Use sequential uid, so route is correctly sorted in routing list.
            routePoint.Ident = "R" + StringExt.Format("{0:000}", this.points.Count);
        }

        this.points.Add(routePoint);
    }

    /// <summary>
    /// Each target ident followed by a semicolon, e.g. two targets give "AAAA;BBBB;"; the trailing
    /// empty entry is skipped by LoadData.
    /// </summary>
    public string SerializeData()
    {
        string data = string.Empty;
        foreach (var item in this.targets)
        {
            data += item.Ident + ";";
        }

        return data;
    }

    /// <summary>
    /// Same format as SerializeData, stored under the PlayerPrefs key FlyPlan and written to disk
    /// at once by PlayerPrefs.Save.
    /// </summary>
    public void SaveData()
    {
        string data = string.Empty;
        foreach (var item in this.targets)
        {
            data += item.Ident + ";";
        }

        PlayerPrefs.SetString("FlyPlan", data);
        PlayerPrefs.Save();
    }

    public bool LoadData()
    {
        // With no saved plan GetString returns null and the overload returns false without
        // touching the current plan.
        return this.LoadData(PlayerPrefs.GetString("FlyPlan", null));
    }

    /// <summary>
    /// Both lists are cleared before parsing, so a false return for an unknown ident leaves only
    /// the targets resolved before it. Each ident is resolved with RW_Main.GetAirport and added
    /// through AddTarget, which extends the route and updates TotalDistance; an exception is logged
    /// and also gives false.
    /// </summary>
    public bool LoadData(string data)
    {
        if (!string.IsNullOrEmpty(data))
        {
            try
            {
                this.targets = new List<RW_Waypoint>();
                this.points = new List<RW_Waypoint>();

                string[] wp = data.Split(';');
                foreach (var item in wp)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        var apt = RW_Main.GetAirport(item);
                        if (apt == null)
                        { return false; }

                        this.AddTarget(apt);
                    }
                }

            }
            catch (Exception ex) { Debug.Log(ex.ToString()); return false; }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the Orthodromic Mid Point between point1 and point2. X is longitude, Y is latitude.
    /// </summary>
    /// <param name="point1"></param>
    /// <param name="point2"></param>
    public static RW_Coordinate CalculateOrthodromicMidPoint(Vector2 point1, Vector2 point2)
    {
        var lat1 = point1.y * Mathf.Deg2Rad;
        var lat2 = point2.y * Mathf.Deg2Rad;
        var lon1 = point1.x * Mathf.Deg2Rad;
        var lon2 = point2.x * Mathf.Deg2Rad;

        // Great-circle midpoint, e.g. (lon 0, lat 0) and (lon 90, lat 0) give bx 0 and by 1, so
        // lat3 = atan2(0, √2) = 0 and lon3 = atan2(1, 1) = 45°, the midpoint (45, 0).
        var bx = Mathf.Cos(lat2) * Mathf.Cos(lon2 - lon1);
        var by = Mathf.Cos(lat2) * Mathf.Sin(lon2 - lon1);

        var lat3 = Mathf.Atan2(Mathf.Sin(lat1) + Mathf.Sin(lat2), Mathf.Sqrt((Mathf.Cos(lat1) + bx) * (Mathf.Cos(lat1) + bx) + by * by));
        var lon3 = lon1 + Mathf.Atan2(by, Mathf.Cos(lat1) + bx);

        // Longitude is brought back into -180..180; latitude from this atan2 already lies in
        // -90..90 because its second argument is a non-negative square root.
        float flon = ((lon3 * Mathf.Rad2Deg));
        if (flon < -180)
            flon += 360;

        if (flon > 180)
            flon -= 360;

        float flat = ((lat3) * Mathf.Rad2Deg);
        return new RW_Coordinate(flon, flat);
    }

    /// <summary>
    /// Targets become only departure and arrival; FlightPath must be non-empty, since its first and
    /// last entries are then replaced by the airport objects. TotalDistance is not recomputed here.
    /// </summary>
    public void LoadFlight(RW_Flight flight)
    {
        this.targets = new List<RW_Waypoint>();
        this.points = new List<RW_Waypoint>();

        this.targets.Add(flight.departureAirport);
        this.targets.Add(flight.arrivalAirport);

        foreach (var item in flight.FlightPath)
        {
            points.Add(item);
        }

        this.points[0] = flight.departureAirport;
        this.points[this.points.Count - 1] = flight.arrivalAirport;
    }
}
