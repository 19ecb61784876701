using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Applies one RW_Weather to the running level: cloud density and base, fog, rain/snow/storm
/// effects (prefabs Scene/Rain, Scene/Snow, Scene/Storm) and wind with gusts on the aircraft.
/// With DynamicWeather set, the weather follows the nearest METAR station while flying.
/// </summary>
public class RW_WeatherSet : MonoBehaviour
{
	public static RW_WeatherSet instance;

	/// <summary>Levels with a fixed weather turn this off before loading theirs.</summary>
	public static bool DynamicWeather = true;

	// Seconds between two looks for a nearer station, and the blend time of such a change.
	public float DynamicCheckInterval = 60f;
	public float DynamicTransitionTime = 30f;

	[System.NonSerialized]
	public RW_Weather currentWeather;

	/// <summary>0 (no clouds) to 4 (overcast); the HD terrain emits 200–400 clouds per unit.</summary>
	[System.NonSerialized]
	public int CloudsDensity;

	private GameObject m_precipitation;
	private bool m_precipitationVisible = true;
	private float m_fogFrom;
	private float m_fogTo;
	private float m_transitionTime;
	private float m_transitionElapsed;
	private float m_dynamicElapsed;

	/// <summary>True when the sun is down: the sky's state, else the clock at the current place.</summary>
	public bool isNight
	{
		get
		{
			if (TOD_Sky.Instance != null)
			{
				return TOD_Sky.Instance.IsNight;
			}
			float longitude = RW_WorldManager.instance != null && RW_WorldManager.instance.CurrentCoord != null ? RW_WorldManager.instance.CurrentCoord.Longitude : 0f;
			float localHour = Mathf.Repeat((float)RW_Main.TimeUtc.TimeOfDay.TotalHours + longitude / 15f, 24f);
			return localHour < 6f || localHour >= 19f;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void LoadWeather(RW_Weather weather)
	{
		LoadWeather(weather, 0f);
	}

	/// <summary>
	/// Makes weather the current one. Fog blends in over transitionTime seconds (at once for 0);
	/// clouds, precipitation and wind change at once.
	/// </summary>
	public void LoadWeather(RW_Weather weather, float transitionTime)
	{
		if (weather == null)
		{
			return;
		}
		currentWeather = weather;
		CloudsDensity = (int)weather.CloudType;
		if (weather.WeatherType == RW_WeatherType.Storm)
		{
			CloudsDensity = Mathf.Max(CloudsDensity, (int)RW_CloudType.Broken);
		}
		Shader.SetGlobalFloat("_CloudBase", weather.CloudsBase);

		// Fog: exponential density that leaves 2% of the light at the visibility distance.
		float visibility = weather.WeatherType == RW_WeatherType.Fog ? Mathf.Min(weather.Visibility, 1000f) : weather.Visibility;
		m_fogFrom = RenderSettings.fog ? RenderSettings.fogDensity : 0f;
		m_fogTo = visibility < 9999f ? 3.912f / Mathf.Max(visibility, 50f) : 0f;
		m_transitionTime = Mathf.Max(0f, transitionTime);
		m_transitionElapsed = 0f;
		ApplyFog(m_transitionTime > 0f ? 0f : 1f);

		SetPrecipitation(weather.WeatherType);
		ApplyWind(weather);
		Debug.Log("LoadWeather " + weather);
	}

	/// <summary>
	/// Called once the aircraft is placed at its start altitude: precipitation falls only below
	/// the cloud base, so it is hidden when the start is above it.
	/// </summary>
	public void CheckStartUnder(float altitude)
	{
		if (currentWeather == null)
		{
			return;
		}
		SetPrecipitationVisible(altitude < currentWeather.CloudsBase);
	}

	public bool isRaining()
	{
		return currentWeather != null && m_precipitation != null && m_precipitationVisible &&
			(currentWeather.WeatherType == RW_WeatherType.Rain || currentWeather.WeatherType == RW_WeatherType.Storm);
	}

	/// <summary>Clears the precipitation particles, so a replay starts without the live ones.</summary>
	public void InitReplay()
	{
		if (m_precipitation == null)
		{
			return;
		}
		foreach (ParticleSystem ps in m_precipitation.GetComponentsInChildren<ParticleSystem>(true))
		{
			ps.Clear();
		}
	}

	private void Update()
	{
		if (m_transitionElapsed < m_transitionTime)
		{
			m_transitionElapsed += Time.deltaTime;
			ApplyFog(Mathf.Clamp01(m_transitionElapsed / m_transitionTime));
		}

		if (currentWeather == null || Level.ActiveLevel == null || Level.ActiveLevel.ActiveAircraft == null || Master.Replay)
		{
			return;
		}
		// Precipitation shows only below the cloud base.
		SetPrecipitationVisible(Level.ActiveLevel.ActiveAircraft.transform.position.y < currentWeather.CloudsBase);

		if (DynamicWeather && RW_WorldManager.instance != null && RW_WorldManager.instance.CurrentCoord != null)
		{
			m_dynamicElapsed += Time.deltaTime;
			if (m_dynamicElapsed >= DynamicCheckInterval)
			{
				m_dynamicElapsed = 0f;
				RW_Weather nearest = RW_Main.GetNearestWeather(RW_WorldManager.instance.CurrentCoord.Latitude, RW_WorldManager.instance.CurrentCoord.Longitude);
				if (nearest != null && nearest != currentWeather && !string.IsNullOrEmpty(nearest.Ident))
				{
					LoadWeather(nearest, DynamicTransitionTime);
				}
			}
		}
	}

	private void ApplyFog(float t)
	{
		float density = Mathf.Lerp(m_fogFrom, m_fogTo, t);
		RenderSettings.fog = density > 0f;
		RenderSettings.fogDensity = density;
	}

	private void SetPrecipitation(RW_WeatherType type)
	{
		string name = null;
		switch (type)
		{
			case RW_WeatherType.Rain: name = "Rain"; break;
			case RW_WeatherType.Snow: name = "Snow"; break;
			case RW_WeatherType.Storm: name = "Storm"; break;
		}
		string current = m_precipitation != null ? m_precipitation.name : null;
		if (name != null && current == name + "(Clone)")
		{
			return;
		}
		if (m_precipitation != null)
		{
			Destroy(m_precipitation);
			m_precipitation = null;
		}
		if (name != null)
		{
			Object prefab = Resources.Load("Scene/" + name);
			if (prefab != null)
			{
				m_precipitation = Instantiate(prefab) as GameObject;
			}
			if (m_precipitation != null)
			{
				m_precipitation.name = name + "(Clone)";
				m_precipitation.SetActive(m_precipitationVisible);
			}
		}
	}

	private void SetPrecipitationVisible(bool visible)
	{
		m_precipitationVisible = visible;
		if (m_precipitation != null && m_precipitation.activeSelf != visible)
		{
			m_precipitation.SetActive(visible);
		}
	}

	private void ApplyWind(RW_Weather weather)
	{
		// At level start the aircraft is not there yet: Level.Awake applies the wind itself.
		if (Level.ActiveLevel == null || Level.ActiveLevel.ActiveAircraft == null)
		{
			return;
		}
		if (weather.WindDuration > 0f && weather.WindStrenght > 0f)
		{
			Level.ActiveLevel.UpdateWindSetting(weather.Wind, weather.WindDirection, weather.WindDuration, weather.WindStrenght);
		}
		else
		{
			Level.ActiveLevel.UpdateWindSetting(weather.Wind, weather.WindDirection);
		}
	}
}
