using UnityEngine;

/// <summary>
/// Base of every object the replay records. On Start the object joins the active level's replay
/// list; the level then asks it for a frame at each recording step and hands frames back during
/// playback. The base frame is the world position and angles plus the pending events.
/// </summary>
public class ReplayObject : MonoBehaviour
{
	/// <summary>
	/// Events raised since the last recorded frame; RecordReplayFrame moves them into the frame.
	/// </summary>
	[System.NonSerialized]
	public string PendingReplayEvents = string.Empty;

	protected virtual void Start()
	{
		// Each GameObject is listed once, since the level keys its frames by GameObject.
		if (Level.ActiveLevel != null && !Level.ActiveLevel.ReplayObjectList.Contains(gameObject))
		{
			Level.ActiveLevel.ReplayObjectList.Add(gameObject);
		}
	}

	/// <summary>
	/// Called once when playback starts or seeks, with the frame to start from.
	/// </summary>
	public virtual void InitReplay(ObjectFrame Frame)
	{
		SetReplayFrame(Frame);
	}

	public virtual void SetReplayFrame(ObjectFrame Frame)
	{
		transform.position = Frame.Position;
		transform.eulerAngles = Frame.EulerAngles;
	}

	public virtual ObjectFrame RecordReplayFrame()
	{
		return NewReplayFrame<ObjectFrame>();
	}

	/// <summary>
	/// A new frame of the given kind holding what every recorded object has: its world position
	/// and angles and the pending events.
	/// </summary>
	protected T NewReplayFrame<T>() where T : ObjectFrame, new()
	{
		T frame = new T();
		frame.Position = transform.position;
		frame.EulerAngles = transform.eulerAngles;
		frame.Events = PendingReplayEvents;
		// Cleared so the same events are not recorded twice.
		PendingReplayEvents = string.Empty;
		return frame;
	}
}
