/// <summary>
/// This class specifies a control step in which the key is greater then <paramref name="_PotenzaTarget"/>.
/// </summary>
public class LevelStep_ELThrottleUp : LevelStep
{
    private float PotenzaTarget;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_ELThrottleUp"/> class.
    /// </summary>
    /// <param name="me">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_PotenzaTarget">A key for the <see cref="PotenzaTarget"/> .</param>
    /// <param name="_tutorialControlName"> See <see cref="LevelStep.tutorialControlName"/></param>
    /// <param name="_tutorialVerb">See <see cref="LevelStep.tutorialVerb"/></param>
    /// <param name="_solicit">See <see cref="LevelStep.solicitMessagesPool"/></param>
    public LevelStep_ELThrottleUp(TextMessageEntity me, float _PotenzaTarget, string _tutorialControlName, string _tutorialVerb = "up", TextMessagePool _solicit = null)
        : base(me, _tutorialControlName, _tutorialVerb, _solicit)
	{
		// Unlike LevelStep_ELThrottleDown, the highlighted control and verb come from the caller.
		PotenzaTarget = _PotenzaTarget;
	}

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {
        // Inclusive: reaching exactly PotenzaTarget completes the step; e.g. target 0.8 completes
        // at 0.8. It reads the input throttle, not engine output.
        return InputManager.ActiveInputManager.Potenza >= PotenzaTarget;
    }
}
