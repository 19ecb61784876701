/*
 * A step passes once the aircraft speed lies strictly within tolerance of the speed target held in
 * RW_NavigationManager's NavigationState. The tolerance defaults to 50, and each constructor that
 * takes _tolerance replaces it. Example: with a target of 250, any speed strictly between 200 and
 * 300 passes.
 */
using UnityEngine;

public class LevelStep_ReachIdealSpeed : LevelStep
{
    float tolerance = 50;

    public LevelStep_ReachIdealSpeed(TextMessageEntity _message)
    : base(_message)
    {
    }

    public LevelStep_ReachIdealSpeed(TextMessageEntity _message, float _tolerance)
    : base(_message)
    {
        this.tolerance = _tolerance;
    }

    public LevelStep_ReachIdealSpeed(TextMessageEntity _message,
                                    string _tutorialControlName, string _tutorialVerb,
                                    TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
    {
    }

    public LevelStep_ReachIdealSpeed(TextMessageEntity _message, float _tolerance,
                                    string _tutorialControlName, string _tutorialVerb,
                                    TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
    {
        this.tolerance = _tolerance;
    }

    public override bool isAccomplished()
    {
        // The target is read on every poll, so a change to NavigationState.targetSpeed moves the
        // window at once.
        return Mathf.Abs(StateManager.ActiveStateManager.Speed - RW_NavigationManager.instance.NavigationState.targetSpeed) < tolerance;
    }
}
