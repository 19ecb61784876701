/*
 * Lists the player's achievements in a horizontal scroller, one item view per entry in the PlayFab
 * player data. Views are created once at load, sized to the achievement count at that moment. Each
 * time the content appears it logs analytics, scrolls to the left, fills view i with achievement i
 * and centres on the first one with a reward to collect. Collecting sends an unlock request and
 * logs the reward when that request answers. Both buttons and back navigation share one exit that
 * logs an event and hides.
 */
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AchievementsContent : UIContent {
    [SerializeField] private TextLocalized m_titleText;
    [SerializeField] private ScrollRect m_scroller;
    [SerializeField] private Transform m_achievemtsItemContainer;
    [SerializeField] private GameObject m_achievemtsItemPrefab;
    [SerializeField] private UIBaseButton m_backgroundBackButton;
    [SerializeField] private UIBaseButton m_backButton;

    private int m_achievementsCount;
    private AchievementItemView[] m_achievementItems;

    //--------------------------------------------------------------------//
    #region Startup
    public override void ContentDidLoad() {
        base.ContentDidLoad();

        m_titleText.SetKey("achiev_popup_title");

        // Create achievements
        m_achievementItems = new AchievementItemView[appContext.serverPlayFab.playerData.userAchievements.Count];
        for(int aItemIdx = 0; aItemIdx < m_achievementItems.Length; ++aItemIdx) {
            GameObject newAchievementItemView = Instantiate(m_achievemtsItemPrefab, m_achievemtsItemContainer, false);
            m_achievementItems[aItemIdx] = newAchievementItemView.GetComponent<AchievementItemView>();
        }

        m_backgroundBackButton.Init(OnBackgroundButtonPressed);
        m_backButton.Init(OnBackgroundButtonPressed);
    }
    #endregion

    #region UIContent implementation
    /// <summary>
    /// Back navigation goes through the button handler, so the exit analytics event is logged
    /// however the popup is closed.
    /// </summary>
    public override bool ContentBackNavigation() {
        OnBackgroundButtonPressed();
        return true;
    }
    #endregion
    //--------------------------------------------------------------------//

    #region Callback
    private void OnBackgroundButtonPressed() {
        RAnalytics.DesignEvents("ACHIEVEMENT", "Exit", GAEvents.PlayerLevel);
        Hide();
    }
    #endregion

    public void Refresh() {
        for(int aItemIdx = 0; aItemIdx < m_achievementItems.Length; ++aItemIdx) {
            m_achievementItems[aItemIdx].SetData(appContext.serverPlayFab.playerData.userAchievements[aItemIdx], OnAchievementCollect);
        }

        CenterOnFirstToClaim();
    }

    public void CenterOnFirstToClaim() {
        // Forces a layout pass so the item positions read below reflect the data just set in
        // Refresh.
        Canvas.ForceUpdateCanvases();
        for(int aItemIdx = 0; aItemIdx < m_achievementItems.Length; ++aItemIdx) {
            if(m_achievementItems[aItemIdx].data.hasToCollect) {
                // Both x values are in the scroller's local space, and the content's anchored x
                // becomes their difference: with the content at 0 and the item at 300,
                // anchoredPosition.x becomes -300. Only the first claimable item counts; with
                // none, the scroll stays where it was.
                float contentOffsetFirstToClaim = m_scroller.transform.InverseTransformPoint(m_scroller.content.position).x;
                float achievementItemOffsetFromParent = m_scroller.transform.InverseTransformPoint(m_achievementItems[aItemIdx].transform.position).x;
                m_scroller.content.anchoredPosition = new Vector2(contentOffsetFirstToClaim - achievementItemOffsetFromParent,
                                                                    m_scroller.content.anchoredPosition.y);
                break;
            }
        }
    }

    //Functions
    private void OnAchievementCollect(AchievementItemView item) {
        appContext.serverPlayFab.playerUtilsAPI.UnlockAchievement(item.data, (result) => {
            RAnalytics.DesignEvents("ACHIEVEMENT", "Redeem", item.data.id, GAEvents.PlayerLevel);
            RAnalytics.SourceResource(RAnalytics.Currencies.Hard, item.data.reward, 
                RAnalytics.ItemTypes.Achievement, item.data.id);
        });
        // Runs right after the unlock request is issued, without waiting for its callback.
        AchievementsFunctions.CheckAchievements();
        item.Refresh();
    }

    #region Lifecycle
    protected override void ContentWillAppear() {
        base.ContentWillAppear();

        RAnalytics.DesignEvents("ACHIEVEMENT", "View", GAEvents.PlayerLevel);
        RAnalytics.DesignEvents("ACHIEVEMENT", "ViewFrom", GAEvents.GetCurrentMainView(), GAEvents.PlayerLevel);

        // Reset position to left
        m_scroller.horizontalNormalizedPosition = 0;

        // Runs after the scroll reset so that CenterOnFirstToClaim, called from Refresh, has the
        // last word on the scroll position.
        Refresh();
    }
    #endregion
}
