public class LevelStep_EngineOffAll : LevelStep
{
    public LevelStep_EngineOffAll(TextMessageEntity _message)
        : base(_message)
    {
    }

    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> Return true if step is completed. False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        bool result = true;
        // Stops at the first engine that is not Off. With no engines the step completes at once.
        foreach (Engine e in Level.ActiveLevel.ActiveAircraft.goEngineManager.engines)
        {
            if (e.CurrentEngineState != Engine.EngineState.Off)
            {
                result = false;
                break;
            }
        }
        return result;
    }
}
