using UnityEngine;

/// <summary>
/// The rain effect around the camera: it stays on the main camera and tells the cockpit
/// (CockpitOrientation) whether rain is falling on the windshield.
/// </summary>
public class RainFollow : MonoBehaviour
{
	public static RainFollow instance;

	public bool IsRaining
	{
		get { return RW_WeatherSet.instance != null && RW_WeatherSet.instance.isRaining(); }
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

	private void LateUpdate()
	{
		if (Camera.main != null)
		{
			transform.position = Camera.main.transform.position;
		}
	}
}
