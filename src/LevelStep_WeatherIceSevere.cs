/// <summary>
/// Starts severe icing on the aircraft when the step starts: icing conditions at the full
/// factor of 1.
/// </summary>
public class LevelStep_WeatherIceSevere : LevelStep
{
	private const float SEVERE_ICE_FACTOR = 1f;

	public LevelStep_WeatherIceSevere(TextMessageEntity _message)
		: base(_message)
	{
	}

	public override void Init()
	{
		base.Init();
		DamagesManager damageManager = Level.ActiveLevel.ActiveAircraft.damageManager;
		damageManager.IceCondition = true;
		damageManager.IceConditionFactor = SEVERE_ICE_FACTOR;
	}
}
