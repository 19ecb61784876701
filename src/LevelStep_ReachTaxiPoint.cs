/*
 * A step passes when the aircraft is within a radius of a taxiway point chosen by index from the
 * active Level_LiveBase. While the aircraft moves at or above its groundWarningSpeed, the step can
 * show a localized too-fast message.
 */
using UnityEngine;

public class LevelStep_ReachTaxiPoint : LevelStep
{
    float sqrTollerance;
    Vector3 targetPos;
    private float tollerance = 25f;
    /// <summary>
    /// The index is passed to GetTaxyWayPoint in Init.
    /// </summary>
    private int taxiPointIndex;
    private TextMessagePool tooSpeed;
    public LevelStep_ReachTaxiPoint(TextMessageEntity me, int _taxiPointIndex, float _tollerance)
        : base(me)
    {
        taxiPointIndex = _taxiPointIndex;
        tollerance = _tollerance;
        // Squaring here lets isAccomplished compare squared distances without a square root.
        // Example: a tolerance of 25 gives 625.
        sqrTollerance = tollerance * tollerance;
        // The message character is 3 in an exam activity and 0 otherwise.
        TextMessageEntity.Character c = (TextMessageEntity.Character)(RW_Main.Activity.isExam ? 3 : 0);
        tooSpeed = new TextMessagePool(15f, new TextMessageEntity[] {
            TextMessageEntity.CreateLocalized("msg_mss_00_taxiway_tooSpeed_1", c),
            TextMessageEntity.CreateLocalized("msg_mss_00_taxiway_tooSpeed_2", c)
        });
    }

    public LevelStep_ReachTaxiPoint(TextMessageEntity me, int _taxiPointIndex)
        : base(me)
    {
        taxiPointIndex = _taxiPointIndex;
        // Uses the field default of 25, so sqrTollerance is 625.
        sqrTollerance = tollerance * tollerance;
        TextMessageEntity.Character c = (TextMessageEntity.Character)(RW_Main.Activity.isExam ? 3 : 0);
        tooSpeed = new TextMessagePool(15f, new TextMessageEntity[] {
            TextMessageEntity.CreateLocalized("msg_mss_00_taxiway_tooSpeed_1", c),
            TextMessageEntity.CreateLocalized("msg_mss_00_taxiway_tooSpeed_2", c)
        });
    }

    public override void Init()
    {
        base.Init();
        Level_LiveBase ll = Level.ActiveLevel as Level_LiveBase;
        // The point is resolved when the step starts, not at construction.
        targetPos = ll.GetTaxyWayPoint(taxiPointIndex);
    }

    public override bool isAccomplished()
    {
        var distance = (targetPos - Level.ActiveLevel.ActiveAircraft.transform.position).sqrMagnitude;
        bool isDone = distance <= sqrTollerance;
        return isDone;
    }

    public override void checkForOtherSolicitMessage()
    {
        // Both constructors build tooSpeed, so it is never null here.
        if (StateManager.ActiveStateManager.Speed >= Level.ActiveLevel.ActiveAircraft.groundWarningSpeed)
            tooSpeed.ShowIfCan();
    }
}
