using UnityEngine;

/// <summary>
/// Flight telemetry the HUD and the level steps read each frame, taken from the active aircraft:
/// altitude (m), speed (m/s), vertical speed (m/s), speed trend, position and angles, passenger
/// comfort and the distance flown. It also holds the navigation targets: the mission's next flight
/// point and a custom target the pilot can switch to.
/// </summary>
public class StateManager : MonoBehaviour
{
	public static StateManager ActiveStateManager;

	/// <summary>
	/// Seconds of acceleration the speed trend looks ahead.
	/// </summary>
	public float speedTrendSeconds = 10f;

	[System.NonSerialized]
	public float Altitude;
	[System.NonSerialized]
	public float Speed;
	[System.NonSerialized]
	public float VerticalSpeed;
	/// <summary>
	/// Speed change expected over speedTrendSeconds at the current acceleration.
	/// </summary>
	[System.NonSerialized]
	public float DeltaSpeed;
	[System.NonSerialized]
	public Vector3 AircraftPosition;
	[System.NonSerialized]
	public Vector3 AircraftEulerAngles;
	/// <summary>
	/// 1 for a smooth flight, lower under vertical jolts and steep banks.
	/// </summary>
	[System.NonSerialized]
	public float Comfort = 1f;
	/// <summary>
	/// Horizontal distance travelled (m); steps reset it to measure from a point.
	/// </summary>
	[System.NonSerialized]
	public float distanceFlied;

	[System.NonSerialized]
	public bool missionTargetSelected = true;
	[System.NonSerialized]
	public RW_FlightPoint MissionTarget;
	[System.NonSerialized]
	public RW_FlightPoint CustomTarget;

	private bool m_hasLast;
	private Vector3 m_lastPosition;
	private float m_lastSpeed;
	private float m_lastVerticalSpeed;

	void Awake()
	{
		ActiveStateManager = this;
	}

	void OnDestroy()
	{
		if (ActiveStateManager == this)
			ActiveStateManager = null;
	}

	public void SetMissionTarget(RW_FlightPoint target)
	{
		MissionTarget = target;
		if (missionTargetSelected)
			RW_NavigationManager.instance.SetWaypoint(target);
	}

	/// <summary>
	/// Navigation switches between the mission target and the custom one, and steers to it.
	/// </summary>
	public void SwitchMissionCustom()
	{
		missionTargetSelected = !missionTargetSelected;
		RW_NavigationManager.instance.SetWaypoint(missionTargetSelected ? MissionTarget : CustomTarget);
	}

	void Update()
	{
		if (Level.ActiveLevel == null || Level.ActiveLevel.ActiveAircraft == null)
		{
			m_hasLast = false;
			return;
		}

		AircraftBase aircraft = Level.ActiveLevel.ActiveAircraft;
		float dt = Time.deltaTime;

		AircraftPosition = aircraft.transform.position;
		AircraftEulerAngles = aircraft.transform.eulerAngles;
		Altitude = aircraft.Altitude;
		Speed = aircraft.Velocita;

		if (!m_hasLast || dt <= 0f)
		{
			m_hasLast = true;
			m_lastPosition = AircraftPosition;
			m_lastSpeed = Speed;
			m_lastVerticalSpeed = 0f;
			return;
		}

		Vector3 move = AircraftPosition - m_lastPosition;
		VerticalSpeed = move.y / dt;
		distanceFlied += new Vector2(move.x, move.z).magnitude;

		float acceleration = (Speed - m_lastSpeed) / dt;
		DeltaSpeed = Mathf.Lerp(DeltaSpeed, acceleration * speedTrendSeconds, Mathf.Clamp01(dt * 2f));

		// Vertical jolts (in g) and bank beyond 30 degrees lower the comfort.
		float verticalG = Mathf.Abs(VerticalSpeed - m_lastVerticalSpeed) / dt / 9.81f;
		float bank = Mathf.Abs(Mathf.DeltaAngle(0f, AircraftEulerAngles.z));
		float targetComfort = Mathf.Clamp01(1f - verticalG * 0.6f - Mathf.Max(0f, bank - 30f) / 60f);
		Comfort = Mathf.Lerp(Comfort, targetComfort, Mathf.Clamp01(dt * 2f));

		m_lastPosition = AircraftPosition;
		m_lastSpeed = Speed;
		m_lastVerticalSpeed = VerticalSpeed;
	}
}
