public class LevelStep_DamageEngineAtAlt : LevelStep
{
    private float alt;

    public LevelStep_DamageEngineAtAlt(TextMessageEntity me, float _alt)
        : base(me)
    {
        alt = _alt;
    }

    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> Return true if step is completed. False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        // Engines 1 and 0 are both set on fire on the same call that completes the step, so the
        // aircraft needs at least two engines.
        if (StateManager.ActiveStateManager.Altitude < alt)
        {
            Level.ActiveLevel.ActiveAircraft.goEngineManager[1].FireEngine(0.15f);
            Level.ActiveLevel.ActiveAircraft.goEngineManager[0].FireEngine(0.15f);
            return true;
        }
        else
        {
            return false;
        }
    }
}
