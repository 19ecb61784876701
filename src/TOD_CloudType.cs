/// <summary>
/// Cloud cover options; Custom at zero precedes presets None to Overcast.
/// </summary>
public enum TOD_CloudType
{
	Custom,
	None,
	Few,
	Scattered,
	Broken,
	Overcast
}
