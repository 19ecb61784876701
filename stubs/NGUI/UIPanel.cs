// Stand-in for NGUI's UIPanel (Tasharen NGUI 3.x, global namespace): the owner of a group of widgets,
// with an alpha for the whole group and an optional clipping rectangle. It is a stand-in written from
// the game's calls, not NGUI's code; it keeps its values. Nothing is drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	[SerializeField] private float m_alpha = 1f;
	[SerializeField] private Vector4 m_clipRange = new Vector4(0f, 0f, 0f, 0f);

	/// <summary>Opacity of the whole panel, 0 to 1.</summary>
	public override float alpha
	{
		get { return m_alpha; }
		set { m_alpha = Mathf.Clamp01(value); }
	}

	/// <summary>Clipping rectangle in the panel's local space: centre x, centre y, width, height.
	/// A zero size means no clipping.</summary>
	public Vector4 clipRange
	{
		get { return m_clipRange; }
		set { m_clipRange = value; }
	}

	private bool isClipped
	{
		get { return m_clipRange.z > 0f && m_clipRange.w > 0f; }
	}

	/// <summary>Size of the visible area: the clipping size, or the screen when not clipped.</summary>
	public Vector2 GetViewSize()
	{
		if (isClipped) return new Vector2(m_clipRange.z, m_clipRange.w);
		return new Vector2(Screen.width, Screen.height);
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector2 size = GetViewSize();
			float x0 = m_clipRange.x - size.x * 0.5f;
			float y0 = m_clipRange.y - size.y * 0.5f;
			return ToWorldCorners(x0, y0, x0 + size.x, y0 + size.y);
		}
	}
}
