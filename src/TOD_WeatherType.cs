/// <summary>
/// Weather presets: Custom at zero, then Clear, Storm, Dust and Fog.
/// </summary>
public enum TOD_WeatherType
{
	Custom,
	Clear,
	Storm,
	Dust,
	Fog
}
