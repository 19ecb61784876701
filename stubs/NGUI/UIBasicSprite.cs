// Stand-in for NGUI's UIBasicSprite (Tasharen NGUI 3.x, global namespace): the shared base of UISprite
// and UITexture. It is a stand-in written from the game's calls, not NGUI's code; it keeps the filled
// fraction. Nothing is drawn.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	[SerializeField] private float m_fillAmount = 1f;

	/// <summary>How much of a filled sprite shows, 0 to 1.</summary>
	public float fillAmount
	{
		get { return m_fillAmount; }
		set { m_fillAmount = Mathf.Clamp01(value); }
	}
}
