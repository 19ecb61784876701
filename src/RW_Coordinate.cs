/*
 * Stores a latitude/longitude pair in degrees and does spherical-earth math on it: haversine
 * distances, initial bearing, moving a point by meters or along a bearing, and conversion to and
 * from a grid of integer cells. The translate methods return new instances, except
 * TranslateMeters, which copies AddMeters' result back into this object. AddMeters moves east-west
 * first and then north-south from the shifted point. The subtraction operator is the distance
 * routine that Distance and ActualDistance use, and the string methods only format the stored
 * degrees.
 */
using UnityEngine;

[System.Serializable] 
public class RW_Coordinate
{
	public float Latitude;
	public float Longitude;
	public RW_Coordinate()
	{
	}
	public RW_Coordinate(RW_Coordinate coordinate)
	{
		Longitude = coordinate.Longitude;
		Latitude = coordinate.Latitude;
	}
	public RW_Coordinate(Vector2 coordinate)
	{
		Coordinate = coordinate;
	}
	public RW_Coordinate(float _Longitude, float _Latitude)
	{
		Longitude = _Longitude;
		Latitude = _Latitude;
	}
	/// <summary>
	/// Starts at the given point, then shifts it dx meters east and dy meters north through
	/// TranslateMeters; negative values go west or south.
	/// </summary>
	public RW_Coordinate(float _Longitude, float _Latitude, float dx, float dy)
	{
		Longitude = _Longitude;
		Latitude = _Latitude;
		TranslateMeters(dx, dy);
	}
	/// <summary>
	/// Reverses QuadroX and QuadroY: column 0 gives longitude -180 and each column adds 5.625
	/// degrees, while row 21 (wy 5376) makes the tanh term 0 and so gives latitude 0.
	/// </summary>
	public RW_Coordinate(int quadroX, int quadroY)
	{
		Longitude = quadroX * 5.625f - 180f;

		var wy = quadroY * 256;
		Latitude = Mathf.Asin((float)System.Math.Tanh((wy - 5376) / 2607.594515054685)) *
		           180f /
		           Mathf.PI;
	}


	public Vector2 Coordinate
	{
		get { return new Vector2(Longitude, Latitude); }
		set
		{
			Longitude = value.x;
			Latitude = value.y;
		}
	}

	public override string ToString()
	{
		return StringExt.Format("{0:0.0000},{1:0.0000}", Latitude, Longitude);
	}

	public string ToDecimalGradeString()
	{
		return StringExt.Format("{0:0.0000}, {1:0.0000}", Latitude, Longitude);
	}

	/// <summary>
	/// The cast truncates, so each column covers 5.625 degrees; longitude 0 gives (0 + 180) / 5.625
	/// = 32.
	/// </summary>
	public int QuadroX
	{
		get { return (int)((Longitude + 180f)/5.625f); }
	}

	/// <summary>
	/// Latitude 0 gives log(1 / 1) = 0, so the row is 5376 / 256 = 21, which matches the row
	/// constructor; higher latitudes give larger rows.
	/// </summary>
	public int QuadroY
	{
		get
		{
			return
				(int)((5376 + 2607.5945f * Mathf.Log((1 + Mathf.Sin(Latitude * Mathf.Deg2Rad)) / Mathf.Cos(Latitude * Mathf.Deg2Rad)))
				/ 256f);
		}
	}

	public float Distance(RW_Coordinate coord)
	{
		return this - coord;
	}

	/// <summary>
	/// Meters from the world manager's current coordinate, or 1000000 when no manager instance
	/// exists.
	/// </summary>
	public float ActualDistance
	{
		get
		{
			if (RW_WorldManager.instance == null)
				return 1000000;
			return this - RW_WorldManager.instance.CurrentCoord;
		}
	}

	/// <summary>
	/// Returns a great-circle distance in meters by the haversine formula on a 6371 km sphere, not
	/// a vector difference, so the result is never negative.
	/// </summary>
	public static float operator -(RW_Coordinate start, RW_Coordinate end)
	{
		float R = 6371000; // radius of earth in meters
		float lat1 = start.Coordinate.y * Mathf.Deg2Rad;
		float lat2 = end.Coordinate.y * Mathf.Deg2Rad;
		float deltaLat = (end.Coordinate.y - start.Coordinate.y) * Mathf.Deg2Rad;
		float deltaLon = (end.Coordinate.x - start.Coordinate.x) * Mathf.Deg2Rad;

		float a = Mathf.Sin(deltaLat/2)*Mathf.Sin(deltaLat/2) + Mathf.Cos(lat1)*Mathf.Cos(lat2)* Mathf.Sin(deltaLon/2)*Mathf.Sin(deltaLon/2);
		float c = 2 * Mathf.Atan2(Mathf.Sqrt(a), Mathf.Sqrt(1-a));
		float d = R * c;

		return d;
	}

	/// <summary>
	/// Same math as the minus operator, but it takes raw degrees with latitude before longitude.
	/// </summary>
	public static float Distance(float lat1, float lon1, float lat2, float lon2)
	{
		float earthRadius = 6371000; // in meters

		float dLat = (lat2-lat1)* Mathf.Deg2Rad;
		float dLon = (lon2-lon1) * Mathf.Deg2Rad;

		float lat1r = lat1 * Mathf.Deg2Rad;
		float lat2r = lat2 * Mathf.Deg2Rad;

		float a = Mathf.Sin(dLat/2) * Mathf.Sin(dLat/2) +
			Mathf.Cos(lat1r) * Mathf.Cos(lat2r) *
				Mathf.Sin(dLon/2) * Mathf.Sin(dLon/2);

		float c = 2*Mathf.Atan2(Mathf.Sqrt(a), Mathf.Sqrt(1-a));

		float d = earthRadius*c;

		return d;
	}

	/// <summary>
	/// Axis-aligned box in degrees with x at the smaller longitude and y at the smaller latitude;
	/// width and height are plain differences, so two points on either side of ±180 longitude give
	/// a box spanning the long way round.
	/// </summary>
	public static Rect GetArea(RW_Coordinate start, RW_Coordinate end)
	{
		float width = Mathf.Abs(start.Longitude - end.Longitude);
		float height = Mathf.Abs(start.Latitude - end.Latitude);

		return new Rect(Mathf.Min(start.Longitude, end.Longitude), Mathf.Min(start.Latitude, end.Latitude), width, height);
	}


	/// <summary>
	/// Initial bearing in degrees, clockwise from north, in the range -180 to 180; from (0,0) to
	/// longitude 1 on the equator, y = sin 1° and x = 0, which gives 90.
	/// </summary>
	public static float TargetHeading(RW_Coordinate from, RW_Coordinate to)
	{
		float lat1 = from.Coordinate.y * Mathf.Deg2Rad; //φ
		float lat2 = to.Coordinate.y * Mathf.Deg2Rad;
		float lon1 = from.Coordinate.x * Mathf.Deg2Rad; //λ
		float lon2 = to.Coordinate.x * Mathf.Deg2Rad;
		float y = Mathf.Sin(lon2 - lon1) * Mathf.Cos(lat2);
		float x = Mathf.Cos(lat1) * Mathf.Sin(lat2) - Mathf.Sin(lat1) * Mathf.Cos(lat2) * Mathf.Cos(lon2 - lon1);
		return Mathf.Atan2(y, x) * Mathf.Rad2Deg;
	}

	public string GetFormattedText()
	{
		string latFormatted = string.Empty;
		string lonFormatted = string.Empty;
		// Exactly zero falls to the else branches, so the equator prints as S and longitude 0 as
		// W; latitude -33.94 gives 33.9S.
		if (Latitude > 0f)
		{
			latFormatted = StringExt.Format(Master.SysCulture, "{0:0.0}N", Mathf.Abs(Latitude));
		}
		else
		{
			latFormatted = StringExt.Format(Master.SysCulture, "{0:0.0}S", Mathf.Abs(Latitude));
		}
		if (Longitude > 0f)
		{
			lonFormatted = StringExt.Format(Master.SysCulture, "{0:0.0}E", Mathf.Abs(Longitude));
		}
		else
		{
			lonFormatted = StringExt.Format(Master.SysCulture, "{0:0.0}W", Mathf.Abs(Longitude));
		}
		return StringExt.Format("{0} {1}", latFormatted, lonFormatted);
	}

	public void TranslateMeters(float dx, float dy)
	{
		var temp = AddMeters(dx, dy);

		Latitude = temp.Latitude;
		Longitude = temp.Longitude;
	}

	/// <summary>
	/// Works on a copy, so this instance is left unchanged; the latitude step starts from the point
	/// already shifted in longitude.
	/// </summary>
	public RW_Coordinate AddMeters(float dx, float dy)
	{

		RW_Coordinate ret = new RW_Coordinate(Longitude, Latitude);

		ret = ret.TranslateLongitude(dx);
		ret = ret.TranslateLatitude(dy);

		return ret;
	}

	/// <summary>
	/// Destination after travelling d meters on the initial bearing brng, in degrees, along a great
	/// circle of radius 6371 km.
	/// </summary>
	public RW_Coordinate TranslateBearing(float brng, float d)
	{
		float R = 6.371e+6f; // earth radius

		float lat2 =
			Mathf.Asin(
				Mathf.Sin(Latitude * Mathf.Deg2Rad) * Mathf.Cos(d / R) +
				Mathf.Cos(Latitude * Mathf.Deg2Rad) * Mathf.Sin(d / R) * Mathf.Cos(brng * Mathf.Deg2Rad))*Mathf.Rad2Deg;

		float latr = Latitude * Mathf.Deg2Rad;

		float lon2 = Longitude + Mathf.Atan2(
			Mathf.Sin(brng * Mathf.Deg2Rad) * Mathf.Sin(d / R) * Mathf.Cos(latr),
			Mathf.Cos(d / R) - Mathf.Sin(latr) * Mathf.Sin(lat2 * Mathf.Deg2Rad))*Mathf.Rad2Deg;

		return new RW_Coordinate(lon2, lat2);
	}

	/// <summary>
	/// Positive meters move due north, and negative meters move due south on bearing 180; longitude
	/// is kept.
	/// </summary>
	public RW_Coordinate TranslateLatitude(float value)
	{
		float brng = 0f;
		if (value < 0)
		{
			brng = 180f;
		}
		value = Mathf.Abs(value);
		float R = 6.371e+6f; // earth radius

		float lat2 =
			Mathf.Asin(
				Mathf.Sin(Latitude * Mathf.Deg2Rad) * Mathf.Cos(value / R) +
				Mathf.Cos(Latitude * Mathf.Deg2Rad) * Mathf.Sin(value / R) * Mathf.Cos(brng * Mathf.Deg2Rad))*Mathf.Rad2Deg;


		return new RW_Coordinate(Longitude, lat2);
	}

	/// <summary>
	/// Moves due east (bearing 90) or due west (bearing 270) and keeps the latitude; the same
	/// distance changes longitude by more degrees the nearer the point is to a pole.
	/// </summary>
	public RW_Coordinate TranslateLongitude(float value)
	{
		float brng = 90f;
		if (value < 0)
		{
			brng = 270f;
		}
		value = Mathf.Abs(value);
		float R = 6.371e+6f; // earth radius

		float latr = Latitude * Mathf.Deg2Rad;

		float lon2 = Longitude + Mathf.Atan2(
			Mathf.Sin(brng * Mathf.Deg2Rad) * Mathf.Sin(value / R) * Mathf.Cos(latr),
			Mathf.Cos(value / R) - Mathf.Sin(latr) * Mathf.Sin(latr))*Mathf.Rad2Deg;

		return new RW_Coordinate(lon2, Latitude);
	}
}
