/*
 * Draws a ribbon mesh along a taxi route and checks the player's aircraft against it once a
 * second. Show rounds the route into curve points, builds the mesh, caches cumulative lengths and
 * starts the checkPath coroutine, and Hide clears the route and stops it. Each check updates
 * distance, progress and the next route point. It raises off-path alert levels with score
 * penalties and a game over at the fourth, and applies idle-time alerts. It also penalises
 * crossing to the other side of an AI aircraft between the cross-path manager's start and
 * cross-point events. GetPathLengthToNearestPoint and GetPointOnPath convert between positions and
 * distance along the curve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TaxiwayPathRibbon : MonoBehaviour
{
	/// <summary>
	/// Coroutine period in seconds; idleTime grows by this amount on each check, while
	/// alertLevelTime counts checks.
	/// </summary>
	private const float CHECK_PATH_UPDATE_TIME = 1.0f;

	public Color ColorOK;
	public Color ColorKO;
	/// <summary>
	/// Greatest distance from the curve at which the aircraft still counts as on the path; segments
	/// farther away are ignored by the check.
	/// </summary>
	public float limit = 200;
	/// <summary>
	/// Look-ahead distance added to the current run when choosing nextPoint.
	/// </summary>
	public float advance = 20;
	private float m_pathWidth = 16;

	[System.NonSerialized]
	public float distanceFromPath = 5000;
	[System.NonSerialized]
	public bool IsActive;

	[System.NonSerialized]
	public int nextPoint = -1;

	[System.NonSerialized]
	public float currentRun;

	[System.NonSerialized]
	public bool accomplished = false;

	/// <summary>
	/// Runs from 0 to 4 while the aircraft is off the path, where 4 triggers game over; any check
	/// back on the path resets it to 0.
	/// </summary>
	[System.NonSerialized]
	public int alertLevel = 0;

	[System.NonSerialized]
	public Mesh taxiwayMesh;

	private int indexOffset;
	private List<Vector3> points;
	private List<Vector3> curvedPoints;
	/// <summary>
	/// Filled by CalculateRoundedRoll and compared with the run length to pick nextPoint.
	/// </summary>
	private List<float> lenghts;
	/// <summary>
	/// Cumulative distance along curvedPoints: entry k is the length from curvedPoints[0] to
	/// curvedPoints[k] and entry 0 is 0, so there is one entry per curve point.
	/// </summary>
	private List<float> curvedLenghts;
	private MeshRenderer _renderer;

	/// <summary>
	/// Counts consecutive off-path checks and is compared with 4, 12, 20 and 60.
	/// </summary>
	private float alertLevelTime = 0;
	/// <summary>
	/// Highest alert level already announced, so each level's message shows once.
	/// </summary>
	private int alertLevelShowed = 0;

    private bool isCrossPathAiTriggered = false;
    private CrossPathAINav airplaneCross;
    /// <summary>
    /// Side (+1 or -1) of the AI aircraft's local x axis that the player's aircraft was on when the
    /// crossing aircraft started.
    /// </summary>
    private float xRelativePosition;

    private const float MAX_IDLE_SPEED = 2f;
    /// <summary>
    /// Defaults in seconds, which Show replaces with server config values when those are available.
    /// </summary>
    private float firstIdleAlertTime = 60f;
    private float secondIdleAlertTime = 90f;
    private bool firstIdleAlertEnabled = false;
    private bool secondIdleAlertEnabled = false;
    private float idleTime = 0f;

    private Coroutine checkPathRoutine;

    void Awake()
	{
		_renderer = GetComponent<MeshRenderer>();
	}

	public void Show(List<Vector3> _points, int _indexOffset)
	{
        // Removing before adding keeps a single subscription across repeated Show calls; both
        // handlers unsubscribe themselves after firing once, so each Show rearms them.
        TaxiwayManager.instance.crossPathManager.OnAircraftStart -= HandleAircraftStart;
        TaxiwayManager.instance.crossPathManager.OnAircraftStart += HandleAircraftStart;

        TaxiwayManager.instance.crossPathManager.OnAircraftOnCrossPoint -= HandleAircraftCrossPoint;
        TaxiwayManager.instance.crossPathManager.OnAircraftOnCrossPoint += HandleAircraftCrossPoint;

        points = _points;
		indexOffset = _indexOffset;
		// Rounds the corners of the route; lenghts comes out of the same call.
		curvedPoints = CurvedRoll.CalculateRoundedRoll(points, 40.0f, 5, out lenghts);
		taxiwayMesh = CurvedRoll.GetMesh(curvedPoints, m_pathWidth);
		GetComponent<MeshFilter>().mesh = taxiwayMesh;

		IsActive = true;
		accomplished = false;

        float _previousDistance = 0.0f;
        curvedLenghts = new List<float>();
        curvedLenghts.Add (0);
        // Example: curve points 10 and then 15 apart give curvedLenghts [0, 10, 25].
        for (int i = 0; i < curvedPoints.Count - 1; i++)
        {
            _previousDistance = _previousDistance + Vector3.Distance(curvedPoints[i], curvedPoints[i + 1]);
            curvedLenghts.Add (_previousDistance);
        }

        // Stays hidden until the first check picks the on-path or off-path colour.
        _renderer.enabled = false;

        idleTime = 0f;
        firstIdleAlertEnabled = false;
        secondIdleAlertEnabled = false;
        if (ApplicationContext.current.serverPlayFab != null)
        {
            firstIdleAlertTime = ApplicationContext.current.serverPlayFab.datasets.configData.FirstIdleAlertTime;
            secondIdleAlertTime = ApplicationContext.current.serverPlayFab.datasets.configData.SecondIdleAlertTime;
        }

		// Stopping the previous routine keeps one check loop per ribbon.
		if (checkPathRoutine != null)
		{
			StopCoroutine (checkPathRoutine);
		}
		checkPathRoutine = StartCoroutine (checkPath ());
	}

	public void Hide()
	{
		points = null;
		curvedPoints = null;
		GetComponent<MeshFilter>().mesh = null;
		taxiwayMesh = null;
		IsActive = false;
		if (checkPathRoutine != null)
		{
			StopCoroutine (checkPathRoutine);
			checkPathRoutine = null;
		}
		_renderer.enabled = false;
        idleTime = 0f;
        firstIdleAlertEnabled = false;
        secondIdleAlertEnabled = false;
    }

	/// <summary>
	/// Searches every segment, with no distance limit, for the projection closest to endPoint. It
	/// returns curvedLenghts at that segment's start plus the distance from the start to the
	/// projection. Example: curvedLenghts [0, 10, 25] and a projection 4 into the second segment
	/// gives 14. It needs the curve data that Show builds.
	/// </summary>
	public float GetPathLengthToNearestPoint(Vector3 endPoint)
	{
		// find section
		float _minDistance = float.MaxValue;
		int _section_index = -1;
		Vector3 _closestPointFound = Vector3.zero;
		for (int i = 0; i < curvedPoints.Count - 1; i++)
		{
			Vector3 _closestPoint = Math3d.NearestPointOnFiniteLine(curvedPoints[i], curvedPoints[i+1], endPoint);
			float _currentDistance = Vector3.Distance(_closestPoint, endPoint);
			if (_currentDistance < _minDistance)
			{
				_minDistance = _currentDistance;
				_section_index = i;
				_closestPointFound = _closestPoint;
			}
		}


		// retrieve length from beginning
		float _previousDistance = 0.0f;
		_previousDistance = curvedLenghts[_section_index];

		// add last bit
		_previousDistance += Vector3.Distance(_closestPointFound, curvedPoints[_section_index]);

		return _previousDistance;
	}

	/// <summary>
	/// Finds the first curve point whose cumulative length reaches lengthFromStart, then steps back
	/// from it toward the previous point by the shortfall; dir is the unit direction of travel on
	/// that segment. Example: curvedLenghts [0, 10, 25] and 18 give i = 2 and a point 7 back from
	/// point 2. Lengths beyond the total return the final point with the last segment's direction.
	/// </summary>
	public Vector3 GetPointOnPath(float lengthFromStart, out Vector3 dir)
	{
		// Starting at 1 makes i the end of a segment, so i - 1 is a valid index.
		int i = 1;
		while (i < curvedLenghts.Count && lengthFromStart > curvedLenghts[i])
		{
			i ++;
		}

        // Results used when lengthFromStart exceeds the total length and the loop runs off the
        // end.
        Vector3 _point = curvedPoints[curvedPoints.Count - 1];
		dir = (_point - curvedPoints[curvedPoints.Count - 2]).normalized;

        if (i < curvedLenghts.Count)
		{
			// For a negative length i stays 1 and the shortfall exceeds the first segment, so the
			// point lies before curvedPoints[0] on that segment's line.
			float _missingDistance = curvedLenghts[i] - lengthFromStart;
			Vector3 _component = curvedPoints[i-1] - curvedPoints[i];
			_component.Normalize();
            dir = -_component;
			_component *= _missingDistance;
			_point = curvedPoints[i] + _component;
		}
		return _point;

	}


	IEnumerator checkPath()
	{
		while (true)
		{
			// The loop keeps waiting but does nothing while inactive, during replays or outside
			// the PLAYING state.
			if (IsActive) 
			{
				if(Master.GameState == eGameState.PLAYING && !Master.Replay)
				{
					_renderer.enabled = false;
					// Starting the search at limit means only segments closer than limit can be
					// picked; if none qualify, _section_index stays -1 and the off-path branch
					// runs.
					float _distance = limit;
					int _section_index = -1;
					Vector3 _closestPointFound = Vector3.zero;
					for (int i = 0; i < curvedPoints.Count - 1; i++)
					{
						Vector3 _closestPoint = Math3d.NearestPointOnFiniteLine(curvedPoints[i], curvedPoints[i+1], StateManager.ActiveStateManager.AircraftPosition);
						float _currentDistance = Vector3.Distance(_closestPoint, StateManager.ActiveStateManager.AircraftPosition);
						if (_currentDistance < _distance)
						{
							_distance = _currentDistance;
							_section_index = i;
							_closestPointFound = _closestPoint;
						}
					}

					if (_section_index > -1)
					{
						distanceFromPath = _distance;

						float _currentDistance = 0.0f;
						// Both branches give the same value because curvedLenghts[0] is 0.
						if (_section_index <= 0)
						{
							_currentDistance = Vector3.Distance(_closestPointFound, curvedPoints[_section_index]);
                        }
						else
						{
							_currentDistance = curvedLenghts[_section_index] + Vector3.Distance(curvedPoints[_section_index], _closestPointFound);
                        }

						currentRun = _currentDistance;
						// Scans from the end, so nextPoint comes from the highest index whose
						// lenghts value is below currentRun + advance. Example: currentRun 95,
						// advance 20 and lenghts [0, 100, 250] give i = 1 and nextPoint =
						// indexOffset + 2. If no value qualifies, nextPoint keeps its old value.
						for (int i = lenghts.Count-1; i>=0; i--) 
						{
							if (_currentDistance + advance > lenghts[i])
							{
								nextPoint = i + indexOffset + 1;
								break;
							}
						}

						// Done when the aircraft is on the last segment and within 80 of the
						// route's end; only Show sets accomplished back to false.
						if (_section_index == curvedLenghts.Count - 2 && Vector3.Distance(StateManager.ActiveStateManager.AircraftPosition, curvedPoints[curvedPoints.Count - 1]) < 80)
						{
							accomplished = true;
							Debug.Log ("ACCOMPLISHED");
						}

						_renderer.sharedMaterial.color = ColorOK;
						if(!Master.SimulationMode)
						{
							_renderer.enabled = true;
						}

						// Returning to the path clears the escalation, so a later departure starts
						// again from level 0 and its messages show again.
						alertLevel = 0;
						alertLevelTime = 0;
						alertLevelShowed = 0;

					}
					else
					{
						distanceFromPath = limit;
						_renderer.sharedMaterial.color = ColorKO;
						// In simulation mode the red ribbon appears only once the first alert
						// level is reached.
						if(!Master.SimulationMode || alertLevel > 0) 
						{
							_renderer.enabled = true;
						}

                        // At most one level is added per check, so levels come on the 5th, 13th,
                        // 21st and 61st consecutive off-path check. Example: on the fifth check
                        // alertLevelTime becomes 5, which is over 4, so the level goes to 1.
                        alertLevelTime++;
                        if (alertLevelTime > 60f && alertLevel < 4)
                        {
                            incrementAlertLevel();
                        }
                        else if (alertLevelTime > 20f && alertLevel < 3)
                        {
                            incrementAlertLevel();
                        }
                        else if (alertLevelTime > 12f && alertLevel < 2)
                        {
                            incrementAlertLevel();
                        }
                        else if (alertLevelTime > 4f && alertLevel < 1)
                        {
                            incrementAlertLevel();
                        }

                        //Show popup
                        if (!RW_Main.Activity.isExam)
                        {
                            showAlertLevel();
                        }
                    }

                    if (!RW_Main.Activity.isExam)
                    {
                        CheckIdleAlert();
                    }

                    // Fires when the player's aircraft ends up on the other side of the AI
                    // aircraft's local x axis before the cross-point event clears the flag; the
                    // penalty is halved on two-hub complete flights.
                    if (isCrossPathAiTriggered && IsAircraftOverCrossPathLimit())
                    {
                        var text = TextMessageEntity.CreateLocalized ("msg_crosspath_failed", TextMessageEntity.Character.Tower, 5.0f, true);
                        text.Show();
                        airplaneCross.Stop();

                        if (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE && RW_Main.Activity.isOnTwoHub)
                        {
                            Level.ActiveLevel.StatsTaxiwayPath -= 0.05f;
                        }
                        else
                        {
                            Level.ActiveLevel.StatsTaxiwayPath -= 0.1f;
                        }

                        isCrossPathAiTriggered = false;
                    }
                }
			}
			yield return new WaitForSeconds(CHECK_PATH_UPDATE_TIME);
		}
	}

    private void CheckIdleAlert()
    {
        // Divides by the map unit divisor; a result below MAX_IDLE_SPEED counts as idle.
        float currentSpeed = Level.ActiveLevel.ActiveAircraft.Velocita / MapUtils.meterToKnotDivision;
        if (currentSpeed < MAX_IDLE_SPEED)
        {
            // The second alert is tested first, and each alert fires once per idle stretch. With
            // the defaults, idleTime is 60 on the 61st slow check, giving the first alert and
            // -0.5. It is 90 on the 91st, giving the second alert and -0.25, or -0.125 on two-hub
            // complete flights.
            if (!secondIdleAlertEnabled && idleTime >= secondIdleAlertTime)
            {
                if (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE && RW_Main.Activity.isOnTwoHub)
                {
                    Level.ActiveLevel.StatsTaxiwayPath -= 0.125f;
                }
                else
                {
                    Level.ActiveLevel.StatsTaxiwayPath -= 0.25f;
                }

                TextMessageEntity entity = TextMessageEntity.CreateLocalized("msg_idle_second_alert", TextMessageEntity.Character.CoPilot, false);
                entity.Show();

                firstIdleAlertEnabled = false;
                secondIdleAlertEnabled = true;
            }
            else if (!secondIdleAlertEnabled && !firstIdleAlertEnabled && idleTime >= firstIdleAlertTime)
            {
                Level.ActiveLevel.StatsTaxiwayPath -= 0.5f;

                TextMessageEntity entity = TextMessageEntity.CreateLocalized("msg_idle_first_alert", TextMessageEntity.Character.CoPilot, false);
                entity.Show();

                firstIdleAlertEnabled = true;
                secondIdleAlertEnabled = false;
            }

            // Added after the tests, so the first slow check sees idleTime 0.
            idleTime = idleTime + CHECK_PATH_UPDATE_TIME;
        }
        else
        {
            // Any check at or above idle speed restarts the count and hides an idle message that
            // is showing.
            idleTime = 0f;

            if (firstIdleAlertEnabled || secondIdleAlertEnabled)
            {
                firstIdleAlertEnabled = false;
                secondIdleAlertEnabled = false;
                TextMessageEntity.Hide();
            }
        }
    }

    /// <summary>
    /// One-shot handler that records the crossing AI and which side of its local x axis the
    /// player's aircraft is on; Mathf.Sign counts 0 as +1.
    /// </summary>
    private void HandleAircraftStart(CrossPathAINav crossPath)
    {
        TaxiwayManager.instance.crossPathManager.OnAircraftStart -= HandleAircraftStart;
        airplaneCross = crossPath;
        Vector3 localPosition = airplaneCross.AircraftTransform.InverseTransformPoint(Level.ActiveLevel.ActiveAircraft.transform.position);
        xRelativePosition = Mathf.Sign(localPosition.x);
        isCrossPathAiTriggered = true;
    }

    /// <summary>
    /// One-shot handler: once the AI reaches the cross point, the side check stops.
    /// </summary>
    private void HandleAircraftCrossPoint(CrossPathAINav crossPath)
    {
        TaxiwayManager.instance.crossPathManager.OnAircraftOnCrossPoint -= HandleAircraftCrossPoint;
        isCrossPathAiTriggered = false;
    }

    /// <summary>
    /// True when the player's side relative to the AI aircraft differs from the side recorded at
    /// start.
    /// </summary>
    private bool IsAircraftOverCrossPathLimit()
    {
        Vector3 localPosition = airplaneCross.AircraftTransform.InverseTransformPoint(Level.ActiveLevel.ActiveAircraft.transform.position);
        return !(Mathf.Sign(localPosition.x) == xRelativePosition);
    }

	/// <summary>
	/// Raises the level by one and deducts 0.1, 0.2 or 0.5 for levels 1 to 3, while level 4 ends
	/// the mission with no deduction. Penalties are halved on two-hub complete flights, so level 3
	/// costs 0.25 there.
	/// </summary>
	private void incrementAlertLevel() 
	{
		alertLevel++;
		float penaltyValue = 0f;

		switch (alertLevel)
		{
		case 1:
			penaltyValue = 0.1f;
			break;
		case 2:
			penaltyValue = 0.2f;
			break;
		case 3:
			penaltyValue = 0.5f;
			break; 
		case 4:

			Level.ActiveLevel.GameOver(Localization.Get("mission_fail_lefttaxiway"));

			break;
		}

        if (RW_Main.Activity.Type == RW_FlightActivityType.FLIGHT_COMPLETE && RW_Main.Activity.isOnTwoHub)
        {
            penaltyValue = penaltyValue / 2;
        }

        Level.ActiveLevel.StatsTaxiwayPath -= penaltyValue;
	} 

	/// <summary>
	/// Shows the current level's message once; level 4 has no message and is only recorded as
	/// shown.
	/// </summary>
	private void showAlertLevel() 
	{
		if ( alertLevelShowed < alertLevel) {
			TextMessageEntity text = null;
			switch (alertLevel) 
			{
				case 1:
				text = TextMessageEntity.CreateLocalized ("gen_taxiwaypath_alert1", TextMessageEntity.Character.CoPilot,
					TextMessageEntity.MessageUrgency.Moderate, 6.0f, true);
				break;
				case 2:
				text = TextMessageEntity.CreateLocalized ("gen_taxiwaypath_alert2", TextMessageEntity.Character.CoPilot,
					TextMessageEntity.MessageUrgency.Moderate, 6.0f, true);
				break;
				case 3:
				text = TextMessageEntity.CreateLocalized ("gen_taxiwaypath_alert3", TextMessageEntity.Character.CoPilot,
					TextMessageEntity.MessageUrgency.Priority, 6.0f, true);
				break; 
			}
			if (text != null) 
			{
				text.Show ();
			}
			alertLevelShowed = alertLevel;
		}
	}
}
