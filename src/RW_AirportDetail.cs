/*
 * Defines serializable airport procedure data. An asset holds an airport's identifier, elevation,
 * approach, RW_Star and RW_Sid lists and runway lists, together with the point, transition and
 * procedure types nested inside them. RW_ProcedurePoint wraps a waypoint with altitude and speed.
 * Its constructors can build the waypoint from an identifier and coordinates, converting feet and
 * knots to metres and metres per second.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stored as a Unity asset; the two exclusion strings start empty rather than null.
/// </summary>
public class RW_AirportDetail : ScriptableObject { 
    public string Ident;
    public List<RW_Approach> ApproachList;
    public List<RW_Star> StarList;
    public List<RW_Sid> SidList;
    public List<RW_Proc> LandingRunwayList;
    public List<RW_Proc> TakeoffRunwayList;
    public List<string> ActiveLandingRunwayList;
    public List<string> ActiveTakeoffRunwayList;
    public float Elevation;
    public string LandingExclusions = string.Empty;
    public string TakeoffExclusions = string.Empty;
}

[System.Serializable]
public class RW_Proc {
	public string Runway;
	public List<RW_Waypoint> BorderWPList;
}

[System.Serializable]
public class RW_Approach {
	public string Name;
	public string Runway;
	public List<RW_ProcedurePoint> ProcedurePoints;
	public List<RW_Transition> Transitions;
}

[System.Serializable]
public class RW_Star {
	public string Name;
	public string Runways;
	public bool EndInVector;
	public List<RW_ProcedurePoint> ProcedurePoints;
}

[System.Serializable]
public class RW_Transition {
	public string Name;
	public List<RW_ProcedurePoint> ProcedurePoints;
}

[System.Serializable]
public class RW_Sid {
	public string Name;
	public string Runways;
	public List<RW_ProcedurePoint> ProcedurePoints;
	public List<RW_Transition> Transitions;
}

[System.Serializable]
public class RW_ProcedurePoint {
    public RW_Waypoint Waypoint;
	public float Altitude;
	public float Speed;

    public float CAltitude;
    public float CSpeed;

    /// <summary>
    /// This constructor leaves Altitude and Speed at 0, while the other constructors use -1 when no
    /// values are given.
    /// </summary>
    public RW_ProcedurePoint() { }

    public RW_ProcedurePoint(RW_Waypoint waypoint) {
        this.Waypoint = waypoint;
        Altitude = -1f;
        Speed = -1f;
    }

    public RW_ProcedurePoint(RW_Waypoint waypoint, float altitude, float speed) {
        this.Waypoint = waypoint;
        Altitude = altitude;
        Speed = speed;
    }

    /// <summary>
    /// Coordinates go to RW_Coordinate longitude first, then latitude, and every waypoint built
    /// here uses ident for both of its first two arguments.
    /// </summary>
    public RW_ProcedurePoint(string ident, float latitude, float longitude) {
        Waypoint = new RW_Waypoint(ident, ident, "D", new RW_Coordinate(longitude, latitude));
        Altitude = -1f;
        Speed = -1f;
    }

    public RW_ProcedurePoint(string ident, string latitude, string longitude) {
        Waypoint = new RW_Waypoint(ident, ident, "D", new RW_Coordinate(compute_degrees(longitude), compute_degrees(latitude)));
        Altitude = -1f;
        Speed = -1f;
    }

    public RW_ProcedurePoint(string ident, float latitude, float longitude, float altitude, float speed) {
        Waypoint = new RW_Waypoint(ident, ident, "D", new RW_Coordinate(longitude, latitude));
        // Converts feet to metres and knots to metres per second: 10000 ft gives 3048, and 250 kt
        // gives about 128.6.
        Altitude = altitude * 0.3048f;
        Speed = speed * 0.514444f;
    }

    public RW_ProcedurePoint(string ident, string latitude, string longitude, float altitude, float speed) {
        Waypoint = new RW_Waypoint(ident, ident, "D", new RW_Coordinate(compute_degrees(longitude), compute_degrees(latitude)));
        Altitude = altitude * 0.3048f;
        Speed = speed * 0.514444f;
    }

    /// <summary>
    /// Parses text of the form degrees;minutes, so "40;30" gives 40 + 30/60 = 40.5. A string
    /// without a semicolon makes the [1] index throw, and float.Parse follows the current culture.
    /// </summary>
    private float compute_degrees(string coordinate_str) {
        float degrees = float.Parse(coordinate_str.Split(';')[0]);
        float minutes = float.Parse(coordinate_str.Split(';')[1]);
        return degrees + (minutes / 60);
    }
}
