using UnityEngine;

/// <summary>
/// World-map pin of a managed airport: a label with the airport's title, white when the airport is
/// open to the player and grey otherwise, shown only when the map is zoomed in closer than the
/// pin's ZoomTo, and kept the same size on screen.
/// </summary>
public class PinAirport : PinBase
{
	public TextMesh label;
	// Orthographic size at which the label has its prefab scale.
	public float referenceZoom = 100f;

	private Vector3 m_labelScale = Vector3.one;
	private MapAirportPin m_airportPin;

	public void SetData(MapAirportPin pin)
	{
		m_airportPin = pin;
		if (label != null)
		{
			if (m_airportPin != null)
			{
				label.text = m_airportPin.Title;
				AirportForAircraftData.AirportState state = m_airportPin.airportForAircraftData.airportState;
				bool open = state == AirportForAircraftData.AirportState.AVAILABLE || state == AirportForAircraftData.AirportState.CONTRACT_IN_PROGRESS;
				label.color = open ? StaticConf.ConstColor.AirportSelected : StaticConf.ConstColor.AirportsNotAvailable;
			}
			m_labelScale = label.transform.localScale;
		}
	}

	public void RefreshLabel(float orthographicSize)
	{
		if (label == null || m_airportPin == null)
		{
			return;
		}
		bool visible = m_airportPin.ShowAlways || m_airportPin.ZoomTo <= 0f || orthographicSize <= m_airportPin.ZoomTo;
		label.gameObject.SetActive(visible);
		if (visible && referenceZoom > 0f)
		{
			label.transform.localScale = m_labelScale * (orthographicSize / referenceZoom);
		}
	}
}
