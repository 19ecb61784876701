public class LevelStep_EngineBroked : LevelStep
{
    /// <summary>
    /// Left at 0 by the message constructor, so that form checks engine 0. A value of -1 checks
    /// every engine.
    /// </summary>
    private int engineIndex;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineBroked"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_tutorialControlName"> See <see cref="LevelStep.tutorialControlName"/></param>
    /// <param name="_tutorialVerb">See <see cref="LevelStep.tutorialVerb"/></param>
    /// <param name="_solicitMessagesPool">See <see cref="LevelStep.solicitMessagesPool"/></param>
    public LevelStep_EngineBroked(TextMessageEntity _message, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
	{
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineBroked"/> class.
    /// </summary>
    /// <param name="_engine">
    /// The index of the engine to check, if equal to -1 check if all the engines are not broken.
    /// </param>
    public LevelStep_EngineBroked(int _engine)
        : base(null)
    {
        this.engineIndex = _engine;
    }
    
    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> True if step is completed.False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        // True only when no engine is Broken. With no engines it is true.
        if (engineIndex == -1)
        {
            bool allNotBroken = true;

            // Scans every engine even after finding a Broken one; the result is the same.
            for (int i = 0; i < Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length; i++)
            {
                if (Level.ActiveLevel.ActiveAircraft.goEngineManager[i].CurrentEngineState == Engine.EngineState.Broken)
                {
                    allNotBroken = false;
                }
            }
            return allNotBroken;
        }
        else
        {
            // Any state other than Broken completes the step, including Off and Fired.
            if (Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].CurrentEngineState != Engine.EngineState.Broken)
                return true;
        }

        return false;
    }
}
