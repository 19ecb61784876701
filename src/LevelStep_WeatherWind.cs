/// <summary>
/// Changes the wind when the step starts: the current weather is copied with the given wind
/// speed, speed variation and direction variation, and optionally gust duration and strength
/// (turbulence), then loaded. The wind direction stays as it was.
/// </summary>
public class LevelStep_WeatherWind : LevelStep
{
	private float wind;
	private float windVariation;
	private float windDirectionVariation;
	private float windDuration;
	private float windStrenght;

	public LevelStep_WeatherWind(TextMessageEntity _message, float _wind, float _windVariation, float _windDirectionVariation)
		: this(_message, _wind, _windVariation, _windDirectionVariation, 0f, 0f)
	{
	}

	/// <summary>
	/// With a gust duration and strength above 0 the wind comes in gusts of that length and force.
	/// </summary>
	public LevelStep_WeatherWind(TextMessageEntity _message, float _wind, float _windVariation, float _windDirectionVariation, float _windDuration, float _windStrenght)
		: base(_message)
	{
		wind = _wind;
		windVariation = _windVariation;
		windDirectionVariation = _windDirectionVariation;
		windDuration = _windDuration;
		windStrenght = _windStrenght;
	}

	public override void Init()
	{
		base.Init();
		RW_Weather weather = RW_WeatherSet.instance.currentWeather.Clone();
		weather.Wind = wind;
		weather.WindVariation = windVariation;
		weather.WindDirectionVariation = windDirectionVariation;
		weather.WindDuration = windDuration;
		weather.WindStrenght = windStrenght;
		RW_WeatherSet.instance.LoadWeather(weather);
	}
}
