// Stand-in for NGUI's UITexture (Tasharen NGUI 3.x, global namespace): a widget showing a whole texture.
// It is a stand-in written from the game's calls, not NGUI's code; it keeps its texture and UV rectangle.
// Nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] private Texture m_texture;
	[SerializeField] private Rect m_uvRect = new Rect(0f, 0f, 1f, 1f);

	public Texture mainTexture
	{
		get { return m_texture; }
		set { m_texture = value; }
	}

	/// <summary>The part of the texture shown, in UV units.</summary>
	public Rect uvRect
	{
		get { return m_uvRect; }
		set { m_uvRect = value; }
	}
}
