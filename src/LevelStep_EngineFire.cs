/// <summary>
/// This class specifies a step in which the fire of the engine is put off.
/// </summary>
public class LevelStep_EngineFire : LevelStep
{
    /// <summary>
    /// A value of -1 means every engine must be free of fire; any other value checks that single
    /// engine.
    /// </summary>
    private int engineIndex;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineFire"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_engineIndex">The index of the engine to check,
    /// if equal to -1 check if all the engines are not on fire</param>
	public LevelStep_EngineFire(TextMessageEntity _message, int _engineIndex)
        :base(_message)
	{
        engineIndex = _engineIndex;

        var chara = RW_Main.Activity.isExam ? TextMessageEntity.Character.BlackBox : TextMessageEntity.Character.CoPilot;

        // Only this constructor builds spoken solicitations, voiced by BlackBox in exams and by
        // CoPilot otherwise. The control-highlight constructor has none.
        solicitMessagesPool = new TextMessagePool(5, TextMessageEntity.CreateLocalized("msg_mss_fire_fireoff_sola", chara),
                                        TextMessageEntity.CreateLocalized("msg_mss_fire_fireoff_solb", chara),
                                        TextMessageEntity.CreateLocalized("msg_mss_fire_fireoff_solc", chara));
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineFire"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_engineIndex">The index of the engine to check,
    /// if equal to -1 check if all the engines are not on fire</param>
    /// <param name="_tutorialControlName"> See <see cref="LevelStep.tutorialControlName"/></param>
    /// <param name="_tutorialVerb">See <see cref="LevelStep.tutorialVerb"/></param>
    public LevelStep_EngineFire(TextMessageEntity _message, int _engineIndex, string _tutorialControlName, string _tutorialVerb)
        : base(_message, _tutorialControlName, _tutorialVerb)
    {
        engineIndex = _engineIndex;
    }

    /// <summary>
    /// This method check if step is completed.
    /// </summary>
    /// <returns> True if step is completed.False if step is uncompleted. </returns>
    public override bool isAccomplished()
    {
        // True only when no engine is Fired. Any other state, Broken included, counts as out, and
        // with no engines the result is true.
        if (engineIndex == -1)
        {
            bool allNotBroken = true;

            for (int i = 0; i < Level.ActiveLevel.ActiveAircraft.goEngineManager.engines.Length; i++)
            {
                if (Level.ActiveLevel.ActiveAircraft.goEngineManager[i].CurrentEngineState == Engine.EngineState.Fired)  
                {
                    allNotBroken = false;
                }
            }
            return allNotBroken;
        }
        else
        {
            // Passes as soon as this engine leaves Fired, whatever state it moves to.
            bool r = Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex].CurrentEngineState != Engine.EngineState.Fired;
            return r;
        }
    }
}
