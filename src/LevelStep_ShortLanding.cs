/*
 * A challenge step that measures how far past the runway start the main wheels travel, in the
 * assigned landing runway ILS frame. It keeps the largest forward value in Result, and it
 * completes when the aircraft stops or reaches the gate.
 */
using UnityEngine;
using System.Linq;

public class LevelStep_ShortLanding : LevelStep_Challenge
{
    private RW_ILS ils;
    private float ilsToStartRunwayOffset;

    public override void Init()
    {
        base.Init();
        ils = RW_ILS.AllILSs.FirstOrDefault(a => a.runwayIdent == RW_Main.Flight.AssignedLandingRunway);
        var bc = ils.transform.parent.GetComponent<BoxCollider>();
        Vector3 offset = bc.transform.position - ils.transform.position;
        // The distance from the ILS to the runway start is half the collider length minus the
        // horizontal distance between the collider centre and the ILS. It is taken as an absolute
        // value.
        ilsToStartRunwayOffset = Mathf.Abs((bc.size.z / 2f) - (new Vector2(offset.x, offset.z).magnitude));
    }

    public override void Update()
    {
        // The midpoint of the two main wheels stands for the landing point.
        var where = (aircraft.goWheelLeft.transform.position + aircraft.goWheelRight.transform.position) / 2f;
        var localinIls = ils.transform.InverseTransformPoint(where);
        var landingPointOffset = localinIls.z + ilsToStartRunwayOffset;

        // Only positive offsets count, and Result never decreases.
        if(landingPointOffset > 0)
            Result = Mathf.Max(Result, landingPointOffset);

        if (aircraft.Stato == eAereoState.ATTERRATOFERMO || aircraft.Stato == eAereoState.ATTERRATOGATE)
        {
            IsCompleted = true;
            OnResultSettled.InvokeSafe();
        }

        base.Update();
    }

    public override bool isAccomplished()
    {
        return IsCompleted;
    }
}
