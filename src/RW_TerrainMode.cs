/// <summary>
/// Different types of terrain mode.
/// </summary>
public enum RW_TerrainMode
{
	/// <summary>
	/// None = 0 is the default for an unset terrain mode.
	/// </summary>
	None = 0,

	// Default 2012 Elbe Related Terrain
	Standard,

	// Polar Version of the Elbe Terrain
	Polar,

	// HD Elbe Terrain
	HD
}
