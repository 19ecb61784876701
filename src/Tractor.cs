using UnityEngine;

/// <summary>
/// Pushback tractor placed under the nose wheel. It stays hooked to the active aircraft's front
/// wheel while pushing; once Completed it unhooks, drives away ahead and removes itself.
/// </summary>
public class Tractor : MonoBehaviour
{
	public float leaveSpeed = 6f;
	public float leaveTime = 6f;

	private bool m_completed;
	private float m_leaveTimeLeft;

	public void Completed()
	{
		m_completed = true;
		m_leaveTimeLeft = leaveTime;
	}

	void LateUpdate()
	{
		if (!m_completed)
		{
			Aircraft aircraft = Level.ActiveLevel != null ? Level.ActiveLevel.ActiveAircraft : null;
			if (aircraft != null && aircraft.wheelFront != null)
			{
				WheelCollider wheel = aircraft.wheelFront;
				transform.position = wheel.transform.position + Vector3.down * (wheel.suspensionDistance + wheel.radius);
				transform.rotation = aircraft.transform.rotation;
			}
			return;
		}

		transform.position += transform.forward * leaveSpeed * Time.deltaTime;
		m_leaveTimeLeft -= Time.deltaTime;
		if (m_leaveTimeLeft <= 0f)
			Destroy(gameObject);
	}
}
