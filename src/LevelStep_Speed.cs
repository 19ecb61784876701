/// <summary>
/// The step is accomplished while StateManager speed stays strictly below 150. Only the tutorial
/// control and verb settings differ between the constructors.
/// </summary>
public class LevelStep_Speed : LevelStep
{
    public LevelStep_Speed(TextMessageEntity _message,
        string _tutorialControlName, string _tutorialVerb)
        : base(_message, _tutorialControlName, _tutorialVerb, null)
    {
    }

    public LevelStep_Speed(TextMessageEntity _message,
                            string _tutorialControlName, string _tutorialVerb,
                            TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
    {
    }

    public override bool isAccomplished()
    {
        return StateManager.ActiveStateManager.Speed < 150;
    }
}
