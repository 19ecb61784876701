/// <summary>
/// Autopilot modes and their targets: heading (degrees), speed, altitude (feet) and vertical
/// speed. Each mode is switched on and off on its own; the flight model reads the targets of the
/// modes that are on.
/// </summary>
[System.Serializable]
public class AircraftAutopilot
{
	public bool hdgOn;
	public float hdgTarget;
	public bool spdOn;
	public float spdTarget;
	public bool altOn;
	public float altTarget;
	public bool vsOn;
	public float vsTarget;

	/// <summary>
	/// True while any mode is engaged, so the autopilot and not the pilot is flying.
	/// </summary>
	public bool hasControl
	{
		get { return hdgOn || spdOn || altOn || vsOn; }
	}
}
