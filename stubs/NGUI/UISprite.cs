// Stand-in for NGUI's UISprite (Tasharen NGUI 3.x, global namespace): a widget showing one sprite of an
// atlas, chosen by name. It is a stand-in written from the game's calls, not NGUI's code; it keeps the
// name. Nothing is drawn.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] private string m_spriteName;

	public string spriteName
	{
		get { return m_spriteName; }
		set { m_spriteName = value; }
	}
}
