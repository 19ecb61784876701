/// <summary>
/// This class specifies a control step in which no engine is started.
/// </summary>
public class LevelStep_EnginesNoStart : LevelStep
{
    private TextMessagePool noPower;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EnginesNoStart"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    public LevelStep_EnginesNoStart(TextMessageEntity _message)
		:base(_message) 
	{
	}

    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> True if step is completed.False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        // Indexes engines 0 to 3 directly, so the aircraft must have at least four engines. The
        // step completes while none of those four is Started.
        bool b = Level.ActiveLevel.ActiveAircraft.goEngineManager[0].CurrentEngineState == Engine.EngineState.Started ||
                 Level.ActiveLevel.ActiveAircraft.goEngineManager[1].CurrentEngineState == Engine.EngineState.Started ||
                 Level.ActiveLevel.ActiveAircraft.goEngineManager[2].CurrentEngineState == Engine.EngineState.Started ||
                 Level.ActiveLevel.ActiveAircraft.goEngineManager[3].CurrentEngineState == Engine.EngineState.Started;
        return !b; 
    }
}
