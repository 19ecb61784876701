/*
 * Fills a bar to the clamped difficulty and tints it by blending two neighbouring colours from the
 * shared difficulty palette, with the split at 0.3.
 */
using UnityEngine;
using UnityEngine.UI;

public class DifficultyView : MonoBehaviour
{
	[SerializeField]
	private Image m_difficultyBar;

	[SerializeField]
	private TextLocalized m_difficultyText;

	private const float KMiddleColorPos = 0.3f;

	private void Awake()
	{
		m_difficultyText.SetKey("flightlist_emergency");
	}

	public void SetDifficulty(float normalizedValue)
	{
		m_difficultyBar.fillAmount = Mathf.Clamp01(normalizedValue);
		int colorIndex = StaticConf.ConstColor.DifficultyBarColors.Length - 2;
		float t = 0f;
		// Values up to 0.3 blend from the third-last to the second-last colour, and higher values
		// from the second-last to the last. For example, 0.65 gives t = (0.65 - 0.3) / 0.7 = 0.5,
		// halfway between the last two. The palette needs at least three entries. InverseLerp
		// clamps t, so values outside 0 to 1 stay at the end colours.
		if (normalizedValue > KMiddleColorPos)
		{
			colorIndex = StaticConf.ConstColor.DifficultyBarColors.Length - 1;
			t = Mathf.InverseLerp(KMiddleColorPos, 1f, normalizedValue);
		}
		else
		{
			colorIndex = StaticConf.ConstColor.DifficultyBarColors.Length - 2;
			t = Mathf.InverseLerp(0f, KMiddleColorPos, normalizedValue);
		}
		m_difficultyBar.color = Color.Lerp(StaticConf.ConstColor.DifficultyBarColors[colorIndex - 1], StaticConf.ConstColor.DifficultyBarColors[colorIndex], t);
	}
}
