/*
 * Each frame, tilts this object toward a rotation set by the active aircraft's vertical and
 * horizontal input, each scaled per axis by its multiplier vector.
 */
using UnityEngine;

public class Cockpit_Cloche : MonoBehaviour
{
	public Vector3 horizontalMultiplier;
	public Vector3 verticalMultipler;
	
	// Update is called once per frame
	void Update ()
	{
		AircraftBase p = Level.ActiveLevel.ActiveAircraft;
		Vector3 targetEuler = p.inputVertical * verticalMultipler + horizontalMultiplier * p.inputHorizontal;
		// LerpAngle wraps across 360 degrees; at 60 fps, deltaTime*2 closes about 3.3% of the
		// remaining gap per frame.
		this.transform.localEulerAngles = new Vector3(Mathf.LerpAngle(this.transform.localEulerAngles.x, targetEuler.x, Time.deltaTime * 2f), Mathf.LerpAngle(this.transform.localEulerAngles.y, targetEuler.y, Time.deltaTime * 2f), Mathf.LerpAngle(this.transform.localEulerAngles.z, targetEuler.z, Time.deltaTime * 2f));
	}
}
