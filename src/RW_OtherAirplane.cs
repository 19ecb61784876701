/*
 * Drives one non-player airliner on the taxiways and in the sky around the player. Initialize
 * tints it, then either hands it to the AircraftAgent for ground movement or places it on a
 * takeoff runway. A once-per-second updateAirplane shows or hides an airborne flight by distance.
 * FixedUpdate runs a state machine on m_status: takeoff roll and climb-out, following the flight's
 * path points segment by segment, a final approach retargeted onto the runway ILS, landing rollout
 * and go-around. The agent calls back into departure and landed, and setting enabled switches
 * FixedUpdate on and off between agent and air control.
 */
using Facebook.Unity;
using UnityEngine;
using System;
using System.Linq;

public class RW_OtherAirplane : MonoBehaviour
{
	/// <summary>
	/// Only TAKEOFF, INFLIGHT, LANDING and GO_AROUND have a case in FixedUpdate; the other values
	/// make it do nothing.
	/// </summary>
	public enum Status
	{
		UNKNOWN,
		TAXI_START,
		TAKEOFF,
		INFLIGHT,
		GO_AROUND,
		LANDING,
		TAXI_END
	}

	public GameObject AirplaneModel;
	public GameObject AirplaneGears;
	public GameObject AirplaneShadow;
	public GameObject AirplaneHUDPin;
	public GameObject AirplaneColliders;
	public Transform[] m_doorTargets;
	/// <summary>
	/// Seconds of landing rollout before the AircraftAgent takes over; ramptime divided by it is
	/// the time read from m_speedLanding.
	/// </summary>
	public float m_landingTime = 7.0f;
	/// <summary>
	/// Seconds of takeoff ground roll; with 7, a roll 3.5 s in reads m_speedTakeoff at 0.5.
	/// </summary>
	public float m_takeoffTime = 7.0f;
	public AnimationCurve m_speedLanding;
	public AnimationCurve m_speedTakeoff;
	/// <summary>
	/// True while taxiing, taking off and on the first and last path segments; false on middle
	/// segments and once the airplane is at a gate.
	/// </summary>
	public bool IsInteresting;
	[NonSerialized]
	public bool IsActive;

	[NonSerialized]
	public float Distance;
	[NonSerialized]
	public RW_Flight flight;
	[NonSerialized]
	public bool Removed;

	[NonSerialized]
	public AircraftAgent m_aircraftAgent;
	public Status m_status = Status.UNKNOWN;

	/// <summary>
	/// Index into flight.FlightPath of the point being flown toward; -1 until the airplane is
	/// placed on a segment.
	/// </summary>
	[NonSerialized]
	public int _nextFlightPointIndex = -1;
	/// <summary>
	/// prevposition and nextposition are the world-space ends of the current segment; during
	/// takeoff nextposition is the climb-out target instead.
	/// </summary>
	private Vector3 prevposition = Vector3.zero;
	private Vector3 nextposition = Vector3.zero;
	private Vector3 calcposition = Vector3.zero;
	private float speedFrom;
	private float speedTo;
	private float timeelapsed;
	/// <summary>
	/// timeFrom and timeTo are the FlightTime values at the segment ends, compared with
	/// timeelapsed; during takeoff timeTo holds an estimate of seconds left to nextposition.
	/// </summary>
	private float timeFrom;
	private float timeTo;
	/// <summary>
	/// Divisor of the per-step pull toward the scheduled position; on final approach it eases
	/// toward 1, so the pull grows stronger.
	/// </summary>
	private float timelerpfactor = 20f;
	private float ramptime;

	[NonSerialized]
	public float currentSpeed;
	private bool isramp = false;
	float speed = 0;

	/// <summary>
	/// True once the last segment's end has been moved from the path point to the ILS position.
	/// </summary>
	private bool accurateLastPoint;
	private RW_ILS ils;

	/// <summary>
	/// Start hidden and without collisions; Initialize or updateAirplane shows the parts when the
	/// airplane becomes active.
	/// </summary>
	void Awake()
	{
		AirplaneModel.SetActive(false);
		AirplaneGears.SetActive(false);
		AirplaneShadow.SetActive(false);
		GetComponent<Collider>().enabled = false;
		AirplaneColliders.SetActive(false);
	}

	/// <summary>
	/// Registers the airplane and picks its starting situation from flight.status; false means it
	/// could not be placed, and every early return skips the InvokeRepeating at the end.
	/// </summary>
	public bool Initialize(RW_Flight flight, bool first)
	{
		this.flight = flight;
		Level.ActiveLevel.OtherAirplanes.Add(this);

		if (!flight.arrivalAirport.IsManaged)
			flight.FlightPath[flight.FlightPath.Count - 1].Altitude += UnityEngine.Random.Range(1800, 2200);

		// Renderer.materials returns per-renderer instances, so tinting them with the airline's
		// three colours leaves shared materials untouched.
		foreach (var item in AirplaneModel.GetComponentsInChildren<MeshRenderer>(true))
		{
			foreach (var item2 in item.materials)
			{
				if (item2.name.Contains("mat_01") || item2.name.Contains("mat_low_01"))
					item2.color = flight.airlineData.Color1;
				else if (item2.name.Contains("mat_02") || item2.name.Contains("mat_low_02"))
					item2.color = flight.airlineData.Color2;
				else if (item2.name.Contains("mat_03") || item2.name.Contains("mat_low_03"))
					item2.color = flight.airlineData.Color3;
			}
		}

		m_aircraftAgent = GetComponent<AircraftAgent>();
		// Departing flight: at a managed airport the agent taxis it and calls departure when it
		// reaches the runway.
		if (flight.status == RW_FlightState.TAXI_START)
		{
			IsInteresting = true;
			if (flight.departureAirport.IsManaged)
			{
				if (first)
				{
					// The first placement starts from a random point; if the agent finds none, the
					// airplane stays hidden and inactive.
					if (m_aircraftAgent.StartAINavFromRandomPoint(flight, AircraftAgent.Status.TAKEOFF, departure))
					{
						IsActive = true;
						AirplaneModel.SetActive(true);
						AirplaneGears.SetActive(true);
						AirplaneShadow.SetActive(true);
						GetComponent<Collider>().enabled = true;
						AirplaneColliders.SetActive(true);
					}
					else
					{
						if (flight.departureAirport.IsManaged)
							return true;
						return false;
					}
				}
				else
				{
					m_aircraftAgent.StartAINav(flight, AircraftAgent.Status.TAKEOFF, departure);
					IsActive = true;
					AirplaneModel.SetActive(true);
					AirplaneGears.SetActive(true);
					AirplaneShadow.SetActive(true);
					GetComponent<Collider>().enabled = true;
					AirplaneColliders.SetActive(true);
				}
			}
			else
			{
				// At an unmanaged airport there is no taxi: the airplane appears on the takeoff
				// runway and starts its roll at once, but not on the first placement or when the
				// runway is missing or busy.
				if (first)
					return false;

				RW_ILS depILS = flight.departureAirport.GetruntimeILSTakeoffAI();
				if (depILS == null || depILS.IsRunwayBusy)
					return false;

				transform.position = depILS.transform.position;
				transform.rotation = depILS.transform.rotation;
				IsActive = true;
				AirplaneModel.SetActive(true);
				AirplaneGears.SetActive(true);
				AirplaneShadow.SetActive(true);
				GetComponent<Collider>().enabled = true;
				AirplaneColliders.SetActive(true);
				departure(null);
			}
		}
		else if (flight.status == RW_FlightState.TAXI_END)
		{
			// Arriving flight on the ground: the agent taxis it from a random point with landed as
			// callback, and FixedUpdate is switched off; if no point is found the object is
			// removed and destroyed.
			IsActive = true;
			IsInteresting = true;
			AirplaneModel.SetActive(true);
			AirplaneGears.SetActive(true);
			AirplaneShadow.SetActive(true);
			GetComponent<Collider>().enabled = true;
			AirplaneColliders.SetActive(true);
			if (m_aircraftAgent.StartAINavFromRandomPoint(flight, AircraftAgent.Status.LANDING, landed))
			{
				enabled = false;
			}
			else
			{
				Remove();
				Destroy(this.gameObject);
				return true;
			}
		}

		// Unity keeps invoking on a disabled component, so updateAirplane still runs while
		// FixedUpdate is off.
		InvokeRepeating("updateAirplane", 0, 1);
		return true;
	}

	/// <summary>
	/// Puts the airplane at a gate through the agent, with landed as callback; on failure it is
	/// removed and destroyed.
	/// </summary>
	public void Park()
	{
		m_aircraftAgent = GetComponent<AircraftAgent>();
		if (!m_aircraftAgent.Park(landed))
		{
			Remove();
			Destroy(this.gameObject);
		}
	}

	void OnDrawGizmosSelected()
	{
		if (flight != null)
		{
			Gizmos.color = Color.green;
			// Red marks a flight departing from the HD zone currently loaded, green any other.
			if (RW_WorldManager.instance.TerrainMode == RW_TerrainMode.HD && RW_WorldManager.instance.CurrentZoneHD.ID == flight.departureAirport.Ident)
				Gizmos.color = Color.red;

			Gizmos.DrawSphere(transform.position, 200f);
		}
	}



	/// <summary>
	/// Clears the flight's ManagedTag and hides and disables everything, including the agent;
	/// Removed makes updateAirplane return early, and destroying the GameObject is left to the
	/// caller.
	/// </summary>
	public void Remove()
	{
		if (flight != null)
		{
			Debug.Log("REMOVED " + flight.flightID);
		}
		if (flight != null)
		{
			flight.ManagedTag = 0;
		}

		Destroy(AirplaneHUDPin);
		enabled = false;
		m_aircraftAgent.enabled = false;
		IsActive = false;
		AirplaneModel.SetActive(false);
		AirplaneGears.SetActive(false);
		AirplaneShadow.SetActive(false);
		GetComponent<Collider>().enabled = false;
		AirplaneColliders.SetActive(false);
		Removed = true;
	}


	/// <summary>
	/// Agent callback on reaching the runway, also called with null for unmanaged departures; gate
	/// is not read.
	/// </summary>
	void departure(TaxiwayPoint gate)
	{
		if (Manager.instance.ContainerHUDOtherAirplane != null)
		{
			AirplaneHUDPin = (GameObject)Instantiate(Resources.Load("rworld/hudpins/AirplaneHUDPin"), Vector3.zero, Quaternion.identity, Manager.instance.ContainerHUDOtherAirplane);
			AirplaneHUDPin.GetComponent<HudPinAirplane>().Initialize(this);
		}

		var target = flight.FlightPath[0];
		nextposition = RW_WorldManager.instance.WorldPositionFromCoords(target.Latitude, target.Longitude, target.Altitude);
		currentSpeed = 0;
		ramptime = 0;
		m_status = Status.TAKEOFF;

		// The first climb target is 2500 units ahead and 200 up in the airplane's own frame,
		// replacing FlightPath[0]; FixedUpdate turns to FlightPath[0] once it is reached.
		nextposition = transform.TransformPoint(0, 200, 2500);
		isramp = true;

		if (flight.departureAirport.IsManaged)
		{
			// The departure ILS lets the takeoff roll wait while the runway is busy.
			ils = RW_ILS.AllILSs.FirstOrDefault(a => a.runwayIdent == flight.AssignedTakeoffRunway);
			if (ils == null)
				Debug.LogError("ILS Partenza non trovato " + flight.AssignedTakeoffRunway);
		}

		enabled = true;
	}

	void landed(TaxiwayPoint gate)
	{
		if (flight != null)
			flight.SetLanded();

		// A NULL_LANDING point ends with Remove; any other point is treated as a gate, marked
		// freeable, and the arm is extended to m_doorTargets.
		if (gate.PointType == TaxiwayPoint.TaxiwayPointType.NULL_LANDING)
		{
			Remove();
		}
		else
		{
			gate.GateStatus = TaxiwayPoint.TaxiwayGateStatus.FREEABLE;
			IsInteresting = false;
			GetComponent<Collider>().enabled = false;
			TaxiwayManager.instance.ExtendArm(m_doorTargets, gate, null);
		}
	}

	/// <summary>
	/// Acts only on airborne flights, showing or hiding the airplane by distance from the player,
	/// or from the world origin when no player aircraft exists.
	/// </summary>
	void updateAirplane()
	{
		if (RW_WorldManager.instance.IsLoading)
			return;

		if (Removed)
			return;

		if (flight.status == RW_FlightState.INFLIGHT)
		{
			flight.RefreshFlightStatus();
			if (flight.status == RW_FlightState.INFLIGHT)
			{
				// check for activating/deactivating airplane
				if (IsActive)
				{
					bool noPlayer = (Level.ActiveLevel.ActiveAircraft == null);
					// Hide when the player is beyond the quality level's limit, or with no player,
					// when terrain is not HD or the airplane is beyond that limit from the origin.
					if ((!noPlayer && Vector3.Distance(transform.position, StateManager.ActiveStateManager.AircraftPosition) > QualityController.Instance.Quality.CurrentQualityLevel.OtherAircraftDistanceFromAirportLimit) ||
						(noPlayer && (RW_WorldManager.instance.TerrainMode != RW_TerrainMode.HD || transform.position.magnitude > QualityController.Instance.Quality.CurrentQualityLevel.OtherAircraftDistanceFromAirportLimit)))
					{
						enabled = false;
						IsActive = false;
						Destroy(AirplaneHUDPin);
						AirplaneModel.SetActive(false);
						AirplaneGears.SetActive(false);
						AirplaneShadow.SetActive(false);
						GetComponent<Collider>().enabled = false;
						AirplaneColliders.SetActive(false);
					}
				}
				else // jet not active
				{
					// Showing needs the flight within 80% of that limit: with 10000 it appears
					// under 8000 and hides beyond 10000, so one in between does not toggle every
					// second.
					if (RW_WorldManager.instance.CurrentCoord - (RW_Coordinate)flight < QualityController.Instance.Quality.CurrentQualityLevel.OtherAircraftDistanceFromAirportLimit * 0.8f)
					{
						transform.position = RW_WorldManager.instance.WorldPositionFromCoords(flight.Latitude, flight.Longitude, flight.altitude);
						// Index 0 has no previous point, so activation waits until the flight is
						// past its first point; the segment resumes from the flight's own elapsed
						// time.
						if (flight.NextFlightPointIndex > 0 && flight.NextFlightPointIndex < flight.FlightPath.Count)
						{
							_nextFlightPointIndex = flight.NextFlightPointIndex;
							var prev = flight.FlightPath[_nextFlightPointIndex - 1];
							prevposition = RW_WorldManager.instance.WorldPositionFromCoords(prev.Latitude, prev.Longitude, prev.Altitude);

							var next = flight.FlightPath[_nextFlightPointIndex];
							nextposition = RW_WorldManager.instance.WorldPositionFromCoords(next.Latitude, next.Longitude, next.Altitude);

							transform.LookAt(nextposition);

							if (Manager.instance.ContainerHUDOtherAirplane != null)
							{
								AirplaneHUDPin = (GameObject)Instantiate(Resources.Load("rworld/hudpins/AirplaneHUDPin"), Vector3.zero, Quaternion.identity, Manager.instance.ContainerHUDOtherAirplane);
								AirplaneHUDPin.GetComponent<HudPinAirplane>().Initialize(this);
							}

							m_status = Status.INFLIGHT;
							IsActive = true;
							enabled = true;
							AirplaneModel.SetActive(true);
							// Gears and shadow stay off in cruise; the final approach turns them
							// back on.
							AirplaneGears.SetActive(false);
							AirplaneShadow.SetActive(false);
							GetComponent<Collider>().enabled = true;
							AirplaneColliders.SetActive(true);

							timeFrom = flight.FlightPath[_nextFlightPointIndex - 1].FlightTime;
							timeTo = flight.FlightPath[_nextFlightPointIndex].FlightTime;
							speedFrom = flight.FlightPath[_nextFlightPointIndex - 1].Speed;
							speedTo = flight.FlightPath[_nextFlightPointIndex].Speed;
							timeelapsed = flight.ElapsedSeconds;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the current segment's world endpoints from the path, keeping the ILS target on a
	/// retargeted last segment.
	/// </summary>
	void AirDeltaMoved()
	{
		if (flight != null && _nextFlightPointIndex >= 0)
		{
			var prev = flight.FlightPath[_nextFlightPointIndex - 1];
			prevposition = RW_WorldManager.instance.WorldPositionFromCoords(prev.Latitude, prev.Longitude, prev.Altitude);

			var next = flight.FlightPath[_nextFlightPointIndex];
			nextposition = RW_WorldManager.instance.WorldPositionFromCoords(next.Latitude, next.Longitude, next.Altitude);
			if (accurateLastPoint && ils != null && _nextFlightPointIndex == flight.FlightPath.Count - 1)
				nextposition = ils.transform.position;
		}
	}

	void FixedUpdate()
	{
		switch (m_status)
		{
			case Status.TAKEOFF:
				IsInteresting = true;
				transform.Translate(0, 0, currentSpeed * Time.deltaTime, Space.Self);

				// After the ground roll, climb toward nextposition, turning at most 3 degrees per
				// second.
				if (ramptime > m_takeoffTime)
				{
					// yaw
					var prev = transform.eulerAngles.y;
					var oldrot = transform.rotation;
					transform.LookAt(nextposition);
					transform.rotation = Quaternion.RotateTowards(oldrot, transform.rotation, 3.0f * Time.deltaTime);

					// roll
					float roll = 0;
					// Bank 30 degrees toward the turn whenever yaw changed this step; otherwise
					// ease back to level.
					if (Mathf.Abs(transform.eulerAngles.y - prev) > 0.01f)
						roll = 30 * Mathf.Sign(transform.eulerAngles.y - prev);
					AirplaneModel.transform.localEulerAngles = new Vector3(0, 180, Mathf.LerpAngle(AirplaneModel.transform.localEulerAngles.z, roll, Time.deltaTime / 5.0f));

					// takeoff end
					if (timeTo > 5.0f)
					{
						timeTo = Vector3.Distance(transform.position, nextposition) / currentSpeed;
					}
					else
					{
						timeTo -= Time.deltaTime;
						if (timeTo < 0)
						{
							if (isramp)
							{
								isramp = false;
								var target = flight.FlightPath[0];
								nextposition = RW_WorldManager.instance.WorldPositionFromCoords(target.Latitude, target.Longitude, target.Altitude);
								timeTo = Vector3.Distance(transform.position, nextposition) / currentSpeed;
							}
							else
							{
								// take off end
								m_status = Status.INFLIGHT;
								AirplaneGears.SetActive(false);
								AirplaneShadow.SetActive(false);
								// Records how many seconds after departureDate takeoff ended, then
								// refreshes the flight and follows the path from point 0 to 1 with
								// timeelapsed at 0.
								flight.TimeOffset = (float)(RW_Main.TimeUtc - flight.departureDate).TotalSeconds;
								flight.RefreshFlightStatus();
								_nextFlightPointIndex = 1;

								var prevping = flight.FlightPath[0];
								prevposition = RW_WorldManager.instance.WorldPositionFromCoords(prevping.Latitude, prevping.Longitude, prevping.Altitude);

								var nextping = flight.FlightPath[1];
								nextposition = RW_WorldManager.instance.WorldPositionFromCoords(nextping.Latitude, nextping.Longitude, nextping.Altitude);

								timeFrom = flight.FlightPath[0].FlightTime;
								timeTo = flight.FlightPath[1].FlightTime;
								speedFrom = flight.FlightPath[0].Speed;
								speedTo = flight.FlightPath[1].Speed;
								timeelapsed = 0;
								return;
							}
						}
					}
				}
				else // ramp
				{
					// Hold at the start of the roll while the runway is busy and the player
					// aircraft is ahead (positive dot with forward), restarting the curve.
					if (ils != null && ils.IsRunwayBusy && Level.ActiveLevel.ActiveAircraft != null && Vector3.Dot(Level.ActiveLevel.ActiveAircraft.transform.position - transform.position, transform.forward) > 0)
					{
						ramptime = 0;
						currentSpeed = 0;
						return;
					}

					ramptime += Time.deltaTime;
					// Speed follows the takeoff curve scaled by the aircraft's takeoffSpeed;
					// timeTo stays current for the hand-over to the climb.
					currentSpeed = m_speedTakeoff.Evaluate(ramptime / m_takeoffTime) * flight.Aircraft.takeoffSpeed;
					timeTo = Vector3.Distance(transform.position, nextposition) / currentSpeed;

					// yaw
					var oldrot = transform.rotation;
					// On the ground only heading turns: the target is flattened to the airplane's
					// own height.
					transform.LookAt(new Vector3(nextposition.x, transform.position.y, nextposition.z));
					transform.rotation = Quaternion.Lerp(oldrot, transform.rotation, Time.deltaTime);
				}
				break;

			case Status.INFLIGHT:
				if (_nextFlightPointIndex == 1 || _nextFlightPointIndex == flight.FlightPath.Count - 1)
				{
					IsInteresting = true;
				}
				else
				{
					IsInteresting = false;
				}

				timeelapsed += Time.deltaTime;

				// change segment
				if (timeelapsed > timeTo)
				{
					if (_nextFlightPointIndex == flight.FlightPath.Count - 1)
					{
						// landing
						if (flight.arrivalAirport.IsManaged)
						{
							ils = RW_ILS.AllILSs.FirstOrDefault(a => a.runwayIdent == flight.AssignedLandingRunway);
							if (ils != null)
							{
								if (accurateLastPoint)
								{
									currentSpeed = flight.speed;
									m_status = Status.LANDING;
									AirplaneModel.transform.localEulerAngles = new Vector3(0, 180, 0);
									transform.rotation = ils.transform.rotation;
									transform.Translate(0, 0, currentSpeed * Time.deltaTime, Space.Self);
									ramptime = 0;
									return;
								}
								else
								{
									Remove();
								}
							}
						}
						else
						{
							Remove();
						}
					}
					else
					{
						// end arc
						flight.RefreshFlightStatus();
						// timeelapsed is not reset, because it runs on the same clock as
						// FlightTime.
						_nextFlightPointIndex++;

						var prev = flight.FlightPath[_nextFlightPointIndex - 1];
						prevposition = RW_WorldManager.instance.WorldPositionFromCoords(prev.Latitude, prev.Longitude, prev.Altitude);

						var next = flight.FlightPath[_nextFlightPointIndex];
						nextposition = RW_WorldManager.instance.WorldPositionFromCoords(next.Latitude, next.Longitude, next.Altitude);
						timeFrom = flight.FlightPath[_nextFlightPointIndex - 1].FlightTime;
						timeTo = flight.FlightPath[_nextFlightPointIndex].FlightTime;

						speedFrom = flight.FlightPath[_nextFlightPointIndex - 1].Speed;
						speedTo = flight.FlightPath[_nextFlightPointIndex].Speed;
					}
				}



				// normal move iteration
				if (_nextFlightPointIndex == flight.FlightPath.Count - 1)  // last point
				{
					// Retarget the last segment once to the ILS and recompute its end from
					// distance over mean speed: 30000 units at 160 and 140 gives timeFrom + 200.
					if (!accurateLastPoint)
					{
						if (flight.arrivalAirport.IsManaged)
						{
							ils = RW_ILS.AllILSs.FirstOrDefault(a => a.runwayIdent == flight.AssignedLandingRunway);
							if (ils != null)
							{
								nextposition = ils.transform.position;
								timeTo = timeFrom + Vector3.Distance(nextposition, prevposition) / ((speedFrom + speedTo) / 2f);
								accurateLastPoint = true;
								AirplaneGears.SetActive(true);
								AirplaneShadow.SetActive(true);
							}
						}
					}
					else
					{
						// If the arrival airport stops being managed, restore the original last
						// point and hide the gears.
						if (!flight.arrivalAirport.IsManaged)
						{
							ils = null;
							var target = flight.FlightPath[_nextFlightPointIndex];
							nextposition = RW_WorldManager.instance.WorldPositionFromCoords(target.Latitude, target.Longitude, target.Altitude);
							accurateLastPoint = false;
							AirplaneGears.SetActive(false);
							AirplaneShadow.SetActive(false);
						}
					}

					// go around
					if (accurateLastPoint && ils != null && ils.IsRunwayBusy)
					{
						m_status = Status.GO_AROUND;
						transform.rotation = ils.transform.rotation;
						return;
					}
				}

				// yaw
				var prevyaw = transform.eulerAngles.y;
				var oldrot2 = transform.rotation;
				transform.LookAt(nextposition);
				// Speed is linear in time across the segment: from 200 to 240 between times 100
				// and 200, at 150 it is 220.
				speed = Mathf.Lerp(speedFrom, speedTo, Mathf.InverseLerp(timeFrom, timeTo, timeelapsed));

				currentSpeed = speed;
				var l = Vector3.Distance(transform.position, nextposition);
				l -= (timeTo - timeelapsed) * (speedTo + speed) / 2f;

				transform.rotation = Quaternion.RotateTowards(oldrot2, transform.rotation, 3.0f * Time.deltaTime);

				transform.Translate(0, 0, Time.deltaTime * speed, Space.Self);
				// Scheduled distance is the area under that speed: (150 − 100) × (220 + 200) / 2 =
				// 10500 units from prevposition.
				var distance = (timeelapsed - timeFrom) * (speed + speedFrom) / 2f;
				calcposition = prevposition + (nextposition - prevposition).normalized * distance;
				if (accurateLastPoint)
					timelerpfactor = Mathf.Lerp(timelerpfactor, 1.0f, Time.deltaTime / 20f);
				else
					timelerpfactor = Mathf.Lerp(timelerpfactor, 20f, Time.deltaTime / 20f);

				// Pull toward the scheduled point by deltaTime / timelerpfactor: at 0.02 s steps,
				// 0.1% with the factor at 20, nearly 2% near 1.
				transform.position = Vector3.Lerp(transform.position, calcposition, Time.deltaTime / timelerpfactor);

				// roll
				float roll2 = 0;
				if (Mathf.Abs(transform.eulerAngles.y - prevyaw) > 0.01f)
					roll2 = 30 * Mathf.Sign(transform.eulerAngles.y - prevyaw);

				//pitch
				if (accurateLastPoint && ils != null)
					AirplaneModel.transform.eulerAngles = new Vector3(ils.transform.eulerAngles.x, ils.transform.eulerAngles.y + 180, ils.transform.eulerAngles.z);
				else
					AirplaneModel.transform.localEulerAngles = new Vector3(0, 180, Mathf.LerpAngle(AirplaneModel.transform.localEulerAngles.z, roll2, Time.deltaTime / 5.0f));

				// Distance from the player aircraft, updated only in this state.
				Distance = Vector3.Distance(StateManager.ActiveStateManager.AircraftPosition, transform.position);
				break;

			case Status.LANDING:
				// Rollout on the runway heading, with speed blended between 30 and landingSpeed by
				// m_speedLanding.
				transform.Translate(0, 0, currentSpeed * Time.deltaTime, Space.Self);
				currentSpeed = Mathf.Lerp(30, flight.Aircraft.landingSpeed, m_speedLanding.Evaluate(ramptime / m_landingTime));

				// After m_landingTime the agent taxis to a gate, calling landed at the end, and
				// FixedUpdate stops.
				if (ramptime > m_landingTime)
				{
					// landing end
					m_aircraftAgent.StartAINav(flight, AircraftAgent.Status.LANDING, landed);
					AirplaneModel.transform.localEulerAngles = new Vector3(0, 180, 0);
					enabled = false;
				}
				else
				{
					ramptime += Time.deltaTime;
				}
				break;

			case Status.GO_AROUND:
				// Constant 90 forward, rising 16 per second until 2000 above the ILS, gears and
				// shadow hidden.
				currentSpeed = 90;
				AirplaneModel.transform.localEulerAngles = new Vector3(0, 180, 0);

				float vmove = 0;
				if (ils != null)
				{
					if (transform.position.y < ils.transform.position.y + 2000)
					{
						vmove = 16 * Time.deltaTime;
					}
				}

				AirplaneGears.SetActive(false);
				AirplaneShadow.SetActive(false);
				transform.Translate(0, vmove, currentSpeed * Time.deltaTime, Space.Self);
				break;
		}
	}


}
