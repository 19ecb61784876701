using UnityEngine;

/// <summary>
/// What a replay keeps of one object at one recorded instant: its world position and angles, and
/// the events raised since the previous frame. Subclasses add the object's own state.
/// </summary>
public class ObjectFrame
{
	public Vector3 Position;
	public Vector3 EulerAngles;
	public string Events = string.Empty;
}
