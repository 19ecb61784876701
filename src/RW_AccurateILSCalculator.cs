using UnityEngine;

/// <summary>
/// Precise ILS deviations. The navigation manager places this object on the runway's ILS, looking
/// out along the approach and tilted up by the glide slope; the aircraft's position in this frame
/// then gives the localizer and glide-slope deviations, scaled so that ±1 is full scale.
/// </summary>
public class RW_AccurateILSCalculator : MonoBehaviour
{
	public float localizerFullScale = 2.5f;
	public float glideSlopeFullScale = 0.7f;
	public float range = 18520f;
	public float captureAngle = 35f;
	public float alignedHeading = 30f;

	public void Calculate(ref RW_NavigationState state)
	{
		if (StateManager.ActiveStateManager == null)
		{
			state.isInRange = false;
			return;
		}

		Vector3 local = transform.InverseTransformPoint(StateManager.ActiveStateManager.AircraftPosition);
		float horizontal = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;
		float vertical = Mathf.Atan2(local.y, new Vector2(local.x, local.z).magnitude) * Mathf.Rad2Deg;

		state.isTo = local.z > 0f;
		state.HAngle = Mathf.Clamp(horizontal / localizerFullScale, -1f, 1f);
		state.VAngle = Mathf.Clamp(vertical / glideSlopeFullScale, -1f, 1f);
		state.isInRange = state.isTo && local.z < range && Mathf.Abs(horizontal) < captureAngle;

		// The aircraft flies toward the runway, so its heading matches the runway's.
		float heading = StateManager.ActiveStateManager.AircraftEulerAngles.y;
		state.isAlignedForLanding = state.isInRange && Mathf.Abs(horizontal) <= localizerFullScale
			&& Mathf.Abs(Mathf.DeltaAngle(heading, state.Orientation.y)) < alignedHeading;

		// Altitude that would put the aircraft on the glide path, and the approach speed.
		state.targetAltitude = StateManager.ActiveStateManager.Altitude - local.y;
		if (Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null && Level.ActiveLevel.ActiveAircraft.VRef > 0f)
			state.targetSpeed = Level.ActiveLevel.ActiveAircraft.VRef;
	}
}
