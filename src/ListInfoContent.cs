/*
 * Exposes a setter that writes a string into a serialized UI text label.
 */
using UnityEngine;
using UnityEngine.UI;
public class ListInfoContent : UIContent
{
	[SerializeField]
	private Text m_timeInfoText;
	public string Text
	{
		set
		{
			m_timeInfoText.text = value;
		}
	}
}
