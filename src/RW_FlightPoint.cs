/*
 * Waypoint carrying flight-plan data: distance, time, altitude, speed, procedure flag and airport.
 * Coordinate-based constructors mark the point as type "D". Copying from a waypoint keeps its
 * type, Ident and uid.
 */
using UnityEngine;

public class RW_FlightPoint : RW_Waypoint
{
	public float FlightDistance;

	public float FlightTime;

	public float Altitude;

	public float Speed;

	public bool IsProcedure;

	public RW_Airport Airport;

	public RW_FlightPoint()
	{
	}

	public RW_FlightPoint(Vector2 coordinate)
	{
		Coordinate = coordinate;
		Type = "D";
	}

	/// <summary>
	/// Longitude comes first in this parameter order.
	/// </summary>
	public RW_FlightPoint(float _Longitude, float _Latitude)
	{
		Longitude = _Longitude;
		Latitude = _Latitude;
		Type = "D";
	}

	public RW_FlightPoint(RW_Coordinate coordinate)
	{
		Longitude = coordinate.Longitude;
		Latitude = coordinate.Latitude;
		Type = "D";
	}

	public RW_FlightPoint(RW_Waypoint waypoint)
	{
		Latitude = waypoint.Latitude;
		Longitude = waypoint.Longitude;
		Type = waypoint.Type;
		Ident = waypoint.Ident;
		uid = waypoint.uid;
	}
}
