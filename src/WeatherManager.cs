using UnityEngine;

/// <summary>
/// Weather effects felt by one aircraft, set from a weather template (RW_Weather.WeatherTemplate):
/// 0 calm air, 1 storm turbulence, 2 light turbulence. Turbulence pushes the aircraft's body with
/// random vertical bumps and roll kicks in FixedUpdate.
/// </summary>
public class WeatherManager : MonoBehaviour
{
	// Per template: vertical bump acceleration (m/s²), roll kick (rad/s²), mean seconds between bumps.
	private static readonly float[,] s_templates = new float[,]
	{
		{ 0f, 0f, 0f },
		{ 4f, 0.15f, 1.5f },
		{ 1.5f, 0.05f, 3f },
	};

	private int m_template;
	private float m_bump;
	private float m_roll;
	private float m_interval;
	private float m_nextBump;
	private Rigidbody m_body;

	public void initFromWheaterTemplate(int template)
	{
		if (template < 0 || template >= s_templates.GetLength(0))
		{
			template = 0;
		}
		m_template = template;
		m_bump = s_templates[template, 0];
		m_roll = s_templates[template, 1];
		m_interval = s_templates[template, 2];
		m_nextBump = m_interval;
		if (m_body == null)
		{
			m_body = GetComponentInParent<Rigidbody>();
		}
	}

	private void FixedUpdate()
	{
		if (m_template == 0 || m_body == null || Master.Replay || Master.Paused)
		{
			return;
		}
		m_nextBump -= Time.fixedDeltaTime;
		if (m_nextBump > 0f)
		{
			return;
		}
		m_nextBump = m_interval * UnityEngine.Random.Range(0.5f, 1.5f);
		m_body.AddForce(Vector3.up * UnityEngine.Random.Range(-m_bump, m_bump), ForceMode.Acceleration);
		m_body.AddTorque(m_body.transform.forward * UnityEngine.Random.Range(-m_roll, m_roll), ForceMode.Acceleration);
	}
}
