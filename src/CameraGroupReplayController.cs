using UnityEngine;

/// <summary>
/// Sits on the CameraGroup. In the replay's follow view, where the main camera is a child of the
/// group, it turns the main camera by the touch pan angle: x turns it sideways (up to MaxAngleX
/// degrees per unit), y up and down (MaxAngleY).
/// </summary>
public class CameraGroupReplayController : MonoBehaviour
{
	public float MaxAngleX = 180f;
	public float MaxAngleY = 60f;

	private Vector2 panAngle;

	public void SetPanAngle(Vector2 _panAngle)
	{
		panAngle = _panAngle;
	}

	void LateUpdate()
	{
		if (!Master.Replay || Level.ActiveLevel == null || Level.ActiveLevel.MainCamera == null)
			return;
		Transform cam = Level.ActiveLevel.MainCamera.transform;
		if (cam.parent != transform)
			return;
		// Real time, because the replay may be paused with timeScale 0.
		float t = Mathf.Clamp01(Time.unscaledDeltaTime * 5f);
		cam.localEulerAngles = new Vector3(
			Mathf.LerpAngle(cam.localEulerAngles.x, panAngle.y * MaxAngleY, t),
			Mathf.LerpAngle(cam.localEulerAngles.y, -panAngle.x * MaxAngleX, t),
			0f);
	}
}
