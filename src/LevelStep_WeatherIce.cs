/// <summary>
/// Starts icing conditions on the aircraft when the step starts, at the damage manager's default
/// (moderate) icing factor.
/// </summary>
public class LevelStep_WeatherIce : LevelStep
{
	public LevelStep_WeatherIce(TextMessageEntity _message)
		: base(_message)
	{
	}

	public override void Init()
	{
		base.Init();
		Level.ActiveLevel.ActiveAircraft.damageManager.IceCondition = true;
	}
}
