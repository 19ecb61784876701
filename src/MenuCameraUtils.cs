using UnityEngine;

public class MenuCameraUtils : MonoBehaviour
{
	[SerializeField]
	private Camera m_uiCamera;

	[SerializeField]
	private AudioListener m_audioListener;

	public AudioListener audioListener => m_audioListener;

	public Camera uiCamera => m_uiCamera;

	public static MenuCameraUtils Instance { get; private set; }

	/// <summary>
	/// Assigned on construction, so the most recently created component becomes Instance.
	/// </summary>
	private MenuCameraUtils()
	{
		Instance = this;
	}

	public Vector3 GetUIViewPortPosition(Vector3 point)
	{
		Vector3 vector = m_uiCamera.WorldToViewportPoint(point);
		// Depth becomes a fraction of the far plane. For example, 50 units with a far plane of
		// 1000 gives 0.05.
		vector.z /= m_uiCamera.farClipPlane;
		return vector;
	}

	private void OnDestroy()
	{
		Instance = null;
	}
}
