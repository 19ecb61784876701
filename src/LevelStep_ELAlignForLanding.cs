/// <summary>
/// This class specifies a step that is completed when the aircraft is aligned for the landing runaway
/// </summary>
public class LevelStep_ELAlignForLanding : LevelStep
{

    public LevelStep_ELAlignForLanding(TextMessageEntity _message)
        : base(_message)
    {

    }

    /// <summary>
    /// Passing null for the control and the verb gives spoken solicitations without a highlighted
    /// control.
    /// </summary>
    public LevelStep_ELAlignForLanding(TextMessageEntity _message,  TextMessagePool _solicit)
        : base(_message, null, null, _solicit)
    {

    }


    public LevelStep_ELAlignForLanding(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicit)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicit)
    {

    }

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {
        // Alignment counts only once a mission target is selected. Being aligned with no target
        // selected keeps the step open.
        return StateManager.ActiveStateManager.missionTargetSelected && RW_NavigationManager.instance.NavigationState.isAlignedForLanding;
    }
}
