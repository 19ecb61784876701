/*
 * On Init, the step selects waypoint nextIndex on the active Level_LiveBase and shows the next
 * flight point message.
 */
using UnityEngine;

public class LevelStep_SetWaypoint : LevelStep
{
    int nextIndex;
    public LevelStep_SetWaypoint(TextMessageEntity _message, int _nextIndex)
    : base(_message)
    {
        this.message = _message;
        // Clears any tutorial and solicit data that the one-argument base constructor might have
        // set.
        this.tutorialControlName = null;
        this.tutorialVerb = null;
        this.solicitMessagesPool = null;
        this.nextIndex = _nextIndex;
    }

    public override void Init()
    {
        base.Init();
        Level_LiveBase ll = Level.ActiveLevel as Level_LiveBase;
        // The message appears only when the level is a Level_LiveBase and selectTarget reports
        // success.
        if (ll != null && ll.selectTarget(nextIndex))
            ll.ShowNextFlightPointMessage();
    }
}
