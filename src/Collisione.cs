/*
 * Trigger handler for the active aircraft that splits overlapping colliders into ground-surface
 * tracking and crash handling. Objects whose names contain "over_" are kept in AircraftOverList,
 * keyed by instance ID, and AircraftOver is rebuilt from that list on every enter and exit. Any
 * other trigger counts as a collision.
 */
using UnityEngine;

public class Collisione : MonoBehaviour {
	/// <summary>
	/// Matched with string.Contains, so a collider is skipped when its name appears anywhere in
	/// this text, e.g. "gate" for "fence,gate".
	/// </summary>
	public string IgnoreColliders = string.Empty;

	void OnTriggerEnter(Collider other){
		if (other.tag != "Trajectory" && other.tag != "Radar") {
			if ( IgnoreColliders.Contains(other.name)){
				return;
			}
			if (Level.ActiveLevel.ActiveAircraft.Stato != eAereoState.ESPLOSO) {
				if (other.name.Contains("over_")) {
					if (other.name.Equals("over_runway")) {
						RW_ILS[] ilsOnRunway = other.GetComponentsInChildren<RW_ILS>();
						for (int i = 0; i < ilsOnRunway.Length; i++) {
							ilsOnRunway[i].IsRunwayBusy = true;
						}
					}
					// The ID check keeps a repeated enter for the same object from adding it
					// twice.
					if (!Level.ActiveLevel.ActiveAircraft.AircraftOverList.ContainsKey(other.gameObject.GetInstanceID())){ 
						Level.ActiveLevel.ActiveAircraft.AircraftOverList.Add (other.gameObject.GetInstanceID (), other);
						Level.ActiveLevel.ActiveAircraft.AircraftOver = null;
						// Runway always wins and street is taken only while no runway is picked,
						// so being over both gives the runway whatever the dictionary order; other
						// "over_" names never become AircraftOver.
						foreach (Collider v in Level.ActiveLevel.ActiveAircraft.AircraftOverList.Values) {
							if (v != null) {
								switch (v.gameObject.name) {
								case "over_runway":
									Level.ActiveLevel.ActiveAircraft.AircraftOver = v;
									break;
								case "over_street":
									if (Level.ActiveLevel.ActiveAircraft.AircraftOver == null || Level.ActiveLevel.ActiveAircraft.AircraftOver.gameObject.name != "over_runway") {
										Level.ActiveLevel.ActiveAircraft.AircraftOver = v;
									}
									break;
								}
							}
						}
					}
				} else {
					Debug.Log (name + " collid with " + other.gameObject.name,this);
					Level.ActiveLevel.ActiveAircraft.Collisione (other.gameObject.name);
					// A CrossPathAINav on the other object is stopped; only without one is an
					// AircraftAgent's taxi stopped.
					CrossPathAINav cpAINav = other.GetComponentInParent<CrossPathAINav>();
					if (cpAINav != null) {
						cpAINav.Stop ();
					} else {
						AircraftAgent agent = other.GetComponentInParent<AircraftAgent>();
						if (agent != null) {
							agent.StopTaxi();
						}
					}
				}
			}
		}
	}

	void OnTriggerExit(Collider other){
		// Unlike enters, exits are handled only while the game state is PLAYING.
		if (other.tag != "Trajectory" && other.tag != "Radar" && Master.GameState == eGameState.PLAYING) {
			if ( IgnoreColliders.Contains(other.name)){
				return;
			}
			if (Level.ActiveLevel.ActiveAircraft.Stato != eAereoState.ESPLOSO) {
				if (other.name.Contains("over_")) {
					if (other.name.Equals("over_runway")) {
						RW_ILS[] ilsOnRunway = other.GetComponentsInChildren<RW_ILS>();
						for (int i = 0; i < ilsOnRunway.Length; i++) {
							ilsOnRunway[i].IsRunwayBusy = false;
						}
					}
					// Rebuilding from what remains means leaving the runway while still over a
					// street makes the street current.
					Level.ActiveLevel.ActiveAircraft.AircraftOverList.Remove (other.gameObject.GetInstanceID ());
					Level.ActiveLevel.ActiveAircraft.AircraftOver = null;
					foreach (Collider v in Level.ActiveLevel.ActiveAircraft.AircraftOverList.Values) {
						if (v != null) {
							switch (v.gameObject.name) {
							case "over_runway":
								Level.ActiveLevel.ActiveAircraft.AircraftOver = v;
								break;
							case "over_street":
								if (Level.ActiveLevel.ActiveAircraft.AircraftOver == null || Level.ActiveLevel.ActiveAircraft.AircraftOver.gameObject.name != "over_runway") {
									Level.ActiveLevel.ActiveAircraft.AircraftOver = v;
								}
								break;
							}
						}
					}
				} 
			}
		}
	}
}
