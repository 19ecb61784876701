/// <summary>
/// This class specifies a step where an engine switch must be set to a given state.
/// </summary>
public class LevelStep_EngineOneSwitch : LevelStep
{
    private int engineIndex;
    /// <summary>
    /// The desired switch state; false makes the step complete once the switch is off.
    /// </summary>
    private bool enigneOn;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineOneSwitch"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_engineIndex">
    /// The engine Number To Be Switched.
    /// <c>0 for Cabin Rear, and 1 for Cabin Front.Bodega.Jet Engine</c>
    /// </param>
    /// <param name="_engineOn">The state the engine switch must reach.</param>
    /// <param name="_tutorialControlName"> See <see cref="LevelStep.tutorialControlName"/></param>
    /// <param name="_tutorialVerb">See <see cref="LevelStep.tutorialVerb"/></param>
    /// <param name="_solicitMessagesPool">See <see cref="LevelStep.solicitMessagesPool"/></param>
    public LevelStep_EngineOneSwitch(TextMessageEntity _message, int _engineIndex, bool _engineOn, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicitMessagesPool = null)
		:base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool) 
	{
        engineIndex = _engineIndex;
        enigneOn = _engineOn;
	}

    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> True if step is completed.False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        // Compares for equality, so the same class checks a switch being turned on or turned off.
        return InputManager.ActiveInputManager.getEngineSwitch(engineIndex) == enigneOn;
    }
}
