// Stand-in for NGUI's UIWidget (Tasharen NGUI 3.x, global namespace): a rectangle of the 2D UI with a
// colour, a size in pixels and a pivot. It is a stand-in written from the game's calls, not NGUI's code.
// It keeps its values and works out its corners from its transform; nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	/// <summary>The point of the rectangle that sits on the transform's position.</summary>
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] private Color m_color = Color.white;
	[SerializeField] private Pivot m_pivot = Pivot.Center;
	[SerializeField] private int m_width = 100;
	[SerializeField] private int m_height = 100;

	/// <summary>Tint, alpha included.</summary>
	public Color color
	{
		get { return m_color; }
		set { m_color = value; }
	}

	/// <summary>The colour's alpha.</summary>
	public override float alpha
	{
		get { return m_color.a; }
		set { m_color.a = value; }
	}

	public Pivot pivot
	{
		get { return m_pivot; }
		set { m_pivot = value; }
	}

	/// <summary>Width in pixels; never negative.</summary>
	public int width
	{
		get { return m_width; }
		set { m_width = value < 0 ? 0 : value; }
	}

	/// <summary>Height in pixels; never negative.</summary>
	public int height
	{
		get { return m_height; }
		set { m_height = value < 0 ? 0 : value; }
	}

	/// <summary>Size in the widget's own (unscaled) space.</summary>
	public virtual Vector2 localSize
	{
		get { return new Vector2(m_width, m_height); }
	}

	/// <summary>Where the pivot lies in the rectangle: 0 left/bottom, 0.5 middle, 1 right/top.</summary>
	private Vector2 pivotOffset
	{
		get
		{
			float x = 0.5f, y = 0.5f;
			if (m_pivot == Pivot.TopLeft || m_pivot == Pivot.Left || m_pivot == Pivot.BottomLeft) x = 0f;
			if (m_pivot == Pivot.TopRight || m_pivot == Pivot.Right || m_pivot == Pivot.BottomRight) x = 1f;
			if (m_pivot == Pivot.BottomLeft || m_pivot == Pivot.Bottom || m_pivot == Pivot.BottomRight) y = 0f;
			if (m_pivot == Pivot.TopLeft || m_pivot == Pivot.Top || m_pivot == Pivot.TopRight) y = 1f;
			return new Vector2(x, y);
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector2 p = pivotOffset;
			float x0 = -p.x * m_width;
			float y0 = -p.y * m_height;
			return ToWorldCorners(x0, y0, x0 + m_width, y0 + m_height);
		}
	}
}
