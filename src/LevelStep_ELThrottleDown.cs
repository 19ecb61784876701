/// <summary>
/// This class specifies a step in which the key is less then <paramref name="_PotenzaTarget"/>.
/// </summary>
public class LevelStep_ELThrottleDown : LevelStep
{
    // Verse where the key - throttel - must be.
    private float PotenzaTarget;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_ELThrottleDown"/> class.
    /// </summary>
    /// <param name="me">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_PotenzaTarget">A key for the <see cref="PotenzaTarget"/> .</param>
    /// <param name="_solicit">See <see cref="LevelStep.solicitMessagesPool"/></param>
    public LevelStep_ELThrottleDown(TextMessageEntity me, float _PotenzaTarget, TextMessagePool _solicit)
        : base(me, "0_Throttle", "down", _solicit)
	{
		// The control highlight is fixed to "0_Throttle" with the verb "down".
		PotenzaTarget = _PotenzaTarget;
	}

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {
        // Inclusive: a throttle exactly at PotenzaTarget completes the step. It reads the input
        // throttle, not the engines' actual output.
        return InputManager.ActiveInputManager.Potenza <= PotenzaTarget;
    }
}
