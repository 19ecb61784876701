/*
 * A data record extending ObjectFrame with public fields for one aircraft state: flight state,
 * control axes, airbrake, camera group pose, gear, flaps, reversers, rudder, velocity, altitude,
 * option states and defuel flags; it defines no methods.
 */
using UnityEngine;

public class ObjectFrameAircraft : ObjectFrame
{
    public eAereoState StatoAereo;
    public float AsseH;
    public float AsseV;
    public float Potenza;
    public float Airbrake;
    public Vector3 CameraGroupPosition;
    public Vector3 CameraGroupEulerAngles;
    public eGearState GearState;
    public float Flaps;
    public float inversori;
    public float rudder;
    public bool brokenRudder;

    public Vector3 Velocity;
    public float Altitude;

    public bool GearBroken;
    public bool OptionA;
    public bool OptionB;
    public float OptionAState;
    public float OptionBState;

    public bool defuelLeft;
    public bool defuelRight;
}
