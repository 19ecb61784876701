using UnityEngine;

/// <summary>
/// Shows the player's level number (the level badge of the level-up animation).
/// </summary>
public class LevelView : MonoBehaviour
{
	[SerializeField]
	private TextLocalized m_levelText;

	public void Init(int level)
	{
		m_levelText.SetText(level.ToString());
	}
}
