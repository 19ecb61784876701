/*
 * A step passes when the aircraft is within a radius of the level's last taxiway point. While the
 * aircraft taxis at or above its groundWarningSpeed, the step can show a localized too-fast
 * message.
 */
using UnityEngine;

public class LevelStep_ReachLastTaxiPoint : LevelStep
{
    /// <summary>
    /// Squared radius, computed in Init so the distance test can skip a square root. Example: a
    /// radius of 25 gives 625.
    /// </summary>
    float sqrTollerance;
    Vector3 targetPos;
    private float tollerance = 25f;
    /// <summary>
    /// Built only by the constructor that takes a tolerance. The one-argument constructor leaves it
    /// null, which is why checkForOtherSolicitMessage tests for null.
    /// </summary>
    private TextMessagePool tooSpeed;

    public LevelStep_ReachLastTaxiPoint(TextMessageEntity me)
        : base(me)
    {

    }

    public LevelStep_ReachLastTaxiPoint(TextMessageEntity me, float _tollerance)
        : base(me)
    {
        tollerance = _tollerance;
        TextMessageEntity.Character c = (TextMessageEntity.Character)(RW_Main.Activity.isExam ? 3 : 0);
        tooSpeed = new TextMessagePool(15f, new TextMessageEntity[] {
            TextMessageEntity.CreateLocalized("msg_mss_00_taxiway_tooSpeed_1", c),
            TextMessageEntity.CreateLocalized("msg_mss_00_taxiway_tooSpeed_2", c)
        });
    }

    public override void Init()
    {
        base.Init();
        sqrTollerance = tollerance * tollerance;
        Level_LiveBase ll = Level.ActiveLevel as Level_LiveBase;
        // The target point is looked up once, when the step starts.
        targetPos = ll.GetLastTaxiWayPoint();
    }

    public override bool isAccomplished()
    {
        var distance = (targetPos - Level.ActiveLevel.ActiveAircraft.transform.position).sqrMagnitude;
        bool isDone = distance <= sqrTollerance;
        return isDone;
    }

    public override void checkForOtherSolicitMessage()
    {
        if (tooSpeed != null && StateManager.ActiveStateManager.Speed >= Level.ActiveLevel.ActiveAircraft.groundWarningSpeed)
            tooSpeed.ShowIfCan();
    }
}
