/*
 * Shows one achievement row: medal stars, title, currency-formatted description and reward, a
 * progress bar with text, and a claim button whose press is handed back to the owner together with
 * this view. SetData stores the entry and callback and then calls Refresh. Refresh rebuilds every
 * visible part from the stored entry, so it can be called again after that entry changes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementItemView : MonoBehaviour
{
    [SerializeField] private StarsView m_medals;
    [SerializeField] private TextLocalized m_titleText;
    [SerializeField] private TextLocalized m_descriptionText;
    [SerializeField] private Text m_premiumReward;
    [SerializeField] private GameObject m_rewardProgressContainer;
    [SerializeField] private Image m_progressImage;
    [SerializeField] private Text m_progressText;
    [SerializeField] private GameObject m_claimContainer;
    [SerializeField] private UIBaseButton m_buttonClaim;

    private AchievementInfo m_data;
    private Action<AchievementItemView> m_collectCBK;
    
    public AchievementInfo data { get { return m_data;} }
    
    public void SetData(AchievementInfo data, Action<AchievementItemView> onCollectClick)
    {
        m_data = data;
        m_collectCBK = onCollectClick;

        Refresh();
    }

    public void Refresh()
    {
        // The status value is cast to int and used directly as the number of stars.
        m_medals.SetStars((int)data.status);
		m_titleText.SetText (m_data.title);
        string parsedDescription = StaticConf.DialogFormatting.GetCurrencyFormattedTranslatedText (m_data.desc);
		m_descriptionText.SetText (parsedDescription);
        m_premiumReward.text = AppUtils.FormatPrettyCurrencies(data.reward);
        
        // Collect button
        m_buttonClaim.Init(OnCollectClick);
        m_buttonClaim.SetLabelKey("achiev_popup_collect");

        // Progress
        m_rewardProgressContainer.gameObject.SetActive(true);
        // The claim area is visible only while the entry reports a reward waiting to be collected.
        m_claimContainer.gameObject.SetActive(data.hasToCollect);
        m_progressImage.fillAmount = data.normalizedProgress;
        if(data.IsCompleted())
        {
            m_progressText.text = Localization.Get("achiev_completed");
        }
        else
        {
            // An entry that is not completed shows its current and target progress through the
            // localized format string.
            m_progressText.text = StringExt.Format(Localization.Get("achiev_progress"), data.GetCurrProgress(), data.GetTargetProgress());
        }
    }

    private void OnCollectClick()
    {
        m_collectCBK.InvokeSafe(this);
    }
}
