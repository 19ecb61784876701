/*
 * Tracks when the aircraft's collider named "FuseCollider", on the layer given by
 * StaticConf.ColliderLayers.aereoLayer, enters or leaves this trigger. Static fields expose that
 * state to any reader, and the listed renderers turn green on entry and red on exit. Hide and Show
 * only toggle those renderers.
 */
using UnityEngine;

public class StopZoneDetector : MonoBehaviour
{	
	public GameObject SourceObject;
	[Tooltip("Quando l'aereo sarà con il 'FuseCollider' all'interno di questa aerea, la variabile statica StopZoneDetector.currentZoneTag sarà valorizzata con questo valore")]
	public string zoneTag = "StopZone";
	public static bool aircraftIsInside = false;
	public static string currentZoneTag = string.Empty;
	/// <summary>
	/// These static fields are shared by every detector, so the most recently entered zone
	/// overwrites all three.
	/// </summary>
	public static StopZoneDetector zoneDetector = null;
	public Renderer[] renderes;

	public void Hide() {
		foreach(Renderer renderer in renderes)
		{
			renderer.enabled = false;
		}
	}

	public void Show() {
		foreach(Renderer renderer in renderes)
		{
			renderer.enabled = true;
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer == StaticConf.ColliderLayers.aereoLayer.value && other.gameObject.name.Equals("FuseCollider")){
			currentZoneTag = zoneTag;
			aircraftIsInside = true;
			zoneDetector = this;
			foreach(Renderer renderer in renderes) {
				renderer.material.color = Color.green;
			}
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.gameObject.layer == StaticConf.ColliderLayers.aereoLayer.value && other.gameObject.name.Equals("FuseCollider")){
			// Only the flag is cleared; currentZoneTag and zoneDetector keep the values from the
			// last entry.
			aircraftIsInside = false;
			foreach(Renderer renderer in renderes) {
				renderer.material.color = Color.red;
			}
		}
	}

}
