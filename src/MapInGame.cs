using UnityEngine;

/// <summary>
/// The world map shown in flight on control panel 3: the scene's MapManager, set to the current
/// terrain's projection and centred on the aircraft.
/// </summary>
public class MapInGame : MonoBehaviour
{
	public static MapInGame instance;

	public MapManager mapManager;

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

	public void initializeMap(bool centerOnAircraft)
	{
		MapManager map = mapManager != null ? mapManager : MapManager.ActiveMapManager;
		if (map == null || RW_WorldManager.instance == null)
		{
			return;
		}
		map.Polar = RW_WorldManager.instance.Polar;
		if (centerOnAircraft && RW_WorldManager.instance.CurrentCoord != null)
		{
			map.ZoomImmediate(RW_WorldManager.instance.CurrentCoord.Latitude, RW_WorldManager.instance.CurrentCoord.Longitude);
		}
		map.Refresh();
	}
}
