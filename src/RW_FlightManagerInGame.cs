/*
 * Spawns and maintains the other aircraft around the player's reference airport. Reset tears down
 * all spawned airplanes and calls loadAirplanes. loadAirplanes builds RW_Main.VisibleFlights,
 * resets each flight's state and starts refreshActiveFlights. refreshActiveFlights reschedules
 * itself through Invoke, spawning an RW_OtherAirplane for each unmanaged flight that is close
 * enough and in a spawnable state. ManagedTag on each flight is the shared marker: 0 means still
 * to be considered, 1 means already spawned. RemoveOtherAirplaneInArea drops airplanes near a
 * point and takes their flights out of the visible list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RW_FlightManagerInGame : MonoBehaviour
{
	public static RW_FlightManagerInGame instance;

	public float refreshActiveInterval = 5f;

	/// <summary>
	/// Passed to each airplane's Initialize. It stays true during the refresh pass that
	/// loadAirplanes starts and becomes false after that pass.
	/// </summary>
	private bool firstTime = true;

	private void Awake()
	{
		instance = this;
	}

	private void loadAirplanes()
	{
		// With a current flight, the arrival airport wins when both ends are loaded because it is
		// checked second. Without a flight, the selected airport is used.
		RW_Airport rW_Airport = null;
		if (RW_Main.Flight != null)
		{
			if (RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Flight.departureAirport))
			{
				rW_Airport = RW_Main.Flight.departureAirport;
			}
			if (RW_WorldManager.instance.LoadedAirports.Contains(RW_Main.Flight.arrivalAirport))
			{
				rW_Airport = RW_Main.Flight.arrivalAirport;
			}
		}
		else if (RW_Main.Airport != null)
		{
			rW_Airport = RW_Main.Airport;
		}
		// When no airport resolves, nothing is spawned, no refresh is scheduled and firstTime
		// stays true.
		if (rW_Airport != null)
		{
			// Flights are matched by airport Ident, not by reference.
			RW_Main.VisibleFlights = (from a in RW_Main.Flights
				where a.departureAirport.Ident == rW_Airport.Ident || a.arrivalAirport.Ident == rW_Airport.Ident
				select a).ToList();
			// The player's own flight and mission flights are never spawned as other traffic.
			RW_Main.VisibleFlights.Remove(RW_Main.Flight);
			RW_Main.VisibleFlights.RemoveAll((RW_Flight a) => a.flightID == "MissionFlight");
			foreach (RW_Flight visibleFlight in RW_Main.VisibleFlights)
			{
				visibleFlight.Initialize();
				visibleFlight.status = RW_FlightState.UNSET;
				visibleFlight.updatedStatus = RW_FlightState.UNSET;
				visibleFlight.ManagedTag = 0;
			}
			// This starts the self-rescheduling refresh loop.
			refreshActiveFlights();
			if (TaxiwayManager.instance != null)
			{
				TaxiwayManager.instance.LoadParkedAirplanes();
			}
			firstTime = false;
		}
	}

	public void Reset()
	{
		// Stops the pending refresh so that the call to loadAirplanes does not start a second loop
		// alongside the first.
		CancelInvoke("refreshActiveFlights");
		for (int i = 0; i < Level.ActiveLevel.OtherAirplanes.Count; i++)
		{
			RW_OtherAirplane rW_OtherAirplane = Level.ActiveLevel.OtherAirplanes[i];
			rW_OtherAirplane.Remove();
			UnityEngine.Object.Destroy(rW_OtherAirplane.gameObject);
		}
		Level.ActiveLevel.OtherAirplanes.Clear();
		firstTime = true;
		loadAirplanes();
	}

	public void refreshActiveFlights()
	{
		foreach (RW_Flight visibleFlight in RW_Main.VisibleFlights)
		{
			// Spawned flights are skipped. A flight that is culled by distance keeps tag 0 and is
			// retried on the next pass.
			if (visibleFlight.ManagedTag != 0)
			{
				continue;
			}
			visibleFlight.RefreshFlightStatus();
			visibleFlight.updatedStatus = visibleFlight.status;
			string aircraftID = visibleFlight.AircraftID;
			Vector3 flightPosition = RW_WorldManager.instance.WorldPositionFromCoords(visibleFlight.Latitude, visibleFlight.Longitude);
			flightPosition.y = visibleFlight.altitude;
			bool noActiveAircraft = Level.ActiveLevel.ActiveAircraft == null;
			// With an active aircraft, distance is measured from it. Without one, flights are
			// culled only in HD terrain mode, by distance from the world origin. For example, with
			// a limit of 20000, a flight 25000 away is skipped.
			if ((!noActiveAircraft && Vector3.Distance(flightPosition, StateManager.ActiveStateManager.AircraftPosition) >= QualityController.Instance.Quality.CurrentQualityLevel.OtherAircraftDistanceFromAirportLimit) || (noActiveAircraft && (RW_WorldManager.instance.TerrainMode == RW_TerrainMode.HD && flightPosition.magnitude >= QualityController.Instance.Quality.CurrentQualityLevel.OtherAircraftDistanceFromAirportLimit)))
			{
				continue;
			}
			switch (visibleFlight.status)
			{
			case RW_FlightState.TAXI_START:
				if (RW_WorldManager.instance.LoadedAirports.Contains(visibleFlight.departureAirport) && !Level.ActiveLevel.OtherAirplanes.Any((RW_OtherAirplane a) => a.flight == visibleFlight))
				{
					GameObject gameObject = RW_WorldManager.instance.AddAirElement(visibleFlight, visibleFlight.altitude, visibleFlight.flightID, "rworld/airplanes/{0}".Format(aircraftID));
					RW_OtherAirplane component = gameObject.GetComponent<RW_OtherAirplane>();
					// ManagedTag is set only when Initialize succeeds, so a failed start is
					// considered again later.
					if (component.Initialize(visibleFlight, firstTime))
					{
						visibleFlight.ManagedTag = 1;
					}
				}
				break;
			case RW_FlightState.INFLIGHT:
				// Airborne flights need no loaded airport.
				if (!Level.ActiveLevel.OtherAirplanes.Any((RW_OtherAirplane a) => a.flight == visibleFlight))
				{
					GameObject gameObject2 = RW_WorldManager.instance.AddAirElement(visibleFlight, visibleFlight.altitude, visibleFlight.flightID, "rworld/airplanes/{0}".Format(aircraftID));
					RW_OtherAirplane component2 = gameObject2.GetComponent<RW_OtherAirplane>();
					component2.Initialize(visibleFlight, firstTime);
					visibleFlight.ManagedTag = 1;
				}
				break;
			case RW_FlightState.TAXI_END:
				// Arriving taxi traffic also requires the arrival airport to be managed. Any other
				// status spawns nothing.
				if (visibleFlight.arrivalAirport.IsManaged && RW_WorldManager.instance.LoadedAirports.Contains(visibleFlight.arrivalAirport) && !Level.ActiveLevel.OtherAirplanes.Any((RW_OtherAirplane a) => a.flight == visibleFlight))
				{
					GameObject gameObject3 = RW_WorldManager.instance.AddAirElement(visibleFlight, visibleFlight.altitude, visibleFlight.flightID, "rworld/airplanes/{0}".Format(aircraftID));
					RW_OtherAirplane component3 = gameObject3.GetComponent<RW_OtherAirplane>();
					component3.Initialize(visibleFlight, firstTime);
					visibleFlight.ManagedTag = 1;
				}
				break;
			}
		}
		Level.ActiveLevel.Gui.BroadcastMessage("AirplanesChanged", SendMessageOptions.DontRequireReceiver);
		// Default interval is 5 seconds.
		Invoke("refreshActiveFlights", refreshActiveInterval);
	}

	public void RemoveOtherAirplaneInArea(Vector3 position, float range)
	{
		foreach (RW_OtherAirplane otherAirplane in Level.ActiveLevel.OtherAirplanes)
		{
			if (otherAirplane == null)
			{
				Debug.LogWarning("Null object in OtherAirplanes list");
			}
			else if (Vector3.Distance(otherAirplane.transform.position, position) < range)
			{
				// Taking the flight out of VisibleFlights keeps refreshActiveFlights from
				// respawning it until loadAirplanes rebuilds the list.
				if (RW_Main.VisibleFlights.Contains(otherAirplane.flight))
				{
					RW_Main.VisibleFlights.Remove(otherAirplane.flight);
				}
				otherAirplane.Remove();
				Debug.Log("DESTROYING " + otherAirplane.gameObject.name);
				UnityEngine.Object.Destroy(otherAirplane.gameObject);
			}
		}
	}
}
