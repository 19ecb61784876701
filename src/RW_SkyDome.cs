/*
 * Re-renders a reflection probe on a real-time timer whose period is set by the current quality
 * level, and turns the probe off at low quality. instance is set in Awake so other code can force
 * a refresh through refreshSkyboxCube.
 */
using UnityEngine;

public class RW_SkyDome : MonoBehaviour
{
	public ReflectionProbe probe;
	public static RW_SkyDome instance;
	private Camera cam;
	private float lastUpdate;
	public float updateInterval = 10f;

	private void Awake () 
	{
		instance = this;
	}

	/// <summary>
	/// With the default 10, the interval becomes 40 s; an index above 3 halves it to 20 and index 2
	/// doubles it to 80. Below 2, the probe, this component and the sky detail are switched off.
	/// </summary>
	void Start () 
	{
		updateInterval *= 4f;
		// A culling mask of 0 keeps every scene layer out of the probe's render.
		probe.cullingMask = 0;
		if (QualityController.Instance.Quality.CurrentQualityLevel.QualitySettingsIndex > 3) 
		{
			updateInterval = updateInterval / 2f;
		}
		if (QualityController.Instance.Quality.CurrentQualityLevel.QualitySettingsIndex == 2) 
		{
			updateInterval *= 2f;
		}
		if (QualityController.Instance.Quality.CurrentQualityLevel.QualitySettingsIndex < 2) 
		{
			probe.gameObject.SetActive(false);
			enabled = false;
			TOD_Sky.Instance.CloudQuality = TOD_CloudQualityType.Fastest;
			TOD_Sky.Instance.MeshQuality = TOD_MeshQualityType.Low;
		}
		lastUpdate = Time.realtimeSinceStartup;
	}

	public void refreshSkyboxCube () 
	{
		if (QualityController.Instance.Quality.CurrentQualityLevel.QualitySettingsIndex < 2) 
		{
			return;
		}
		probe.RenderProbe();
	}
		
	void Update () 
	{
		if (Time.timeScale <= 0f) return;
		// Real time is used, so the period does not depend on time scale; paused frames were
		// already skipped above.
		if (Time.realtimeSinceStartup - lastUpdate > updateInterval)
		{
			probe.RenderProbe();
			lastUpdate = Time.realtimeSinceStartup;
		}
	}
}
