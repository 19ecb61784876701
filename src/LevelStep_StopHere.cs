/*
 * A challenge step that keeps Result at the seconds elapsed since Init. It sets IsCompleted only
 * when the aircraft has stopped inside the stop zone.
 */
using UnityEngine;

public class LevelStep_StopHere : LevelStep_Challenge
{

    private string m_targetAirprotIdent;
    private float startTime;

    public override void Init()
    {
        base.Init();
        this.startTime = Time.time;
    }

    public override void Update()
    {
        Result = Time.time - startTime;
        if (aircraft.Stato == eAereoState.ATTERRATOFERMO || aircraft.Stato == eAereoState.ATTERRATOGATE)
        {
            if (StopZoneDetector.aircraftIsInside)
            {
                IsCompleted = true;
                OnResultSettled.InvokeSafe();
            }
        }

        base.Update();
    }

    public override bool isAccomplished()
    {

        // This checks only the stopped or gate state, not StopZoneDetector.
        return aircraft.Stato == eAereoState.ATTERRATOFERMO || aircraft.Stato == eAereoState.ATTERRATOGATE;
    }
}
