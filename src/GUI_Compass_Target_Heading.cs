/*
 * Shows a heading marker only while ILS is available. The marker is rotated by the aircraft yaw
 * minus the ILS orientation; otherwise it is hidden through alpha.
 */
using UnityEngine;

public class GUI_Compass_Target_Heading: MonoBehaviour {
		private UISprite sprite;
		
		private void Awake(){
				sprite=GetComponent<UISprite> ();
		}
		
		private void FixedUpdate(){
				if (StateManager.ActiveStateManager!=null && RW_NavigationManager.instance.NavigationState.isILSAvailable) {
						// Alpha is written only when it differs, so unchanged frames make no
						// widget changes.
						if (sprite.alpha!=1f) {
								sprite.alpha=1f;
						}
						
						float degree=StateManager.ActiveStateManager.AircraftEulerAngles.y-RW_NavigationManager.instance.NavigationState.Orientation.y;
						transform.localEulerAngles = new Vector3 (0f, 0f, degree);
				} else {
						if (sprite.alpha!=0f)
								sprite.alpha=0f;
				}
		}
}
