// Stand-in for NGUI's UIRect (Tasharen NGUI 3.x, global namespace): the base of widgets and panels.
// It is a stand-in written from the game's calls, not NGUI's code: an alpha, the four world corners
// and a cached transform. Nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	private Transform m_cachedTransform;

	/// <summary>The rectangle's own transform, looked up once.</summary>
	public Transform cachedTransform
	{
		get
		{
			if (m_cachedTransform == null) m_cachedTransform = transform;
			return m_cachedTransform;
		}
	}

	/// <summary>Opacity, 0 to 1.</summary>
	public abstract float alpha { get; set; }

	/// <summary>Corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public abstract Vector3[] worldCorners { get; }

	/// <summary>Corners of a local rectangle, turned into world space through this transform.</summary>
	protected Vector3[] ToWorldCorners(float x0, float y0, float x1, float y1)
	{
		Transform t = cachedTransform;
		return new Vector3[]
		{
			t.TransformPoint(new Vector3(x0, y0, 0f)),
			t.TransformPoint(new Vector3(x0, y1, 0f)),
			t.TransformPoint(new Vector3(x1, y1, 0f)),
			t.TransformPoint(new Vector3(x1, y0, 0f)),
		};
	}
}
