using UnityEngine;

/// <summary>
/// Runs once when the 3D airport scene starts over the map (WorldMapContent.Handle3DClick): loads
/// the world around the selected airport, RW_Main.Airport, and starts the airport camera orbiting
/// it. The scene's Manager is in airport mode, so no mission is set up.
/// </summary>
public class AirportSceneLoader : MonoBehaviour
{
	void Start()
	{
		RW_Airport airport = RW_Main.Airport;
		RW_WorldManager.instance.LoadWorld(airport.Latitude, airport.Longitude);
		// The camera raises its centre to at least 50 above the ground, so the airport's elevation
		// is enough for the centre.
		GetComponent<CameraAirport>().StartCamera(RW_WorldManager.instance.WorldPositionFromCoords(airport.Latitude, airport.Longitude, airport.Elevation));
		this.enabled = false;
	}
}
