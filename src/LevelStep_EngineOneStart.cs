using UnityEngine;

/// <summary>
/// This class specifies a step where engine must be started.
/// </summary>
public class LevelStep_EngineOneStart : LevelStep
{
    private int engineIndex;
    private TextMessagePool wrongTime_Low;
    private TextMessagePool wrongTime_high;
    private TextMessagePool engineOn;
    /// <summary>
    /// Set in Init and read by isAccomplished and the hint checks, so both assume Init has run.
    /// </summary>
    private Engine engine;

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineOneStart"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_engineIndex">
    /// The engine Number To Be Switched On.
    /// <c>0 for Cabin Rear, and 1 for Cabin Front</c>
    /// </param>
    /// <param name="_tutorialControlName"> See <see cref="LevelStep.tutorialControlName"/></param>
    /// <param name="_tutorialVerb">See <see cref="LevelStep.tutorialVerb"/></param>
    /// <param name="_solicitMessagesPool">See <see cref="LevelStep.solicitMessagesPool"/></param>
    public LevelStep_EngineOneStart(TextMessageEntity _message, int _engineIndex, string _tutorialControlName, string _tutorialVerb, TextMessagePool _solicitMessagesPool)
        :base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
    {
        Initialize(_engineIndex);
	}

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineOneStart"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_engineIndex">
    /// The engine Number To Be Switched On.
    /// <c>0 for Cabin Rear, and 1 for Cabin Front</c>
    /// </param>
    /// <param name="_tutorialControlName"> See <see cref="LevelStep.tutorialControlName"/></param>
    /// <param name="_tutorialVerb">See <see cref="LevelStep.tutorialVerb"/></param>
    public LevelStep_EngineOneStart(TextMessageEntity _message, int _engineIndex, string _tutorialControlName, string _tutorialVerb = null)
        : base(_message, _tutorialControlName, _tutorialVerb)
    {
        Initialize(_engineIndex);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LevelStep_EngineOneStart"/> class.
    /// </summary>
    /// <param name="_message">A key for the <see cref="LevelStep._message"/>.</param>
    /// <param name="_engineIndex">
    /// The engine Number To Be Switched On.
    /// <c>0 for Cabin Rear, and 1 for Cabin Front</c>
    /// </param>
    public LevelStep_EngineOneStart(TextMessageEntity _message, int _engineIndex)
        : base(_message)
    {
        Initialize(_engineIndex);
    }

    /// <summary>
    /// Shared by all constructors, so each builds the same hint pools, voiced by BlackBox in exams
    /// and by CoPilot otherwise.
    /// </summary>
    private void Initialize(int _engineIndex)
    {
        engineIndex = _engineIndex;

        var chara = RW_Main.Activity.isExam ? TextMessageEntity.Character.BlackBox : TextMessageEntity.Character.CoPilot;

        wrongTime_Low = new TextMessagePool(14, TextMessageEntity.CreateLocalized("msg_mss_01_enginestart_wrongtime_low_a", chara),
                                                TextMessageEntity.CreateLocalized("msg_mss_01_enginestart_wrongtime_low_b", chara));
        wrongTime_high = new TextMessagePool(14, TextMessageEntity.CreateLocalized("msg_mss_01_enginestart_wrongtime_high_a", chara),
                                                TextMessageEntity.CreateLocalized("msg_mss_01_enginestart_wrongtime_high_b", chara));
        // Created without a character, unlike the other two pools.
        engineOn = new TextMessagePool(14, TextMessageEntity.CreateLocalized("msg_mss_01_enginestart_no_on"));
    }

    /// <summary>
    /// Initialize this instance of the class.
    /// </summary>
    public override void Init()
    {
        // Resolved at start rather than in the constructor, so it is the engine of the aircraft
        // that is active when the step runs.
        engine = Level.ActiveLevel.ActiveAircraft.goEngineManager[engineIndex];
        base.Init();
    }

    /// <summary>
    /// This method checks if the steps is accomplished.
    /// </summary>
    /// <returns> True if the step is accomplished. </returns>
    public override bool isAccomplished()
    {
        // Only Started counts; any other engine state leaves the step open.
        return engine.CurrentEngineState == Engine.EngineState.Started;
    }

    /// <summary>
    /// This method checks if other solicit message must shown and shows it.
    /// </summary>
    public override void checkForOtherSolicitMessage()
    {
        // The three checks are independent, so one call can show several hints.
        if (!InputManager.ActiveInputManager.getEngineSwitch(engineIndex))
            engineOn.ShowIfCan();

        // ToLate maps to the "high" pool and ToFast maps to the "low" pool.
        if (engine.LastEngineStartFailure == Engine.EngineStartFailure.ToLate)
            wrongTime_high.ShowIfCan();

        if (engine.LastEngineStartFailure == Engine.EngineStartFailure.ToFast)
            wrongTime_Low.ShowIfCan();
    }

    /// <summary>
    /// Here, ending the tutorial destroys the highlighted control's GameObject. A null control
    /// skips this.
    /// </summary>
    protected override void StopTutorial()
    {
        if (getTutorialControl() != null)
        {
            UnityEngine.GameObject.Destroy(getTutorialControl().gameObject);
        }
    }
}
