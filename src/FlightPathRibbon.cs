/*
 * Draws a flight-path ribbon mesh and, once a second, measures where the aircraft sits against it
 * to drive progress, warnings and scoring. Show builds a rounded copy of the given points,
 * per-waypoint lengths and cumulative curve lengths, then starts the checkPath loop; AddOffset
 * rebuilds the same data after shifting the points, and Hide clears it and stops the loop. Each
 * active tick publishes currentRun, nextPoint, onPath and accomplished for other components, and
 * while off path it raises alertLevel, which cuts StatsFlightPath and at level four ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlightPathRibbon : MonoBehaviour
{
	public Color ColorOK;
	public Color ColorKO;
	[System.NonSerialized]
	public bool IsActive;
	[System.NonSerialized]
	public float currentRun;
	[System.NonSerialized]
	public float totalRun;
	[System.NonSerialized]
	public bool accomplished;
	[System.NonSerialized]
	public int alertLevel;
	public float limitEasy = 300;
	public float limitSimulation = 600;
	public float advance = 400;
	/// <summary>
	/// Overwritten in Awake from limitSimulation or limitEasy, so those inspector values decide it;
	/// it is both the search radius for the nearest segment and the distance reported while off
	/// path.
	/// </summary>
	private float limit = 300;
	private float alertLevelTime;
	private int alertLevelShowed;
	[System.NonSerialized]
	public bool onPath;
	[System.NonSerialized]
	public float distanceFromPath = 5000;
	[System.NonSerialized]
	public int nextPoint = -1;
	[System.NonSerialized]
	public Vector3 nearestPointOnPath;

	private int indexOffset;
	private List<Vector3> points;
	private List<Vector3> curvedPoints;
	/// <summary>
	/// One entry per original waypoint: the length CurvedRoll reports for the optimized point that
	/// matched it.
	/// </summary>
	private List<float> lenghts;
	private List<float> curvedLenghts;
	private MeshRenderer _renderer;
	/// <summary>
	/// Lets the altitude warning fire once; cleared when it fires and set again outside the stretch
	/// just before the next waypoint.
	/// </summary>
	private bool alertAltitudeArmed;
	private Coroutine checkPathRoutine;

	void Awake()
	{
		_renderer = gameObject.GetComponent<MeshRenderer>();
		limit = Master.SimulationMode ? limitSimulation : limitEasy;
	}

	public void Show(List<Vector3> _points, int _indexOffset)
	{
		points = _points;
		indexOffset = _indexOffset;
		List<float> outLenghts;
		List<Vector3> optiPoints = CurvedRoll.OptimizePoint(points, 1852);
		curvedPoints = CurvedRoll.CalculateRoundedRoll(optiPoints, 1852, 5, out outLenghts);

		Mesh mesh = CurvedRoll.GetMesh(curvedPoints, 100);
		GetComponent<MeshFilter>().mesh = mesh;
		IsActive = true;
		lenghts = new List<float>();
		// j walks the original points, and an optimized point is used only when it equals the next
		// unmatched original, so points added or merged by the optimizer are skipped.
		int j = 0;
		for (int i = 0; i < optiPoints.Count; i++)
		{
			if (optiPoints[i] == points[j])
			{
				lenghts.Add(outLenghts[i]);
				j++;
			}
		}
		float total = 0;
		curvedLenghts = new List<float>();
		curvedLenghts.Add(0);
		for (int i = 0; i < curvedPoints.Count - 1; i++)
		{
			total += Vector3.Distance(curvedPoints[i], curvedPoints[i + 1]);
			curvedLenghts.Add(total);
		}
		totalRun = total;

		_renderer.enabled = false;
		if (checkPathRoutine != null)
			StopCoroutine(checkPathRoutine);
		checkPathRoutine = StartCoroutine(checkPath());
	}

	public void Hide()
	{
		points = null;
		curvedPoints = null;
		GetComponent<MeshFilter>().mesh = null;
		IsActive = false;
		if (checkPathRoutine != null)
			StopCoroutine(checkPathRoutine);
		checkPathRoutine = null;
		_renderer.enabled = false;
	}


	/// <summary>
	/// Shifts the stored points in place, which is the list the caller passed to Show, then
	/// rebuilds mesh and both length lists as Show does; IsActive, the renderer and the running
	/// loop are left as they are.
	/// </summary>
	public void AddOffset(Vector3 offset)
	{
		if (points == null || points.Count == 0 || !IsActive)
			return;

		for (int i = 0; i < points.Count; i++)
		{
			points[i] = points[i] + offset;
		}

		List<float> outLenghts;
		List<Vector3> optiPoints = CurvedRoll.OptimizePoint(points, 1852);
		curvedPoints = CurvedRoll.CalculateRoundedRoll(optiPoints, 1852, 5, out outLenghts);

		Mesh mesh = GetComponent<MeshFilter>().mesh;
		mesh = CurvedRoll.GetMesh(curvedPoints, 100);
		GetComponent<MeshFilter>().mesh = mesh;

		lenghts = new List<float>();
		int j = 0;
		for (int i = 0; i < optiPoints.Count; i++)
		{
			if(optiPoints[i] == points[j])
			{
				lenghts.Add(outLenghts[i]);
				j++;
			}
		}

		float total = 0;
		curvedLenghts = new List<float>();
		curvedLenghts.Add(0);
		for (int i = 0; i < curvedPoints.Count - 1; i++)
		{
			total += Vector3.Distance(curvedPoints[i], curvedPoints[i + 1]);
			curvedLenghts.Add(total);
		}
		totalRun = total;
	}

	/// <summary>
	/// Loops forever at one-second steps but only acts while active, playing and not in replay. A
	/// segment counts only if closer than limit, so idx stays -1 when every segment is farther
	/// away.
	/// </summary>
	IEnumerator checkPath()
	{
		while(true)
		{
			if (IsActive && Master.GameState == eGameState.PLAYING && !Master.Replay)
			{
				_renderer.enabled = false;
				float minPath = limit;
				int idx = -1;
				nearestPointOnPath = Vector3.zero;
				for (int i = 0; i < curvedPoints.Count - 1; i++)
				{
					Vector3 nearestInPath = Math3d.NearestPointOnFiniteLine(curvedPoints[i], curvedPoints[i + 1], StateManager.ActiveStateManager.AircraftPosition);
					float distance = Vector3.Distance(nearestInPath, StateManager.ActiveStateManager.AircraftPosition);
					if (distance < minPath)
					{
						minPath = distance;
						idx = i;
						nearestPointOnPath = nearestInPath;
					}
				}


				// Signed yaw-to-heading difference; within 15 degrees with a mission target
				// selected, the off-path timer is frozen.
				float aintendangle = Mathf.DeltaAngle(Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.y, RW_NavigationManager.instance.NavigationState.Heading);
				bool aicontrolled = false;
				if (StateManager.ActiveStateManager.missionTargetSelected && Mathf.Abs(aintendangle) < 15)
					aicontrolled = true;

				if (idx > -1)
				{
					distanceFromPath = minPath;
					// Cumulative length to the segment start plus the distance from that start to
					// the projected point.
					currentRun = curvedLenghts[idx] + Vector3.Distance(curvedPoints[idx], nearestPointOnPath);
					// ricerca prossimo waypoint
					for (int i = lenghts.Count - 1; i >= 0; --i)
					{
						// Scanning from the last waypoint back, the first whose length is below
						// currentRun + advance wins. Example: lenghts [0, 2000, 5000], advance
						// 400, currentRun 1700 gives 2100 > 2000 at i = 1, so nextPoint =
						// indexOffset + 2.
						if (currentRun + advance > lenghts[i])
						{
							nextPoint = i + indexOffset + 1;
							break;
						}
					}
					// ricerca prossimo waypoint per map next point
					int nextPointMap = nextPoint;
					// Same scan with 600 more lookahead; when it reaches a later waypoint the
					// aircraft is in the stretch just before nextPoint advances, the only place
					// altitude is checked.
					for (int i = lenghts.Count - 1; i >= 0; --i)
					{
						if (currentRun + advance + 600 > lenghts[i])
						{
							nextPointMap = i + indexOffset + 1;
							break;
						}
					}
					if (nextPointMap > nextPoint)
					{
						//controllo se l'altitudine dell'aereo rispetto al segmento più vicino è maggiore di 180 m
						if (alertAltitudeArmed && !RW_Main.Activity.isExam && Mathf.Abs(StateManager.ActiveStateManager.AircraftPosition.y - nearestPointOnPath.y) > 180)
						{


							// Fires once while armed, outside exams, when the aircraft is more
							// than 180 vertically from the nearest path point; the penalty uses
							// the same formula as incrementAlertLevel.
							TextMessageEntity message = TextMessageEntity.CreateLocalized("gen_flightpath_alert_altitude", TextMessageEntity.Character.CoPilot, TextMessageEntity.MessageUrgency.Moderate, 4, true);
							message.Show();

							if (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE)
								Level.ActiveLevel.StatsFlightPath -= (1.0f / (RW_Main.Activity.Flight.flightTime / 60.0f));
							else
								Level.ActiveLevel.StatsFlightPath -= 0.1f;

							//disarmo il "rilevatore" di allerta altitudine fino al prossimo waypoint
							alertAltitudeArmed = false;

							UnityEngine.Debug.Log("ALTITUDINE NON RISPETTATA " + Mathf.Abs(StateManager.ActiveStateManager.AircraftPosition.y - nearestPointOnPath.y).ToString());
						}
					}
					else
					{
						//riarmo il "rilevatore" di allerta altitudine
						alertAltitudeArmed = true;
					}
					//controllo per la fine
					if (idx == curvedLenghts.Count - 2 && Vector3.Distance(StateManager.ActiveStateManager.AircraftPosition, curvedPoints[curvedPoints.Count - 1]) < 1000)
					{
						accomplished = true;
						UnityEngine.Debug.Log("ACCOMPLISHED");
					}

					// sharedMaterial, so the colour change reaches every renderer using that
					// material; in simulation mode the ribbon stays hidden while on path.
					_renderer.sharedMaterial.color = ColorOK;
					if (!Master.SimulationMode)
						_renderer.enabled = true;
					alertLevel = 0;
					alertLevelTime = 0;
					alertLevelShowed = 0;
					onPath = true;
				}
				else if (Vector3.Distance(StateManager.ActiveStateManager.AircraftPosition, curvedPoints[curvedPoints.Count - 1]) < 2000)
				{
					//controllo per la fine
					accomplished = true;
					UnityEngine.Debug.Log("ACCOMPLISHED");
				}
				else
				{
					onPath = false;
					distanceFromPath = limit;
					_renderer.sharedMaterial.color = ColorKO;
					if (!Master.SimulationMode || alertLevel > 0)
						_renderer.enabled = true;
					if (!aicontrolled && !RW_Main.Activity.isExam && !RW_Main.Activity.isChallenge)
					{
						// Each tick adds one and raises at most one level: the timer reaching 7,
						// 25, 43 and 61 gives levels 1, 2, 3 and 4. Not counted in exams,
						// challenges or while aicontrolled.
						alertLevelTime += 1.0f;
						if (alertLevelTime > 60 && alertLevel < 4)
							incrementAlertLevel();
						else if (alertLevelTime > 42 && alertLevel < 3)
							incrementAlertLevel();
						else if (alertLevelTime > 24 && alertLevel < 2)
							incrementAlertLevel();
						else if (alertLevelTime > 6 && alertLevel < 1)
							incrementAlertLevel();
						showAlertLevel();
					}
				}
				
			}
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Levels one to three cost inc, 2·inc and 5·inc, so 8·inc before level four calls GameOver.
	/// inc is 0.1, or 1 / (flightTime / 60) for complete flights; a flightTime of 600 gives 0.1
	/// too.
	/// </summary>
	private void incrementAlertLevel()
	{
		alertLevel++;
		float inc = 0.1f;
		if (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE)
			inc = (1.0f / (RW_Main.Activity.Flight.flightTime / 60.0f));
		switch (alertLevel)
		{
			case 1:
				Level.ActiveLevel.StatsFlightPath -= inc;
				break;
			case 2:
				Level.ActiveLevel.StatsFlightPath -= (inc * 2);
				break;
			case 3:
				Level.ActiveLevel.StatsFlightPath -= (inc * 5);
				break;
			case 4:
				Level.ActiveLevel.GameOver(Localization.Get("mission_fail_leftflightpath"));
				break;
		}
	}

	private void showAlertLevel()
	{
		if (alertLevelShowed < alertLevel)
		{
			TextMessageEntity message = null;
			switch (alertLevel)
			{
				case 1:
					message = TextMessageEntity.CreateLocalized("gen_flightpath_alert1", TextMessageEntity.Character.CoPilot, TextMessageEntity.MessageUrgency.Moderate, 6, true);
					break;
				case 2:
					message = TextMessageEntity.CreateLocalized("gen_flightpath_alert2", TextMessageEntity.Character.CoPilot, TextMessageEntity.MessageUrgency.Moderate, 6, true);
					break;
				case 3:
					message = TextMessageEntity.CreateLocalized("gen_flightpath_alert3", TextMessageEntity.Character.CoPilot, TextMessageEntity.MessageUrgency.Priority, 6, true);
					break;
			}
			if (message != null)
				message.Show();
			alertLevelShowed = alertLevel;
		}
	}
}
