/*
 * Holds an angle, a target and an aircraft reference with no behaviour.
 */
using UnityEngine;
 
public class RotateAR2 : MonoBehaviour {
    private float angle = 0;
    public Transform target;
	AircraftBase aircraft;
}
