/*
 * Follows the active aircraft every frame at the height and forward offset given by the mount's
 * starting local position, which Init takes, and always faces the aircraft instead of applying the
 * base shake.
 */
using UnityEngine;

public class AircraftCameraRoll : AircraftCamera
{
    public float angleFactor = 80;

    float h, b;
    public override void Init()
    {
        base.Init();
        h = this.startPosition.y;
        b = this.startPosition.z;
    }

    public override void Update()
    {
        if (this.transform.childCount == 0) return;
        transform.position = Level.ActiveLevel.ActiveAircraft.transform.position + Vector3.up * h + Level.ActiveLevel.ActiveAircraft.transform.forward * b;
        transform.LookAt(Level.ActiveLevel.ActiveAircraft.transform);
    }
}
