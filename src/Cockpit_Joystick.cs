/*
 * Tilts this object to mirror the active aircraft's stick: X is minus ten times the vertical
 * input, and Z is ten times the horizontal input.
 */
using UnityEngine;

public class Cockpit_Joystick : MonoBehaviour
{

    // Update is called once per frame
    void Update()
    {
        AircraftBase ac = Level.ActiveLevel.ActiveAircraft;
        if (transform.localEulerAngles.x != -ac.inputVertical * 10 || transform.localEulerAngles.z != ac.inputHorizontal * 10)
            transform.localEulerAngles = new Vector3(-ac.inputVertical * 10, 0, ac.inputHorizontal * 10);
    }
}
