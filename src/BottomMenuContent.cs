/*
 * Runs the main menu's bottom bar. The settings, achievements and leaderboard buttons each log an
 * analytics event and then open their page. A notifier shows how many achievements can be
 * collected, updated from achievement events that are subscribed on load and removed on unload.
 * The news view is initialised each time the bar appears and disposed when it disappears.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BottomMenuContent : UIContent
{    
    [Header("BottomLeftMenu fields")]
    [SerializeField]
    private UIBaseButton m_settingsButton;
    
    [SerializeField]
    private UIBaseButton m_achievementsButton;
    [SerializeField]
    private Notifier m_achievementsNotifier;

    [SerializeField]
    private UIBaseButton m_leaderboardButton;
    
    [Header("BreakingNews fields")]
    [SerializeField]
    NewsView m_newsView;

    public override void ContentDidLoad()
    {
        base.ContentDidLoad();
        m_settingsButton.Init(SettingsButtonPressed);
        m_achievementsButton.Init(AchievementsButtonPressed);
        m_leaderboardButton.Init(LeaderboardButtonPressed);
        // Removing before adding leaves one subscription per event even if ContentDidLoad runs
        // again.
        AchievementInfo.AchievementUpdated -= HandleAchievementsCountChange;
        AchievementInfo.AchievementUpdated += HandleAchievementsCountChange;
        AchievementsFunctions.AchievementUnlocked -= HandleAchievementsCountChange;
        AchievementsFunctions.AchievementUnlocked += HandleAchievementsCountChange;

        //init achievements count notifier
        HandleAchievementsCountChange(null);
    }

    protected override void ContentWillAppear()
    {
        base.ContentWillAppear();
        m_newsView.Init();
    }

    #region Title Scene callbacks

    protected override void ContentWillDisappear()
    {
        m_newsView.Dispose();
    }
    
    protected override void ContentWillUnload()
    {
        AchievementInfo.AchievementUpdated -= HandleAchievementsCountChange;
        AchievementsFunctions.AchievementUnlocked -= HandleAchievementsCountChange;
    }

    private void HandleAchievementsCountChange(AchievementInfo achievementInfo)
    {
        // The argument is ignored and the count is read again from player data, so both events and
        // the initial null call give the same result.
        int totCollectableAchievementsCount = appContext.serverPlayFab.playerData.GetTotCollectableAchievementsCount();
        m_achievementsNotifier.ShowNotification(totCollectableAchievementsCount);
    }

    #endregion

    private void SettingsButtonPressed()
    {
        RAnalytics.DesignEvents("MAINMENU", "Options", GAEvents.PlayerLevel, null, null);
        SettingsContent settingsContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SettingsContent>("SettingsContent");
        settingsContent.Show(QueuePushMode.DEFAULT);
    }
    
    private void AchievementsButtonPressed()
    {
        RAnalytics.DesignEvents("MAINMENU", "Achievements", GAEvents.PlayerLevel, null, null);
        AchievementsContent achievementsContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<AchievementsContent>("AchievementsContent");
        achievementsContent.Show(QueuePushMode.DEFAULT);
    }
    
    private void LeaderboardButtonPressed()
    {
        RAnalytics.DesignEvents("MAINMENU", "Leaderboard", GAEvents.PlayerLevel, null, null);
        LeaderboardContent leaderboardContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<LeaderboardContent>("LeaderBoardContent");
        leaderboardContent.Show(QueuePushMode.DEFAULT);
    }
}
