/*
 * Places a world marker at a flight-plan point or at the custom mission target, and creates a HUD
 * pin for it. FixedUpdate re-measures distance and repositions the marker at a rate throttled by
 * that distance. Updates are skipped during replay.
 */
using UnityEngine;

public class RW_FlightPointTarget : MonoBehaviour
{
	[System.NonSerialized]
	public HudPinFlightPoint hudPinFlightPoint;

	[System.NonSerialized]
	public RW_FlightPoint flightPoint;

	[System.NonSerialized]
	public int PointIndex;

	[System.NonSerialized]
	public float Distance;

	[System.NonSerialized]
	public bool CustomTarget;

	private float nextUpdateTime;

	public void Initialize(RW_FlightPoint flightPoint, int index)
	{
		this.flightPoint = flightPoint;
		PointIndex = index;
		CustomTarget = false;
		base.transform.position = RW_WorldManager.instance.WorldPositionFromCoords(flightPoint.Latitude, flightPoint.Longitude, flightPoint.Altitude);
		GameObject gameObject = Object.Instantiate(Resources.Load("rworld/hudpins/FlightPointHUDPin"), Vector3.zero, Quaternion.identity, Manager.instance.ContainerHUDFlightPoint) as GameObject;
		hudPinFlightPoint = gameObject.GetComponent<HudPinFlightPoint>();
		// The pin is given this target and 0.
		hudPinFlightPoint.GetComponent<HudPinFlightPoint>().Initialize(this, 0f);
		// A zero time makes the first FixedUpdate refresh immediately.
		nextUpdateTime = 0f;
	}

	public void InitializeCustomTarget()
	{
		CustomTarget = true;
		// The custom target is always placed at a fixed altitude of 4000.
		base.transform.position = RW_WorldManager.instance.WorldPositionFromCoords(StateManager.ActiveStateManager.CustomTarget.Latitude, StateManager.ActiveStateManager.CustomTarget.Longitude, 4000f);
		GameObject gameObject = Object.Instantiate(Resources.Load("rworld/hudpins/FlightPointHUDPin"), Vector3.zero, Quaternion.identity, Manager.instance.ContainerHUDFlightPoint) as GameObject;
		hudPinFlightPoint = gameObject.GetComponent<HudPinFlightPoint>();
		hudPinFlightPoint.GetComponent<HudPinFlightPoint>().Initialize(this, 0f);
	}

	private void LoadWorldEnded()
	{
		// Clears the throttle and updates at once, so the marker is correct as soon as the world
		// has loaded.
		nextUpdateTime = Time.realtimeSinceStartup;
		FixedUpdate();
	}

	private void FixedUpdate()
	{
		if (Master.Replay)
		{
			return;
		}
		if (!CustomTarget)
		{
			if (Time.realtimeSinceStartup >= nextUpdateTime)
			{
				// Distance is the result of subtracting the point from the current coordinate.
				Distance = RW_WorldManager.instance.CurrentCoord - flightPoint;
				base.transform.position = RW_WorldManager.instance.WorldPositionFromCoords(flightPoint.Latitude, flightPoint.Longitude, flightPoint.Altitude);
				// The delay grows with distance. At 5000 or less it is 0, so the marker updates
				// every step. At 17500 it is 0.5 × 5 = 2.5 s. At 30000 or more it is capped at 5
				// s.
				nextUpdateTime = Time.realtimeSinceStartup + Mathf.InverseLerp(5000f, 30000f, Distance) * 5f;
			}
		}
		else if (!StateManager.ActiveStateManager.missionTargetSelected && Time.realtimeSinceStartup >= nextUpdateTime)
		{
			Distance = RW_WorldManager.instance.CurrentCoord - StateManager.ActiveStateManager.CustomTarget;
			base.transform.position = RW_WorldManager.instance.WorldPositionFromCoords(StateManager.ActiveStateManager.CustomTarget.Latitude, StateManager.ActiveStateManager.CustomTarget.Longitude, 4000f);
			nextUpdateTime = Time.realtimeSinceStartup + Mathf.InverseLerp(5000f, 30000f, Distance) * 5f;
		}
	}
}
