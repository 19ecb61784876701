/*
 * Each frame, rotates the compass card about z by the pole heading minus the aircraft yaw, plus
 * offset, with the sign set by verso.
 */
using UnityEngine;

public class GUI_Compass : MonoBehaviour {
		public float offset;
		public float verso = -1f;
		
		private void Start() {
				
		}

		private void Update()
		{
				// For example, verso −1, pole 0, yaw 90 and offset 0 give 360 + 90 = 450, which
				// shows as 90°.
				transform.localEulerAngles = new Vector3(1, 1, 360 + verso * (RW_WorldManager.instance.PoleHeading - StateManager.ActiveStateManager.AircraftEulerAngles.y + offset));
		}
}
