/*
 * Cycles a ticker through RW_Main.MapAlerts, showing one localized alert at a time, with back and
 * forward buttons and a tap on the text that opens the alert's airport on the world map. Each
 * ShowNews call reschedules a one-shot timer that advances to the next alert, so the ticker keeps
 * running until Dispose cancels it. m_currIdx can fall out of range when the list changes, so
 * every read clamps it.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsView : MonoBehaviour
{
    [SerializeField]
    private TextLocalized m_breakingNewsTitle = null;
    [SerializeField]
    private TextLocalized m_text = null;
    [SerializeField]
    private UIBaseButton m_prevButton = null;
    [SerializeField]
    private UIBaseButton m_nextButton = null;
    [SerializeField]
    private UIBaseButton m_textButton = null;
    [SerializeField]
    private UIMonoAnimator m_newsAnimation = null;

    /// <summary>
    /// Speed of the news refresh
    /// </summary>
    [SerializeField]
    private float m_refreshInSecs = 5f;

    /// <summary>
    /// The current index
    /// </summary>
    private int m_currIdx;

    public void Init()
    {
        m_breakingNewsTitle.SetKey("home_breaking_news");

        m_prevButton.Init(PrevNewsPressed);
        m_nextButton.Init(NextNewsPressed);

        m_textButton.Init(ShowOnMap);

        ShowNews();
    }

    /// <summary>
    /// Cancelling first keeps a single pending timer, so a button press restarts the countdown
    /// instead of queuing a second callback.
    /// </summary>
    void StartNewsRefresh()
    {
        CancelInvoke(nameof(OnTimerElapsed));

        Invoke(nameof(OnTimerElapsed), m_refreshInSecs);
    }

    public void Dispose()
    {
        CancelInvoke(nameof(OnTimerElapsed));
    }

    private void OnTimerElapsed()
    {
        NextNews();
    }

    private void PrevNewsPressed()
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            RAnalytics.DesignEvents("MAINMENU", "WeatherAlertChange", GAEvents.PlayerLevel, null, null);
        }

        PrevNews();
    }

    private void PrevNews()
    {
        m_currIdx--;

        // With an empty list this wraps to -1, which ShowNews later clamps to 0.
        if (m_currIdx < 0)
        {
            m_currIdx = RW_Main.MapAlerts.Count - 1;
        }

        ShowNews();
    }

    private void NextNewsPressed()
    {
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            RAnalytics.DesignEvents("MAINMENU", "WeatherAlertChange", GAEvents.PlayerLevel, null, null);
        }

        NextNews();
    }

    private void NextNews()
    {
        m_currIdx++;

        // A stale index above the end also wraps, e.g. 4 after the list shrank to 3 alerts.
        if (m_currIdx > RW_Main.MapAlerts.Count - 1)
        {
            m_currIdx = 0;
        }

        ShowNews();
    }

    private void ShowNews()
    {
        // An empty list shows nothing but still reschedules, so the view keeps polling until
        // alerts arrive. The clamp covers a stale index: 4 with 3 alerts reads alert 2.
        if (RW_Main.MapAlerts.Count > 0)
        {
            var democlampInt = Mathf.Clamp(m_currIdx, 0, RW_Main.MapAlerts.Count - 1);
            var alert = RW_Main.MapAlerts[democlampInt];

            m_text.SetText(Localization.Get(LocalizationKeys.News.GetLocalizedNews(alert)));
            m_newsAnimation.StartAnimation();
        }

        StartNewsRefresh();
    }

    private void ShowOnMap()
    {
        if (RW_Main.MapAlerts.Count > 0)
        {
            if (ApplicationContext.current.isServerPlayfabInitialized)
            {
                RAnalytics.DesignEvents("MAINMENU", "WeatherAlertToMap", GAEvents.PlayerLevel, null, null);
            }

            var democlampInt = Mathf.Clamp(m_currIdx, 0, RW_Main.MapAlerts.Count - 1);
            var alert = RW_Main.MapAlerts[democlampInt];

            // The global airport is set before navigating, so it changes even if no HomeContent is
            // found under that name.
            RW_Main.Airport = alert.Airport;

            var content = ApplicationContext.current.ui.GetContentByName("HomeContent") as HomeContent;
            if (content != null)
            {
                content.GoToWorldMap(alert.Airport);
            }
        }
    }
}
