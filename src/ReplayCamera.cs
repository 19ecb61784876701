using UnityEngine;

/// <summary>
/// A fixed camera of the scene offered during replay. While enabled it holds the main camera and
/// turns it toward the aircraft at every replay frame. Important marks the camera a replay starts
/// with; AlwaysInclude offers it however far the aircraft is.
/// </summary>
public class ReplayCamera : MonoBehaviour
{
	public string ReplayCameraName = string.Empty;
	public bool Important;
	public bool AlwaysInclude;
	/// <summary>Field of view at zoom 0; each unit of zoom adds 30 degrees, with a floor of 3.</summary>
	public float BaseFieldOfView = 40f;

	protected virtual void OnEnable()
	{
		Level level = Level.ActiveLevel;
		if (level == null || level.MainCamera == null)
			return;
		level.MainCamera.transform.parent = transform;
		level.MainCamera.transform.localPosition = Vector3.zero;
		level.MainCamera.transform.localEulerAngles = Vector3.zero;
		SetZoom(InputManager.ActiveInputManager != null ? InputManager.ActiveInputManager.Zoom : 0f);

		ReplayContent replayContent = ApplicationContext.current != null ? ApplicationContext.current.ui.GetContentByName("ReplayContent") as ReplayContent : null;
		if (replayContent != null)
		{
			replayContent.CameraTitle.text = ReplayCameraName;
		}
		SeekToCurrentFrame();
	}

	public void SetZoom(float zoom)
	{
		if (Level.ActiveLevel != null && Level.ActiveLevel.MainCameraComponent != null)
			Level.ActiveLevel.MainCameraComponent.fieldOfView = Mathf.Max(3f, BaseFieldOfView + zoom * 30f);
	}

	/// <summary>
	/// Puts the camera where it belongs for the frame being shown, after a jump in the replay.
	/// </summary>
	public virtual void SeekToCurrentFrame()
	{
		AnimationStep();
	}

	/// <summary>
	/// Called at every replay frame.
	/// </summary>
	public virtual void AnimationStep()
	{
		Transform target = GetTarget();
		if (target != null)
			transform.LookAt(target);
	}

	protected Transform GetTarget()
	{
		if (Level.ActiveLevel == null || Level.ActiveLevel.ActiveAircraft == null)
			return null;
		return Level.ActiveLevel.ActiveAircraft.transform;
	}
}
