// Stand-in for NGUI's UILabel (Tasharen NGUI 3.x, global namespace): a widget showing text. It is a
// stand-in written from the game's calls, not NGUI's code; it keeps its text. Nothing is drawn.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] private string m_text = "";

	/// <summary>The text shown; null is kept as an empty string.</summary>
	public string text
	{
		get { return m_text; }
		set { m_text = value ?? ""; }
	}
}
