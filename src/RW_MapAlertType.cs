/// <summary>
/// Realworld weather types for map alerts
/// </summary>
/// 
public enum RW_MapAlertType
{
	/// <summary>
	/// Numbers differ from RW_WeatherType (Rain is 0 here, 2 there); map by name.
	/// </summary>
	Rain,
	Storm,
	Snow,
	Fog,
	Wind,
}
