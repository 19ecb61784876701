/// <summary>
/// Adds per-wheel velocities, breakage, terrain volume and deflation rate to the base frame.
/// </summary>
public class WheelObjectFrame : ObjectFrame
{
	public WheelObjectFrame()
	{
	}

	public UnityEngine.Vector3 aircraftVelocity;

	public bool broken;

	public float skidVelocity;

	public float terrainVolume;

	public float lastTerrainVelocity;

	public float deflateVelocity;
}
