using System;
using UnityEngine;

/// <summary>
/// Where a ReplayCameraDynamic follows an aircraft: its offset in the aircraft's own space
/// (behind and above) and how fast it closes on that point, per second.
/// </summary>
[Serializable]
public class ReplayCameraDynamicTarget
{
	public Vector3 Offset = new Vector3(0f, 8f, -40f);
	public float Smoothing = 3f;
}
