/*
 * Turns this object's WindZone each frame to face along the active aircraft's horizontal wind,
 * with x negated. On UpdateEvery's schedule it also sets the wind's main strength to the level's
 * wind force and its turbulence to half of that.
 */
using UnityEngine;

public class AircraftWind : UpdateEveryBase
{
    WindZone wind;
    private void Awake()
    {
        wind = this.GetComponent<WindZone>();  
    }

    private void Update()
    {
        transform.LookAt(transform.position + new Vector3(-Level.ActiveLevel.ActiveAircraft.wind.x,0f, Level.ActiveLevel.ActiveAircraft.wind.z)*10f);
    }

    protected override void UpdateEvery()
    {
        wind.windMain = Level.ActiveLevel.WindForce;
        wind.windTurbulence = Level.ActiveLevel.WindForce / 2f;
        base.UpdateEvery();
    }
}
