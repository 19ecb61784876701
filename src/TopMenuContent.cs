/*
 * The top bar that shows flight points, soft and premium currency, level, rank and the page title,
 * and that plays the level-up, rank-up and achievement-unlock animations. ContentDidLoad wires
 * buttons and subscribes to static events from Currencies, PlayerData, AchievementInfo and
 * AchievementsFunctions, and ContentWillUnload removes the same handlers and stops the animations.
 * Currency events animate the counters from the previous to the new value. Level and rank events
 * show the previous value and switch to the new one when the last animator group starts.
 * isAnimationInProgress marks a running animation, and when none remain, AllAnimationsCompleted
 * fires once and is cleared.
 */
using System;
using CJM;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TopMenuContent : UIContent
{
    /// <summary>
    /// One-shot: CheckAllAnimationsCompleted invokes it and then sets it to null, so callers must
    /// subscribe again for each batch of animations.
    /// </summary>
    public System.Action AllAnimationsCompleted;

    #region fields
    private bool m_isAnimationInProgress;
    #endregion fields

    #region exposed to editor

    /// <summary>
    /// Groups the level label, achievements star, add-premium button and medal so they can be
    /// assigned together in the editor.
    /// </summary>
    [Serializable]
    public class CurrencyViewField
    {
        public Text levelValue;
        public UIBaseButton achievementsStarButton;
        public UIBaseButton addRF;
        public GameObject medal;
    };

    [SerializeField]
    private UIBaseButton m_skipAnimationsButton;
    [SerializeField]
    private IntTextAnimator m_pptsTextAnimator;
    [SerializeField]
    private IntTextAnimator m_moneyAnimator;
    [SerializeField]
    private IntTextAnimator m_rfAnimator;

    [SerializeField]
    private UIParticleSystem m_increaseSoftCurrencyUIParticleSystem;
    [SerializeField]
    private UIParticleSystem m_increaseFlightPointsUIParticleSystem;
    [SerializeField]
    private UIParticleSystem m_increasePremiumCurrencyUIParticleSystem;

    [SerializeField]
    private TextLocalized m_pageInfoText;

    [SerializeField]
    private GameObject m_pageInfoAirline;

    [SerializeField]
    private TextLocalized m_pageInfoAirlineText;

    [SerializeField]
    private AirlineIcon m_pageInfoAirlineColors;

    [SerializeField]
    private UIBaseButton m_backButton;

    [SerializeField]
    private LevelView m_levelView;
    [SerializeField]
    private RankView m_rankView;

    [SerializeField]
    private GameObject m_currencyView;

    [SerializeField]
    private CurrencyViewField m_currencyViewField;

    [SerializeField]
    private UIMonoAnimatorScheduler m_achievementUnlockAnimation;

    [SerializeField]
    private UIMonoAnimatorScheduler m_rankUpAnimation;

    [SerializeField]
    private UIMonoAnimatorScheduler m_levelUpAnimation;

    #endregion

    #region fields
    private MoneyContent m_moneyContent;
    /// <summary>
    /// Kept so ContentBackNavigation can run the same action as the on-screen back button.
    /// </summary>
    UnityAction BackButtonPressed;
    #endregion fields

    #region properties

    /// <summary>
    /// The setter also toggles the skip button, so that button is visible exactly while the flag is
    /// set.
    /// </summary>
    public bool isAnimationInProgress
    {
        get{
            return m_isAnimationInProgress;
        }
        private set{
            m_isAnimationInProgress = value;
            m_skipAnimationsButton.gameObject.SetActive(value);
        }
    }
    #endregion properties

    /// <summary>
    /// Initializes a new instance of the <see cref="TopMenuContent"/> class.
    /// </summary>
    public TopMenuContent()
    {
    }

    #region overriden from UIContent

    /// <summary>
    /// Every static event subscribed here is removed in ContentWillUnload, so a new subscription
    /// needs a matching removal there to avoid handlers on an unloaded object.
    /// </summary>
    public override void ContentDidLoad()
    {
        m_skipAnimationsButton.Init(SkipAnimations);
        m_skipAnimationsButton.gameObject.SetActive(false);
        m_currencyViewField.achievementsStarButton.Init(OnAchievementsStarButtonClick);
        m_currencyViewField.addRF.Init(OnAddRFButtonClick);

        // All three counters format every animated value through FormatPrettyCurrencies, matching
        // the non-animated setters.
        m_pptsTextAnimator.SetFormattingFunc(delegate(int value) { return AppUtils.FormatPrettyCurrencies(value); });
        m_moneyAnimator.SetFormattingFunc(delegate(int value) { return AppUtils.FormatPrettyCurrencies(value); });
        m_rfAnimator.SetFormattingFunc(delegate(int value) { return AppUtils.FormatPrettyCurrencies(value); });
        
        AchievementInfo.AchievementUpdated += OnAchievementUpdate;
        AchievementsFunctions.AchievementUnlocked += OnAchievementUnlocked;

        Currencies.FlightPointsUpdated += OnFlightPointsUpdate;
        Currencies.SoftCurrenciesUpdated += OnSoftUpdate;
        Currencies.PremiumCurrenciesUpdated += OnPremiumUpdate;

        PlayerData.LevelUpdated += OnLevelUpdate;
        PlayerData.RankUpdated += OnRankUpdate;

        // The overlays start hidden and are activated only when their animation starts.
        m_achievementUnlockAnimation.gameObject.SetActive(false);
        m_levelUpAnimation.gameObject.SetActive(false);
        m_rankUpAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// Skipped until PlayFab is initialised, because the collectable count comes from its player
    /// data.
    /// </summary>
    protected override void ContentWillAppear()
    {
        if(appContext.isServerPlayfabInitialized)
        {
            bool hasCollectableAchievements = appContext.serverPlayFab.playerData.GetCollectableAchievementsCount() > 0;
            m_currencyViewField.achievementsStarButton.gameObject.SetActive(hasCollectableAchievements);
            m_currencyViewField.medal.SetActive(hasCollectableAchievements);
        }
    }

    protected override void ContentWillUnload()
    {
        // The money content loaded by the add-premium button is unhooked and unloaded together
        // with this content.
        if(m_moneyContent != null)
        {
            m_moneyContent.OnHideCompleted -= OnMoneyContentClosed;
            uiManager.UnloadContent(m_moneyContent);
        }

        // Removes any end handlers still registered from an animation that has not finished.
        m_levelUpAnimation.OnAnimatorSchedulerEndedOneShotEvent -= OnLevelupAnimationEnd;
        m_rankUpAnimation.OnAnimatorSchedulerEndedOneShotEvent -= OnRankUpAnimationEnd;

        AchievementInfo.AchievementUpdated -= OnAchievementUpdate;
        AchievementsFunctions.AchievementUnlocked -= OnAchievementUnlocked;

        Currencies.FlightPointsUpdated -= OnFlightPointsUpdate;
        Currencies.SoftCurrenciesUpdated -= OnSoftUpdate;
        Currencies.PremiumCurrenciesUpdated -= OnPremiumUpdate;

        PlayerData.LevelUpdated -= OnLevelUpdate;
        PlayerData.RankUpdated -= OnRankUpdate;

        m_rankUpAnimation.StopAllAnimations(true);
        m_levelUpAnimation.StopAllAnimations(true);
        m_achievementUnlockAnimation.StopAllAnimations(true);
    }

    #endregion

    #region public interface
    /// <summary>
    /// Sets every value directly, with no counter animation, sound or particles.
    /// </summary>
    public void SetData(PlayerData playerData)
    {
        SetFlightPoints(playerData.userCurrency.PilotPointCurrency);
        SetLevel(playerData.level);
        SetRank(playerData.rank);
        SetSoftCurrency(playerData.userCurrency.SoftCurrency);
        SetPremiumCurrency(playerData.userCurrency.PremiumCurrency);
    }

    /// <summary>
    /// A null action hides the back button, and ContentBackNavigation then reports back events as
    /// unhandled.
    /// </summary>
    public void SetBackButton(UnityAction action)
    {
        BackButtonPressed = action;
        m_backButton.gameObject.SetActive(BackButtonPressed != null);
        m_backButton.Init(BackButtonPressed);
    }

    public override bool ContentBackNavigation()
    {
        // The decision uses the button's active state rather than the action. It returns false
        // when the button is hidden, so the caller can handle back elsewhere.
        bool isBackButtonActive = m_backButton.gameObject.activeSelf;
        if (isBackButtonActive)
        {
            BackButtonPressed.InvokeSafe();
        }
        return isBackButtonActive;
    }

    public void SetButtonsInteractable(bool interactable)
    {
        m_currencyViewField.achievementsStarButton.SetInteractable(interactable);
        m_currencyViewField.addRF.SetInteractable(interactable);
    }

    public void SetPageInfoText(string text)
    {
        SetPageInfoText(text, StaticConf.ConstColor.DefaultTextColor, false);
    }

    public void SetPageInfoText(string text, Color color)
    {
        SetPageInfoText(text, color, false);
    }

    public void SetPageInfoText(string text, bool showAirline)
    {
        SetPageInfoText(text, StaticConf.ConstColor.DefaultTextColor, showAirline);
    }

    /// <summary>
    /// With showAirline set, the player's airline name and colors are read from PlayFab player
    /// data; otherwise the airline objects are hidden.
    /// </summary>
    public void SetPageInfoText(string text, Color color, bool showAirline)
    {
        m_pageInfoText.SetText(text);
        SetPageInfoColor(color);
        m_pageInfoAirline.SetActive(showAirline);
        m_pageInfoAirlineColors.gameObject.SetActive(showAirline);

        if (showAirline)
        {
            UserAirlineData airlineData = appContext.serverPlayFab.playerData.userAirlineData;
            m_pageInfoAirlineText.SetText(airlineData.DisplayName);
            m_pageInfoAirlineColors.SetData(airlineData);
        }
    }

    public void SetPageInfoKey(string key)
    {
        SetPageInfoKey(key, StaticConf.ConstColor.DefaultTextColor, false);
    }

    public void SetPageInfoKey(string key, Color color)
    {
        SetPageInfoKey(key, color, false);
    }

    public void SetPageInfoKey(string key, bool showAirline)
    {
        SetPageInfoKey(key, StaticConf.ConstColor.DefaultTextColor, showAirline);
    }

    /// <summary>
    /// Same as the text overload, except the label resolves a localization key.
    /// </summary>
    public void SetPageInfoKey(string key, Color color, bool showAirline)
    {
        m_pageInfoText.SetKey(key);
        SetPageInfoColor(color);
        m_pageInfoAirline.SetActive(showAirline);
        m_pageInfoAirlineColors.gameObject.SetActive(showAirline);

        if (showAirline)
        {
            UserAirlineData airlineData = appContext.serverPlayFab.playerData.userAirlineData;
            m_pageInfoAirlineText.SetText(airlineData.DisplayName);
            m_pageInfoAirlineColors.SetData(airlineData);
        }
    }

    public void SetPageInfoColor(Color color)
    {
        m_pageInfoText.textComponent.color = color;
    }
    #endregion public interface

    #region private interface

    /// <summary>
    /// Re-reads level, rank and the soft and premium currencies without animation. Here the
    /// achievements star can only be hidden, never shown, since showing happens when the unlock
    /// animation ends.
    /// </summary>
    private void RefreshPlayerInfo()
    {
        SetLevel(appContext.serverPlayFab.playerData.level);
        SetRank(appContext.serverPlayFab.playerData.rank);
        SetSoftCurrency(appContext.serverPlayFab.playerData.userCurrency.SoftCurrency);
        SetPremiumCurrency(appContext.serverPlayFab.playerData.userCurrency.PremiumCurrency);

        if (appContext.serverPlayFab.playerData.GetCollectableAchievementsCount() == 0)
        {
            m_currencyViewField.achievementsStarButton.gameObject.SetActive(false);
            m_currencyViewField.medal.SetActive(false);
        }
    }

    public void SetFlightPoints(int ppValue)
    {
        m_pptsTextAnimator.textComponent.text = AppUtils.FormatPrettyCurrencies(ppValue);
    }

    /// <summary>
    /// Equal values do nothing. Any change animates the counter from prev to curr, and only an
    /// increase plays the money sound and the particles. For example, 100 to 150 animates with
    /// effects, while 150 to 100 animates silently.
    /// </summary>
    public void SetFlightPointsAnimated(int prev, int curr)
    {
        if (curr != prev)
        {
            m_pptsTextAnimator.Set(prev, curr);
            m_pptsTextAnimator.StartAnimation();

            if (curr > prev)
            {
                appContext.audioManager.PlayFXOneShot(appContext.audioManager.audioReferences.money);
                m_increaseFlightPointsUIParticleSystem.Play();
            }
        }
    }

    private void SetLevel(int levelValue)
    {
        Mathf.Clamp(levelValue, 1, appContext.serverPlayFab.datasets.GetLastLevel());
        m_currencyViewField.levelValue.text = levelValue.ToString();
    }

    private void SetRank(int rankValue)
    {
        Mathf.Clamp(rankValue, 1, appContext.serverPlayFab.datasets.GetLastRank());
        m_rankView.Init(atlas, rankValue);
    }

    private void SetSoftCurrency(int moneyValue)
    {
        m_moneyAnimator.textComponent.text = AppUtils.FormatPrettyCurrencies(moneyValue);
    }

    private void SetSoftCurrencyAnimated(int prev, int curr)
    {
        if (curr != prev)
        {
            m_moneyAnimator.Set(prev, curr);
            m_moneyAnimator.StartAnimation();

            if (curr > prev)
            {
                appContext.audioManager.PlayFXOneShot(appContext.audioManager.audioReferences.money);
                m_increaseSoftCurrencyUIParticleSystem.Play();
            }
        }
    }

    private void SetPremiumCurrency(int rfValue)
    {
        m_rfAnimator.textComponent.text = AppUtils.FormatPrettyCurrencies(rfValue);
    }

    /// <summary>
    /// Unlike the other counters, a decrease still plays a swoosh sound. An increase plays the
    /// premium collect sound and the particles.
    /// </summary>
    private void SetPremiumCurrencyAnimated(int prev, int curr)
    {
        if (curr != prev)
        {
            m_rfAnimator.Set(prev, curr);
            m_rfAnimator.StartAnimation();
            
            if (curr > prev)
            {
                appContext.audioManager.PlayFXOneShot(appContext.audioManager.audioReferences.premiumCollect);
                m_increasePremiumCurrencyUIParticleSystem.Play();
            }
            else
            {
                appContext.audioManager.PlayFXOneShot(appContext.audioManager.audioReferences.swoosh);
            }
        }
    }
    #endregion provate interface

    #region private methods

    private void OnAddRFButtonClick()
    {
        // Stops this bar receiving input while the money content is open. OnMoneyContentClosed
        // restores input when that content finishes hiding, and then unhooks itself.
        canvasGroup.blocksRaycasts = false;
        m_moneyContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<MoneyContent>("MoneyContent", appContext);
        m_moneyContent.OnHideCompleted += OnMoneyContentClosed;

        m_moneyContent.InitWithPremiumProducts(() =>
        {
            m_moneyContent.Show();
        }, OnShopError
        );

        m_moneyContent.Show();
    }

    private void OnShopError()
    {
        uiManager.ShowPopupContentKey(
            UIPopupContent.Layout.ERROR,
            "popup_init_failed_title",
            "popup_init_failed_store",
            "popup_init_failed_retry",
            null,
            null, // Callback
            null, // Callback
            true,
            true
        );
    }

    private void OnAchievementsStarButtonClick()
    {
        // Loaded by prefab name for the current page, then shown.
        AchievementsContent content = uiManager.GetOrLoadContentForCurrentPageFromPrefab<AchievementsContent>("AchievementsContent");
        content.Show();
    }

    private void OnMoneyContentClosed(UIContent content)
    {
        canvasGroup.blocksRaycasts = true;
        content.OnHideCompleted -= OnMoneyContentClosed;
    }

    void OnAchievementUpdate(AchievementInfo updated)
    {
        RefreshPlayerInfo();
    }

    void OnAchievementUnlocked(AchievementInfo info)
    {
        // The -= before += keeps a single end handler even when an unlock arrives while the
        // previous animation is still running. The toast is shown without an icon.
        isAnimationInProgress = true;

        appContext.audioManager.PlayFXOneShot(appContext.audioManager.audioReferences.levelup);

        m_achievementUnlockAnimation.gameObject.SetActive(true);
        m_achievementUnlockAnimation.OnAnimatorSchedulerEndedOneShotEvent -= OnAchievementAnimationEnd;
        m_achievementUnlockAnimation.OnAnimatorSchedulerEndedOneShotEvent += OnAchievementAnimationEnd;
        m_achievementUnlockAnimation.StartAnimations();

        uiManager.ShowToastMessage(null, LocalizationKeys.Achievements.GetUnlockToastMessageString(info.title, (int)info.statusNotified));
    }

    void OnAchievementAnimationEnd()
    {
        // After an unlock animation, the star and medal are shown regardless of the collectable
        // count.
        m_achievementUnlockAnimation.gameObject.SetActive(false);
        m_currencyViewField.achievementsStarButton.gameObject.SetActive(true);
        m_currencyViewField.medal.SetActive(true);

        CheckAllAnimationsCompleted();
    }

    void OnFlightPointsUpdate(int previousValue, int newValue)
    {
        SetFlightPointsAnimated(previousValue, newValue);
    }

    void OnSoftUpdate(int previousValue, int newValue)
    {
        SetSoftCurrencyAnimated(previousValue, newValue);
    }

    void OnPremiumUpdate(int previousValue, int newValue)
    {
        SetPremiumCurrencyAnimated(previousValue, newValue);
    }

    void OnLevelUpdate(int prevLevel, int newLevel)
    {
        #region UX this should not be triggered at start, animate from prevLevel to newLevel
        // The label first shows prevLevel, and the new level is written only when the last
        // animator group starts. The animation runs only for an increase to a level above 1: 1→2
        // animates, while 1→1 just sets the label.
        SetLevel(prevLevel);

        if (newLevel > 1 && newLevel > prevLevel)
        {
            isAnimationInProgress = true;

            appContext.audioManager.PlayFXOneShot(appContext.audioManager.audioReferences.levelup);

            m_levelUpAnimation.gameObject.SetActive(true);
            m_levelUpAnimation.GetComponent<LevelView>().Init(newLevel);
            m_levelUpAnimation.SetOnAnimatorsGroupStartCallback(OnLevelupAnimationStep);
            m_levelUpAnimation.OnAnimatorSchedulerEndedOneShotEvent -= OnLevelupAnimationEnd;
            m_levelUpAnimation.OnAnimatorSchedulerEndedOneShotEvent += OnLevelupAnimationEnd;
            m_levelUpAnimation.StartAnimations();

            uiManager.ShowToastMessage(null, LocalizationKeys.Profile.GetLevelupToastMessageString(appContext.serverPlayFab.playerData.level));
        }
        #endregion
    }

    void OnLevelupAnimationStep(UIMonoAnimatorScheduler.UIMonoAnimatorGroup currGroup, int animIdx)
    {
        // animIdx is the index of the group now starting. With 3 groups, index 2 is the last one
        // and switches the label to the player's current level.
        if (animIdx == m_levelUpAnimation.GetAnimatorGroupsCount()-1)
        {
            SetLevel(appContext.serverPlayFab.playerData.level);
        }
    }

    void OnLevelupAnimationEnd()
    {
        m_levelUpAnimation.gameObject.SetActive(false);
        CheckAllAnimationsCompleted();
    }

    void OnRankUpdate(int prevRank, int newRank)
    {
        #region UX this should not be triggered at start, animate from prevLevel to newLevel
        // Same scheme as the level update: prevRank is shown first, and the current rank replaces
        // it when the last animator group starts.
        SetRank(prevRank);

        if (newRank > 1 && newRank > prevRank)
        {
            isAnimationInProgress = true;

            appContext.audioManager.PlayFXOneShot(appContext.audioManager.audioReferences.levelup);

            m_rankUpAnimation.gameObject.SetActive(true);
            m_rankUpAnimation.GetComponent<RankView>().Init(atlas, newRank);
            m_rankUpAnimation.SetOnAnimatorsGroupStartCallback(OnRankupAnimationStep);
            m_rankUpAnimation.OnAnimatorSchedulerEndedOneShotEvent -= OnRankUpAnimationEnd;
            m_rankUpAnimation.OnAnimatorSchedulerEndedOneShotEvent += OnRankUpAnimationEnd;
            m_rankUpAnimation.StartAnimations();

            uiManager.ShowToastMessage(null, LocalizationKeys.Profile.GetRankupToastMessageString(appContext.serverPlayFab.playerData.rank));
        }
        #endregion
    }

    void OnRankupAnimationStep(UIMonoAnimatorScheduler.UIMonoAnimatorGroup currGroup, int animIdx)
    {
        if (animIdx == m_rankUpAnimation.GetAnimatorGroupsCount()-1)
        {
            SetRank(appContext.serverPlayFab.playerData.rank);
        }
    }

    void OnRankUpAnimationEnd()
    {
        m_rankUpAnimation.gameObject.SetActive(false);
        CheckAllAnimationsCompleted();
    }

    /// <summary>
    /// Runs at the end of each animation. Only when none of the three schedulers is running does it
    /// clear the flag and fire the one-shot completion event.
    /// </summary>
    private void CheckAllAnimationsCompleted()
    {
        if (!m_levelUpAnimation.isRunning && !m_rankUpAnimation.isRunning && !m_achievementUnlockAnimation.isRunning) {
            isAnimationInProgress = false;
            AllAnimationsCompleted.InvokeSafe();
            AllAnimationsCompleted = null;
        }
    }

    void SkipAnimations()
    {
        // Only schedulers that are currently running are skipped.
        if (m_levelUpAnimation.isRunning)
        {
            m_levelUpAnimation.SkipAllAnimations();
        }
        if (m_achievementUnlockAnimation.isRunning)
        {
            m_achievementUnlockAnimation.SkipAllAnimations();
        }
        if (m_rankUpAnimation.isRunning)
        {
            m_rankUpAnimation.SkipAllAnimations();
        }
    }

    #endregion private methods
}
