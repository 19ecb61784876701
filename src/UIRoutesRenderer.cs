using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the player's air routes (RW_Main.SelectedAirRoutes) on the world map as segments between
/// the pin positions of their two airports; rebuilt when a zoom ends.
/// </summary>
public class UIRoutesRenderer : MonoBehaviour
{
	public MapManager mapManager;

	/// <summary>The segments drawn, in map space: start and end of each route.</summary>
	private List<Vector3[]> m_segments = new List<Vector3[]>();

	private void OnEnable()
	{
		MapZoomingEnd();
	}

	public void MapZoomingEnd()
	{
		m_segments.Clear();
		MapManager map = mapManager != null ? mapManager : MapManager.ActiveMapManager;
		if (!enabled || map == null || RW_Main.SelectedAirRoutes == null)
		{
			return;
		}
		foreach (UserAirRouteData route in RW_Main.SelectedAirRoutes)
		{
			RW_Airport hub = RW_Main.GetAirport(route.AirportHubID);
			RW_Airport other = RW_Main.GetAirport(route.AirportOtherID);
			if (hub == null || other == null)
			{
				continue;
			}
			m_segments.Add(new Vector3[]
			{
				map.CalculatePinPosition(hub.Latitude, hub.Longitude),
				map.CalculatePinPosition(other.Latitude, other.Longitude)
			});
		}
	}
}
