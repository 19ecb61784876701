/*
 * Rolls the HUD texture opposite to the aircraft's bank and scrolls its vertical UV offset with
 * pitch, on enable and then every frame.
 */
using UnityEngine;

public class GUI_HorizontalHudTexture : MonoBehaviour 
{
	private UITexture texture;
	
	public GUI_HorizontalHudTexture()
	{
	}

	void Awake()
	{
		texture = GetComponent<UITexture>();
	}

	void OnEnable()
	{
		texture.uvRect = new Rect(0, 1-(StateManager.ActiveStateManager.AircraftEulerAngles.x/180), 1, 1);
	}

	void Update()
	{
		transform.eulerAngles = new Vector3 ( 0, 0, -StateManager.ActiveStateManager.AircraftEulerAngles.z);
		// A pitch of 90 gives an offset of 1 - 90/180 = 0.5.
		texture.uvRect = new Rect(0, 1-(StateManager.ActiveStateManager.AircraftEulerAngles.x/180), 1, 1);
	}
}
