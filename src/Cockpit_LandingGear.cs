/*
 * Snaps this object's local X rotation to UpAngle while the active aircraft's gear is up or moving
 * up, and to DownAngle in every other state.
 */
using UnityEngine;

public class Cockpit_LandingGear : UpdateEveryBase
{
    public float UpAngle = -40;
    public float DownAngle = 15;

    protected override void UpdateEvery()
    {
        if (Level.ActiveLevel.ActiveAircraft.LandingGearState == eGearState.TOUP || Level.ActiveLevel.ActiveAircraft.LandingGearState == eGearState.UP)
            transform.localEulerAngles = new Vector3(UpAngle, 0, 0);
        else
            transform.localEulerAngles = new Vector3(DownAngle, 0, 0);
    }
}
