using UnityEngine;

/// <summary>
/// A replay camera that flies with the aircraft: it moves smoothly toward the point that the
/// aircraft's ReplayCameraDynamicTarget gives, behind and above it, and looks at it. Reset puts it
/// straight on that point.
/// </summary>
public class ReplayCameraDynamic : ReplayCamera
{
	public override void SeekToCurrentFrame()
	{
		Reset();
	}

	public override void AnimationStep()
	{
		Transform target = GetTarget();
		if (target == null)
			return;
		ReplayCameraDynamicTarget dynamicTarget = Level.ActiveLevel.ActiveAircraft.replayCameraDynamicTarget;
		// One replay frame is about 1/30 s.
		float t = Mathf.Clamp01(dynamicTarget.Smoothing / 30f);
		transform.position = Vector3.Lerp(transform.position, target.TransformPoint(dynamicTarget.Offset), t);
		transform.LookAt(target);
	}

	public void Reset()
	{
		Transform target = GetTarget();
		if (target == null)
			return;
		transform.position = target.TransformPoint(Level.ActiveLevel.ActiveAircraft.replayCameraDynamicTarget.Offset);
		transform.LookAt(target);
	}
}
