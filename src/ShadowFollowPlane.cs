/*
 * Lays this shadow mesh on the ground below the active aircraft while the aircraft's altitude is
 * under 50, by raycasting down from 5 units above it. The shadow follows the aircraft's heading,
 * fades with height and narrows with bank. Rain particles play while the shadow shows in rain or
 * storm; otherwise the mesh is hidden and the particles are stopped.
 */
using UnityEngine;

public class ShadowFollowPlane : MonoBehaviour {
	
	private MeshRenderer _renderer;
	public ParticleSystem m_rainParticles;
	private Vector3 _scale = new Vector3(1.0f, 1.0f, 1.0f);

	public Vector3 Offset = Vector3.zero;

	void Awake()
	{
		_renderer = GetComponent<MeshRenderer>();
		_scale = transform.localScale;
	}

	public void LateUpdate()
	{
		if (Level.ActiveLevel != null && Level.ActiveLevel.ActiveAircraft != null)
		{
			if (Level.ActiveLevel.ActiveAircraft.Altitude < 50f)
			{
				Vector3 vector = Level.ActiveLevel.ActiveAircraft.transform.position + Vector3.up * 5f;
				Ray ray = new Ray(vector, Vector3.down);
				RaycastHit hit;
				int layerMask = 32768;
				if (Physics.Raycast(ray, out hit, 60f, layerMask))
				{
					transform.position = hit.point + Vector3.up * 0.1f;
					transform.eulerAngles = new Vector3(0f, Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.y, 0f);
					// Dividing Offset by lossyScale applies it at world size along the shadow's
					// rotated axes.
					transform.position = transform.TransformPoint(new Vector3(this.Offset.x / this.transform.lossyScale.x, this.Offset.y / this.transform.lossyScale.y, this.Offset.z / this.transform.lossyScale.z));
					// _Fade goes from 0 at 50 units above the hit point to 1 at the hit point; at
					// 25 units it is 0.5.
					_renderer.material.SetFloat("_Fade", Mathf.InverseLerp(50f, 0f, Level.ActiveLevel.ActiveAircraft.transform.position.y - hit.point.y));
					// The width follows the cosine of the roll with a floor of 0.2, so a roll of
					// 60 degrees gives half width.
					transform.localScale = new Vector3(_scale.x * Mathf.Clamp(Mathf.Abs(Mathf.Cos(Level.ActiveLevel.ActiveAircraft.transform.eulerAngles.z * 0.0174532924f)), 0.2f, 1f), 1f, _scale.z);
					_renderer.enabled = true;

					RW_WeatherType weatherType = RW_WeatherSet.instance.currentWeather.WeatherType;
					if (m_rainParticles!=null)
					{
						if (weatherType == RW_WeatherType.Rain || weatherType == RW_WeatherType.Storm)
						{
							m_rainParticles.Play();
						}
                        else
                            m_rainParticles.Stop();
					}
				}
				else
				{
					_renderer.enabled = false;
					if (m_rainParticles!=null)
						m_rainParticles.Stop();
				}
			}
			else
			{
				_renderer.enabled = false;
				if (m_rainParticles!=null)
					m_rainParticles.Stop();
			}
		}
		else
		{
			_renderer.enabled = false;
			if (m_rainParticles!=null)
					m_rainParticles.Stop();
		}
	}
}
