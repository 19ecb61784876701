/// <summary>
/// Weather source selector: Settings is zero, Random one, Real two.
/// </summary>
public enum RW_WeatherEngine
{
	Settings,
	Random,
	Real
}
