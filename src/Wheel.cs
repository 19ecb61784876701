using UnityEngine;

/// <summary>
/// One landing-gear wheel: its collider and meshes, shown or hidden with the gear, and the tyre pad
/// shown under a damaged leg. A broken wheel is gone for good: hidden and without collider. The
/// replay records whether it is broken and how fast the aircraft rolled on it.
/// </summary>
public class Wheel : ReplayObject
{
	/// <summary>
	/// Skid pad shown under a damaged gear leg; may be missing.
	/// </summary>
	public GameObject Pad;

	[System.NonSerialized]
	public bool broken;

	private bool m_active = true;

	/// <summary>
	/// Shows or hides the wheel; a broken wheel stays hidden.
	/// </summary>
	public void SetWheelActive(bool active)
	{
		m_active = active && !broken;
		Collider wheelCollider = GetComponent<Collider>();
		if (wheelCollider != null)
			wheelCollider.enabled = m_active;
		foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
			r.enabled = m_active;
	}

	public void Break()
	{
		if (broken)
			return;
		SetWheelActive(false);
		broken = true;
		PendingReplayEvents = "break";
	}

	public override ObjectFrame RecordReplayFrame()
	{
		WheelObjectFrame frame = NewReplayFrame<WheelObjectFrame>();
		frame.broken = broken;
		Rigidbody body = GetComponentInParent<Rigidbody>();
		if (body != null)
			frame.aircraftVelocity = body.velocity;
		return frame;
	}

	public override void SetReplayFrame(ObjectFrame Frame)
	{
		WheelObjectFrame frame = Frame as WheelObjectFrame;
		if (frame == null)
			return;
		if (frame.broken != broken)
		{
			broken = frame.broken;
			SetWheelActive(!broken);
		}
	}
}
