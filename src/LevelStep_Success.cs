/*
 * When the step begins, it turns off alarm music, fades to music track 1 and stops the level timer
 * before the base initialization.
 */
using UnityEngine;

public class LevelStep_Success : LevelStep
{

    public LevelStep_Success(TextMessageEntity _message)
    : base(_message)
    {
    }

    public LevelStep_Success(TextMessageEntity _message,
        string _tutorialControlName, string _tutorialVerb,
        TextMessagePool _solicitMessagesPool)
        : base(_message, _tutorialControlName, _tutorialVerb, _solicitMessagesPool)
    {
    }

    public override void Init()
    {
        GUI_Alarm_Manager.instance.alarmMusicEnabled = false;
        BackgroundMusicManager.FadeToMusic(1);
        Level.ActiveLevel.timerEnabled = false;
        base.Init();
    }
}
