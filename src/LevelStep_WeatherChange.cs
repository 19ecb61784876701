/// <summary>
/// Makes the given weather the current one when the step starts (clouds, precipitation, fog and
/// wind).
/// </summary>
public class LevelStep_WeatherChange : LevelStep
{
	private RW_Weather weather;

	public LevelStep_WeatherChange(TextMessageEntity _message, RW_Weather _weather)
		: base(_message)
	{
		weather = _weather;
	}

	public override void Init()
	{
		base.Init();
		RW_WeatherSet.instance.LoadWeather(weather);
	}
}
