/// <summary>
/// World-wide constants.
/// </summary>
public static class RW_World
{
	/// <summary>Layer of the terrain tiles (the first user layer), hit by the ground raycasts.</summary>
	public const int TerrainLayer = 8;
}
