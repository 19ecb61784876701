/// <summary>
/// This class specifies a step where engine's throttle must be <paramref name="_power"/>.
/// </summary>
public class LevelStep_EngineDown : LevelStep
{
    private int engineIndex;
    private float enginePower;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineDown"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_engineIndex">The index of the engine to check</param>
    /// <param name="_power">See <see cref="enginePower"/></param>
    /// <param name="_tutorialControlName"> See <see cref="LevelStep.tutorialControlName"/></param>
    /// <param name="_tutorialVerb">See <see cref="LevelStep.tutorialVerb"/></param>
    /// <param name="_solicitMessagesPool">See <see cref="LevelStep.solicitMessagesPool"/></param>
    public LevelStep_EngineDown(TextMessageEntity _message, int _engineIndex, float _power, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
	{
		engineIndex = _engineIndex;
        enginePower = _power;
	}

    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> True if step is completed.False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        // Reads the power requested for this engine through the input manager, not the engine's
        // state. Inclusive, so exactly enginePower completes the step.
        return InputManager.ActiveInputManager.getEngineRequestPower(engineIndex) <= enginePower;
    }
}
