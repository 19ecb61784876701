/*
 * Drives a speed gauge needle. A coroutine samples the active state manager's speed every half
 * second. Update eases the needle toward that sample and maps it to a z rotation through a
 * piecewise scale.
 */
using System.Collections;
using UnityEngine;

public class AnalogicSpeed : MonoBehaviour {
		private float currentSpeed;
		private float speed;
		public bool RotationInverted;

		private float rotationInversion;
		
		private void Awake(){
				// Computed once here, so changing RotationInverted after Awake does not affect the
				// needle.
				rotationInversion=RotationInverted ? -1:1;
		}		
		
		void OnEnable()	{
				StartCoroutine (updateValue ());
		}

		IEnumerator updateValue() {
				while(true) {
						if (StateManager.ActiveStateManager!=null) {
								// Dividing by 0.514444, the metres per second in one knot, turns a
								// metres-per-second speed into knots.
								speed = StateManager.ActiveStateManager.Speed/0.514444f;
						}

						yield return new WaitForSeconds (0.5f);
				}
		}
		
		void Update () {
				// Eases toward the latest sample at a rate of 2 per second of frame time, so the
				// needle moves smoothly between half-second samples.
				currentSpeed = Mathf.Lerp (currentSpeed, speed, Time.deltaTime * 2f);

				if (currentSpeed <= 20) {
						transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, 0);
				}else if (currentSpeed>20 && currentSpeed<=180) {
						// The bands are 20–180 sweeping 0–90°, 180–500 sweeping 90–180°, and
						// 500–1400 sweeping 180–315°. For example, 100 gives (90/160)·80 = 45°.
						transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, rotationInversion * ((90f / 160f) * (currentSpeed-20)));
				}else if (currentSpeed>180 && currentSpeed<=500) {
						transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, rotationInversion * ((90f / 320f) * (currentSpeed - 180) + 90));
				}else if (currentSpeed>500 && currentSpeed<=1400) {
						transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, rotationInversion * ((135f / 900f) * (currentSpeed - 500) + 180));
				}else{
						// Above 1400 the needle is held at −35°.
						transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, rotationInversion * -35f);				
				}
		}
}
