using UnityEngine;

/// <summary>
/// Watches a takeoff or a landing against the runway's ILS. limits gives the half-width across the
/// runway (x), the height above it (y) and the length along it (z). Leaving that box while on the
/// runway (below limits.y) first shows an alert; still outside after alertTime seconds, the level
/// is over. Checking ends with StopCheck, or by itself for a takeoff once the aircraft climbs above
/// limits.y or passes the end of the box.
/// </summary>
public class TakeoffAndLandingCheck : MonoBehaviour
{
	public enum State
	{
		TAKEOFF,
		LANDING
	}

	public float alertTime = 3f;

	private State m_state;
	private RW_ILS m_ils;
	private Vector3 m_limits;
	private float m_outsideTime;
	private TextMessageEntity m_alert;

	public void StartCheck(State state, RW_ILS ils, Vector3 limits)
	{
		m_state = state;
		m_ils = ils;
		m_limits = limits;
		m_outsideTime = 0f;
		m_alert = null;
		enabled = ils != null;
	}

	public void StopCheck()
	{
		enabled = false;
		m_outsideTime = 0f;
		m_ils = null;
	}

	void Update()
	{
		if (m_ils == null || Master.Replay || Master.GameState != eGameState.PLAYING)
			return;
		Aircraft aircraft = Level.ActiveLevel != null ? Level.ActiveLevel.ActiveAircraft : null;
		if (aircraft == null || aircraft.Stato == eAereoState.ESPLOSO)
			return;

		Vector3 local = m_ils.transform.InverseTransformPoint(aircraft.transform.position);
		bool onRunwayHeight = local.y < m_limits.y;
		bool inside = Mathf.Abs(local.x) <= m_limits.x && Mathf.Abs(local.z) <= m_limits.z;

		if (m_state == State.TAKEOFF && (!onRunwayHeight || Mathf.Abs(local.z) > m_limits.z))
		{
			// Airborne or past the runway: the takeoff is done.
			StopCheck();
			return;
		}

		if (!onRunwayHeight || inside)
		{
			m_outsideTime = 0f;
			return;
		}

		if (m_outsideTime == 0f)
		{
			m_alert = TextMessageEntity.CreateLocalized(LocalizationKeys.TakeoffAndLandingCheck.Alert, TextMessageEntity.Character.Tower, TextMessageEntity.MessageUrgency.Priority);
			m_alert.Show();
		}
		m_outsideTime += Time.deltaTime;
		if (m_outsideTime > alertTime)
		{
			StopCheck();
			string key = m_state == State.TAKEOFF ? LocalizationKeys.TakeoffAndLandingCheck.TakeoffGameover : LocalizationKeys.TakeoffAndLandingCheck.LandingGameover;
			Level.ActiveLevel.GameOver(Localization.Get(key));
		}
	}
}
