/// <summary>
/// The step is accomplished once the stall alarm is inactive. It stays unaccomplished while
/// GUI_Alarm_Manager has no instance. getWithDefaultMessages builds the step with the localized
/// stall message and a pool of two solicit messages created with 5f. Its message character is 3 in
/// an exam activity and 0 otherwise.
/// </summary>
public class LevelStep_Stall : LevelStep
{
    public LevelStep_Stall(TextMessageEntity _message,
        string _tutorialControlName, string _tutorialVerb,
        TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
    {
    }

    public override bool isAccomplished()
    {
        if (GUI_Alarm_Manager.instance == null)
            return false;
        return !GUI_Alarm_Manager.instance.isInAlarm(GUI_Alarm_Manager.ALR_STALL);
    }

    public static LevelStep_Stall getWithDefaultMessages()
    {
        TextMessageEntity.Character c = (TextMessageEntity.Character)(RW_Main.Activity.isExam ? 3 : 0);
        return new LevelStep_Stall(
            TextMessageEntity.CreateLocalized("msg_mss_stall", c),
            null,
            null,
            new TextMessagePool(5f, new TextMessageEntity[] {
                TextMessageEntity.CreateLocalized("msg_mss_stall_sol1", c),
                TextMessageEntity.CreateLocalized("msg_mss_stall_sol2", c) })
            );
    }
}
