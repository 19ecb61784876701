using System;
using UnityEngine;

/// <summary>
/// Shades the world map by day and night: gives the map material the point where the sun is
/// overhead at the game's UTC time (_SunLatitude, _SunLongitude in degrees).
/// </summary>
public class DayNightCycleSet : MonoBehaviour
{
	public float RefreshInterval = 60f;

	private float m_elapsed;

	private void OnEnable()
	{
		Refresh();
	}

	private void Update()
	{
		m_elapsed += Time.unscaledDeltaTime;
		if (m_elapsed >= RefreshInterval)
		{
			Refresh();
		}
	}

	public void Refresh()
	{
		m_elapsed = 0f;
		Renderer mapRenderer = GetComponent<Renderer>();
		if (mapRenderer == null || mapRenderer.sharedMaterial == null)
		{
			return;
		}
		DateTime utc = RW_Main.TimeUtc == default(DateTime) ? DateTime.UtcNow : RW_Main.TimeUtc;
		// Declination of the sun through the year, and the longitude where it is noon.
		float declination = -23.44f * Mathf.Cos(2f * Mathf.PI / 365f * (utc.DayOfYear + 10));
		float longitude = Mathf.Repeat(180f - (float)utc.TimeOfDay.TotalHours * 15f + 180f, 360f) - 180f;
		mapRenderer.sharedMaterial.SetFloat("_SunLatitude", declination);
		mapRenderer.sharedMaterial.SetFloat("_SunLongitude", longitude);
	}
}
