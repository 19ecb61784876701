/*
 * A short toast with an optional icon and a message that hides itself after m_autoCloseAfter
 * (default 2). InitMessage fills it before it is shown. Appearing starts its animation, being
 * fully shown starts a deferred Hide, and disappearing kills that pending job, so a hide started
 * any other way leaves no timer behind.
 */
using UnityEngine;
using UnityEngine.UI;
using CJM;

public class ToastMessageContent : UIContent
{
    #region exposed to editor

    [SerializeField]
    private UIMonoAnimator m_animation;

    [SerializeField]
    Image m_imageIcon;

    [SerializeField]
    TextLocalized m_messageText;

    [SerializeField]
    private float m_autoCloseAfter = 2f;

    #endregion exposed to editor

    #region properties
    public string message { get { return m_messageText.text; } }
    #endregion

    CoroutineJob m_timerJob;

    public void InitMessage(string iconName, string message)
    {
        // A null or empty icon name hides the icon; otherwise the sprite is looked up by name in
        // the atlas.
        if (string.IsNullOrEmpty(iconName))
        {
            m_imageIcon.gameObject.SetActive(false);
        }
        else
        {
            m_imageIcon.gameObject.SetActive(true);
            m_imageIcon.sprite = atlas.GetSprite(iconName);
        }

        m_messageText.text = message;
    }

    #region UIContent implementation

    protected override void ContentWillAppear()
    {
        m_animation.StartAnimation();
    }

    protected override void ContentDidAppear()
    {
        // The job handle is kept so ContentWillDisappear can cancel the pending Hide.
        m_timerJob = CommonJobs.DeferredExecutionJob.Start(m_autoCloseAfter, Hide);
    }

    protected override void ContentWillDisappear()
    {
        if (m_timerJob != null)
        {
            m_timerJob.Kill();
            m_timerJob = null;
        }
    }

    #endregion UIContent implementation
}
