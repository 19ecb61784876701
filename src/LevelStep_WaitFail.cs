/// <summary>
/// Holds the script until a failure shows itself: the given cockpit alarm (a
/// GUI_Alarm_Manager.ALR_* id) is raised. Without an alarm id, any alarm or a damage emergency
/// will do.
/// </summary>
public class LevelStep_WaitFail : LevelStep
{
	private int alarm;

	public LevelStep_WaitFail(TextMessageEntity _message, int _alarm = -1)
		: base(_message)
	{
		alarm = _alarm;
	}

	public override bool isAccomplished()
	{
		if (GUI_Alarm_Manager.instance == null)
			return false;
		if (alarm >= 0)
			return GUI_Alarm_Manager.instance.isInAlarm(alarm);
		return GUI_Alarm_Manager.instance.isAlarmOn || Level.ActiveLevel.ActiveAircraft.damageManager.IsDamageEmergency();
	}
}
