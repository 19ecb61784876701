using UnityEngine;

/// <summary>
/// Map maths on latitude/longitude in degrees, and the divisors that turn metres into the
/// units shown to the player (value / divisor).
/// </summary>
public static class MapUtils
{
	/// <summary>
	/// m/s in one knot: speed / meterToKnotDivision = knots.
	/// </summary>
	public const float meterToKnotDivision = 0.514444f;

	/// <summary>
	/// Metres in one foot: altitude / meterToFeetDivision = feet.
	/// </summary>
	public const float meterToFeetDivision = 0.3048f;

	/// <summary>
	/// Metres in one nautical mile: distance / meterToNauticMileDivision = NM.
	/// </summary>
	public const float meterToNauticMileDivision = 1852f;

	/// <summary>
	/// Brings an angle into -180..180 degrees: 190 gives -170, -540 gives 180.
	/// </summary>
	public static float ReformAngle(float angle)
	{
		angle %= 360f;
		if(angle > 180f) {
			angle -= 360f;
		}
		else if(angle < -180f) {
			angle += 360f;
		}
		return angle;
	}

	/// <summary>
	/// Great-circle distance in metres between two latitude/longitude points.
	/// </summary>
	public static float Distance(float lat1, float lon1, float lat2, float lon2)
	{
		return RW_Coordinate.Distance(lat1, lon1, lat2, lon2);
	}

	/// <summary>
	/// Interpolates longitude the short way round, so 170 to -170 passes through 180, not 0.
	/// </summary>
	public static float LerpLongitude(float from, float to, float t)
	{
		float delta = ReformAngle(to - from);
		return ReformAngle(from + delta * t);
	}
}
