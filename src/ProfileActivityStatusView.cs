/*
 * Fills a circular progress indicator from a current/total pair, showing the raw count and a
 * rounded percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileActivityStatusView : MonoBehaviour
{
    [SerializeField]
    private TextLocalized m_titleText = null;
    [SerializeField]
    private Text m_completionText = null;
    [SerializeField]
    private Image m_completionCircle = null;
    [SerializeField]
    private Image m_completionCircleBg = null;
    [SerializeField]
    private Text m_completionTextPerc = null;

    public void Init(string titleKey, int current, int total)
    {
        m_titleText.SetKey(titleKey);
        m_completionText.text = "{0}/{1}".Format(current, total);

        // The ratio is clamped, so 5 of 4 fills fully and reads 100% while the count still shows
        // 5/4. N0 rounds 2 of 3 to "67%".
        var normalized = Mathf.Clamp01((float)current / (float)total);
        m_completionCircle.fillAmount = normalized;

        m_completionCircle.color = GetCompletionColor(normalized);
        m_completionCircleBg.color = m_completionCircle.color.SetAlpha(0.3f);

        m_completionTextPerc.text = "{0:N0}%".Format(normalized * 100f);
    }

    private Color GetCompletionColor(float normalizedValue)
    {
        // Blends linearly, so 0.5 gives equal parts red and green.
        return Color.Lerp(Color.red, Color.green, normalizedValue);
    }
}
