using UnityEngine;

/// <summary>
/// 3D geometry helpers.
/// </summary>
public static class Math3d
{
	/// <summary>
	/// The point of the segment start-end closest to point. A zero-length segment gives start.
	/// </summary>
	public static Vector3 NearestPointOnFiniteLine(Vector3 start, Vector3 end, Vector3 point)
	{
		Vector3 segment = end - start;
		float lengthSqr = segment.sqrMagnitude;
		if(lengthSqr <= 0f) {
			return start;
		}
		float t = Mathf.Clamp01(Vector3.Dot(point - start, segment) / lengthSqr);
		return start + segment * t;
	}
}
