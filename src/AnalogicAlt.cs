/*
 * Animates an altitude needle: a coroutine reads the active altitude every half second and
 * converts metres to feet, and each frame eases the needle toward that value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AnalogicAlt : MonoBehaviour {

	public bool mode100 = false;
	float currentAltitude = 0.0f;
	float altitude = 0.0f;

	public bool RotationInverted;
	float rotationInversion;

	void Awake(){
		// This is set only in Awake, so changing RotationInverted later has no effect.
		rotationInversion = (RotationInverted)?-1:1;
	}

	void OnEnable(){
		StartCoroutine (updateValue ());
	}

	IEnumerator updateValue(){
		while (true) {
			if (StateManager.ActiveStateManager != null) {
				altitude = StateManager.ActiveStateManager.Altitude/0.3048f;
			}
			yield return new WaitForSeconds (0.5f);
		}
	}

	// Update is called once per frame
	void Update () {
		currentAltitude = Mathf.Lerp (currentAltitude, altitude, Time.deltaTime * 2);
		if (mode100) {
			// Each 100 feet turns the needle 36 degrees, so 1000 feet is one full turn. The other
			// branch needs 10000 feet for a full turn.
			transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, (((rotationInversion * currentAltitude) / 100)) * 36);
		} else {
			transform.localEulerAngles = new Vector3 (transform.localEulerAngles.x, transform.localEulerAngles.y, (rotationInversion * (currentAltitude / 1000)) * 36);
		}
	}
}
