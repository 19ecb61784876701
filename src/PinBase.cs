using UnityEngine;

/// <summary>
/// A pin on the world map: the MapPin it shows and the MapManager that placed it (both set by
/// MapManager.ShowPin). It faces the pin's angle when it appears.
/// </summary>
public class PinBase : MonoBehaviour
{
	[System.NonSerialized]
	public MapPin MapPin;

	[System.NonSerialized]
	public MapManager mapManager;

	protected virtual void Start()
	{
		if (MapPin != null)
		{
			transform.localEulerAngles = new Vector3(0f, 0f, -MapPin.Angle);
		}
	}
}
