/// <summary>
/// Realworld weather types
/// </summary>
/// 
public enum RW_WeatherType
{
	/// <summary>
	/// Not numerically aligned with TOD_WeatherType, which starts with Custom.
	/// </summary>
	Clear,
	Fog,
	Rain,
	Storm,
	Snow
}
