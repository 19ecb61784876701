/*
 * Drives the world map screen, which shows a route progress bar, a daily route reward, an aircraft
 * picker, a grind-mode toggle, a challenge button and an optional additively loaded "airport" 3D
 * scene. ContentDidLoad finds the "Map" root object, links its RW_FlightManager and the
 * FlightsContent to each other, restores the camera state saved in static fields, and subscribes
 * refreshes to static player-data and license events. Init(Timer) must run after ContentDidLoad,
 * because it uses the selection button created there, and before ContentWillUnload, which uses the
 * selection content it loads. ContentWillAppear and ContentWillDisappear subscribe and unsubscribe
 * the license, rank and challenge handlers as a pair. Mode and selection live in RW_Main static
 * fields (FlightlistOnlyShowGrinds, FlightlistAirplane, Airport, Flight); toggle and selection
 * handlers write them, and the Refresh* methods read them.
 */
using CJM;
using static CJM.CommonJobs;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// The four lifecycle overrides bracket the event subscriptions: load and unload pair the
/// data-update handlers, and appear and disappear pair the license, rank and challenge handlers.
/// </summary>
public class WorldMapContent : UIContent {
  [SerializeField]
  private GameObject m_aircraftSelectionButtonPrefab;

  [SerializeField]
  private Transform m_selectionButtonContainer;

  [SerializeField]
  private UIBaseButton m_hangarButton;

  [SerializeField]
  private UIBaseButton m_arrowContentButton;

  /// <summary>
  /// Viewport-space area (x 0 to 1, y 0.15 to 0.9) that counts as on screen in
  /// OnAircraftSelectionChange; a pin at viewport y 0.1 falls outside it, so the map zooms to
  /// another airport.
  /// </summary>
  [SerializeField]
  private Rect m_visibilityRect = new Rect(0, 0.15f, 1, 0.75f);

  [SerializeField]
  private AirRouteProgressBar m_routeProgress;

  [SerializeField]
  private UIBaseButton m_collectDailyRewardButton;

  [SerializeField]
  private UIParticleSystem m_routesRewardChargingParticlesAnimation;

  [SerializeField]
  private UIMonoAnimatorScheduler m_routesRewardChargingAnimation;

  [SerializeField]
  private UIMonoAnimatorScheduler m_routesRewardCollectAnimation;

  [SerializeField]
  private TextLocalized m_collectedRewardText;

  [SerializeField]
  private UIMonoAnimator m_dailyRewardFullAnimator;

  [SerializeField]
  private RankUpAnimationContent m_rankUpAnimation;

  [SerializeField]
  private AirlineToggleView m_airlineToggleView;

  [SerializeField]
  private ChallengeButtonView m_challengeButtonView;

  /// <summary>
  /// Value of Time.realtimeSinceStartup at the last challenge refresh started by
  /// CheckChallengeState; it starts at 0, so the first check measures from application start.
  /// </summary>
  private float m_lastChallengeFetchTs;

  [SerializeField]
  private UIBaseButton m_cheatAddRoute;

  private AirplaneLicensesItemView m_aircraftSelectionButton;

  /// <summary>
  /// Passed as the first argument to every m_aircraftSelectionButton.Init call.
  /// </summary>
  private const string NAME_PREFIX = "WorldMap";
  private TopMenuContent m_topMenuContent;
  private FlightsContent m_flightContent;
  private RW_FlightManager m_flightManager;
  private AircraftSelectionContent m_aircraftSelectionContent;
  private Timer m_licenseTimer;
  private CoroutineJob m_dailyRewardJob;
  /// <summary>
  /// The -1 sentinels mark "no saved camera state"; ContentDidLoad restores position and zoom only
  /// when they differ from these values.
  /// </summary>
  private static readonly Vector3 V3NOT_INITIALIZED = Vector3.one * -1;
  private const float FNOT_INITIALIZED = -1;
  /// <summary>
  /// Cast of -1 used as "no previous value", so the first RefreshSelectionButtonStatus records the
  /// grind type without animating it.
  /// </summary>
  private const HintsManager.GrindNeeded InvalidGrindNeeded = (HintsManager.GrindNeeded)(-1);
  private Action m_onAirportViewClosedCBK;
  /// <summary>
  /// Static so the camera position and zoom outlive this content: ContentWillUnload writes them and
  /// the next ContentDidLoad applies them.
  /// </summary>
  private static Vector3 MenuExitPosition = V3NOT_INITIALIZED;
  private static float MenuExitZoom = FNOT_INITIALIZED;
  private bool IsEndOfGameGrind { get { return appContext.serverPlayFab.playerData.IsEndOfGame; } }
  /// <summary>
  /// Makes ContentWillAppear hook RefreshProgressBar to the next canvas render only on the first
  /// appearance; RefreshProgressBar then removes itself.
  /// </summary>
  private bool IsFirstView = true;
  private HintsManager.GrindNeeded m_lastGrindNeeded = InvalidGrindNeeded;

  /// <summary>
  /// Cleared in ContentWillDisappear. While true, ContentWillAppear does not open the aircraft
  /// picker and shows the coming-from-activity hints instead.
  /// </summary>
  public bool comingFromActivity { get; set; }

  public override void ContentDidLoad() {
    // Global shader keyword, so it affects every shader compiled with the CYCLE_ON variant, not
    // just the map.
    if (QualityController.Instance.Quality.CurrentQualityLevel.UseDayCycleOnMapShader) {
      Shader.EnableKeyword("CYCLE_ON");
    } else {
      Shader.DisableKeyword("CYCLE_ON");
    }

    m_hangarButton.Init(OnHangarSmallButtonClicked);
    //Remove the previous flight pin
    RW_Main.Flight = null;

    m_topMenuContent = uiManager.GetContentByName("TopMenuContent") as TopMenuContent;
    // GameObject.Find only returns active objects, so an inactive Map is searched for by name
    // among the active scene's root objects. It must exist as one of the two, because the next
    // line dereferences it.
    GameObject mapGo = GameObject.Find("Map");
    if (mapGo == null) {
      // Map object may be inactive and not found prior to content load.
      List<GameObject> mapGoList = SceneManager.GetActiveScene().GetRootGameObjects().ToList();
      mapGo = mapGoList.Find(g => g.name == "Map");
    }
    // The map stays inactive and hidden here; ContentWillAppear shows the flight manager unless
    // the airport scene is loaded.
    mapGo.SetActive(false);
    m_flightManager = mapGo.GetComponent<RW_FlightManager>();

    m_flightManager.Hide();

    m_flightContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<FlightsContent>("FlightsContent", appContext);
    m_flightContent.transform.SetParent(transform, false);

    // The two objects receive references to each other, so both must exist before either Init
    // runs.
    m_flightManager.Init(m_flightContent);
    m_flightContent.Init(m_flightManager);

    if (MenuExitPosition != V3NOT_INITIALIZED) {
      m_flightManager.mapManager.mapMove.refCamera.transform.position = MenuExitPosition;
    }

    if (MenuExitZoom != FNOT_INITIALIZED) {
      m_flightManager.mapManager.mapMove.refCamera.orthographicSize = MenuExitZoom;
    }

    m_flightContent.ShowPreviousList();

    m_routeProgress.Init(appContext.serverPlayFab.datasets.levelData, appContext.serverPlayFab.datasets.hubData, appContext.serverPlayFab.datasets.licenseZeroData, appContext.serverPlayFab.datasets.rankData, atlas);
    m_routeProgress.SetDescriptionKeys("flightlist_route_available");
    // Removing before adding keeps exactly one subscription if the content is loaded more than
    // once; the same pattern is used for every event below.
    PlayerData.RouteUpdated -= RefreshProgressBarAnimated;
    PlayerData.RouteUpdated += RefreshProgressBarAnimated;

    PlayerData.MaxRouteUpdated -= RefreshProgressBar;
    PlayerData.MaxRouteUpdated += RefreshProgressBar;

    LicenseAPI.AircraftsUpdated -= RefreshAll;
    LicenseAPI.AircraftsUpdated += RefreshAll;

    PlayerData.AirportsUpdated -= RefreshAll;
    PlayerData.AirportsUpdated += RefreshAll;

    m_collectDailyRewardButton.Init(CollectDailyRewardButtonPressed);
    GameObject selectionButtonGo = Instantiate(m_aircraftSelectionButtonPrefab, m_selectionButtonContainer);
    selectionButtonGo.transform.localPosition = Vector3.zero;

    m_aircraftSelectionButton = selectionButtonGo.GetComponent<AirplaneLicensesItemView>();
    m_rankUpAnimation.gameObject.SetActive(false);

    // In tutorial or end-of-game state the progress bar is hidden until server initialization
    // succeeds; TutorialEndRefresh then unsubscribes itself.
    if (appContext.serverPlayFab.isTutorial || IsEndOfGameGrind) {
      ServerPlayFab.InitializationSuccess += TutorialEndRefresh;
      m_routeProgress.Hide();
    }

    m_airlineToggleView.Init(OnToggleOtherAirlines, false);
    RefreshToggleStatus();
    RefreshSelectionButtonStatus();

    RefreshMap();

    m_challengeButtonView.Init(OnChallengeViewClick);
  }

  private void HandleSubscriptionUpdate() {
    m_challengeButtonView.Refresh();
    CheckChallengeState();
  }

  /// <summary>
  /// STARTABLE shows a blocking spinner and activates the challenge on the server with the player's
  /// rank, opening the leaderboard in the callback. STARTED opens it directly, and any other state
  /// does nothing.
  /// </summary>
  private void OnChallengeViewClick() {
    UserTournamentSubscriptionData subscription = appContext.serverPlayFab.playerData.userTournamentSubscriptionData;

    if (subscription.state == UserTournamentSubscriptionData.State.STARTABLE) {
      uiManager.ShowFullScreenActivityIndicatorImmediately();
      appContext.serverPlayFab.flightActivityAPI.ActivateChallenge(appContext.serverPlayFab.playerData.rank, appContext.serverPlayFab.playerData.userTournamentSubscriptionData.ChallengeID, OpenChallengeLeaderboard);
    } else if (subscription.state == UserTournamentSubscriptionData.State.STARTED) {
      OpenChallengeLeaderboard();
    }
  }

  /// <summary>
  /// Hides the spinner even on the STARTED path, where none was shown.
  /// </summary>
  private void OpenChallengeLeaderboard() {
    uiManager.HideFullScreenActivityIndicator();
    ChallengeLeaderboardContent content = uiManager.GetOrLoadContentForCurrentPageFromPrefab<ChallengeLeaderboardContent>("ChallengeLeaderboardContent", appContext);
    content.Show();
  }

  /// <summary>
  /// Kills the pending daily-reward job and removes this instance from all static events so none of
  /// them fire into a destroyed content. It dereferences m_aircraftSelectionContent without a
  /// check, so Init must have run.
  /// </summary>
  protected override void ContentWillUnload() {
    if (m_dailyRewardJob != null) {
      m_dailyRewardJob.Kill();
      m_dailyRewardJob = null;
    }

    SceneManager.sceneLoaded -= OnAirportSceneLoaded;
    SceneManager.sceneUnloaded -= OnAirportSceneUnloaded;

    PlayerData.RouteUpdated -= RefreshProgressBarAnimated;
    PlayerData.MaxRouteUpdated -= RefreshProgressBar;
    LicenseAPI.AircraftsUpdated -= RefreshAll;
    PlayerData.AirportsUpdated -= RefreshAll;
    ServerPlayFab.InitializationSuccess -= TutorialEndRefresh;
    m_routeProgress.AnimationEnded -= CheckRouteUnlockedOverlays;

    m_aircraftSelectionContent.OnHideStarted -= OnAircraftSelectionContentHidden;
    if (m_flightManager != null) {
      // Camera state is read before Dispose so it can be saved for the next load.
      MenuExitPosition = m_flightManager.mapManager.mapMove.refCamera.transform.position;
      MenuExitZoom = m_flightManager.mapManager.mapMove.refCamera.orthographicSize;
      m_flightManager.Dispose();
    }
  }
  /// <summary>
  /// Runs on every appearance. It subscribes the per-visibility handlers, releases in-game
  /// resources, installs the back button, shows the map unless the airport scene is up, may open
  /// the aircraft picker, zooms to an airport and then refreshes hints and challenge state.
  /// </summary>
  protected override void ContentWillAppear() {
    LicenseAPI.LicenseCompleted -= OnLicenseCompleted;
    LicenseAPI.LicenseCompleted += OnLicenseCompleted;
    PlayerData.RankUp -= OnRankUp;
    PlayerData.RankUp += OnRankUp;

    Master.ReleaseInGameResources();
    Resources.UnloadUnusedAssets();

    m_topMenuContent.SetBackButton(OnBackButtonPressed);
    m_topMenuContent.Show();

    if (IsFirstView) {
      Canvas.willRenderCanvases -= RefreshProgressBar;
      Canvas.willRenderCanvases += RefreshProgressBar;
    }

    IsFirstView = false;

    // While the airport scene is loaded, the map stays hidden behind it.
    if (!IsAirportLoaded()) {
      m_flightManager.Show();
    }

    // The aircraft picker opens automatically only on a normal entry: not after an activity, not
    // in the tutorial and not in grind mode.
    if (!comingFromActivity && !appContext.serverPlayFab.isTutorial && !RW_Main.FlightlistOnlyShowGrinds) {
      SelectionButtonClicked();
    }

    m_aircraftSelectionButton.Init(NAME_PREFIX, atlas, SelectionButtonClickedGA, m_licenseTimer, RW_Main.FlightlistAirplane.AirplaneID);
    m_flightContent.gameObject.SetActive(true);
    RefreshHeader();

    // choose which airport to show when comming back to map.
    RW_Airport curr = RW_Main.Airport != null ? RW_Main.Airport : GetAirportForMapZoom(RW_Main.FlightlistAirplane.AirplaneID);
    m_flightContent.ZoomTo(curr);

    HintsManager.instance.CheckWorldmapRefreshHints();

    if (comingFromActivity) {
      HintsManager.instance.ShowComingFromActivityHints();
    }

    UserTournamentSubscriptionData.ChallengeStateUpdated -= HandleSubscriptionUpdate;
    UserTournamentSubscriptionData.ChallengeStateUpdated += HandleSubscriptionUpdate;

    CheckChallengeState();

    m_challengeButtonView.Refresh();
  }

  /// <summary>
  /// Throttled server refresh. WAITING_LEADERBOARD and STARTED refresh only when more than
  /// WMLeaderboardFetchSecsInterval seconds have passed; with an interval of 30, a last fetch at
  /// 100 s and a check at 120 s, nothing happens. WAITING_RESULTS is not throttled. COLLECTABLE and
  /// EXPIRED are checked separately afterwards, whatever the earlier branch did.
  /// </summary>
  private void CheckChallengeState() {
    UserTournamentSubscriptionData subscription = appContext.serverPlayFab.playerData.userTournamentSubscriptionData;
    if (subscription != null) {
      float deltaFromLastFetch = Time.realtimeSinceStartup - m_lastChallengeFetchTs;
      if (deltaFromLastFetch > appContext.serverPlayFab.datasets.configData.WMLeaderboardFetchSecsInterval && subscription.state == UserTournamentSubscriptionData.State.WAITING_LEADERBOARD) {
        m_lastChallengeFetchTs = Time.realtimeSinceStartup;
        RefreshCurrChallenge();
      } else if (deltaFromLastFetch > appContext.serverPlayFab.datasets.configData.WMLeaderboardFetchSecsInterval && subscription.state == UserTournamentSubscriptionData.State.STARTED) {
        // While the challenge timer still runs, a refresh is also hooked to its end; removing
        // before adding keeps a single hook across repeated checks.
        if (subscription.durationTimer.currentTiming > 0) {
          subscription.durationTimer.OnTimerEndOneShot -= RefreshCurrChallenge;
          subscription.durationTimer.OnTimerEndOneShot += RefreshCurrChallenge;
        }
        m_lastChallengeFetchTs = Time.realtimeSinceStartup;
        RefreshCurrChallenge();
      } else if (subscription.state == UserTournamentSubscriptionData.State.WAITING_RESULTS) {
        // Both branches hook the refresh to the end of the results timer. When the timer is
        // already at zero, it is restarted with 60 so the refresh still happens.
        if (subscription.waitResultsTimer.currentTiming > 0) {
          subscription.waitResultsTimer.OnTimerEndOneShot -= RefreshCurrChallenge;
          subscription.waitResultsTimer.OnTimerEndOneShot += RefreshCurrChallenge;
        } else {
          subscription.waitResultsTimer.OnTimerEndOneShot -= RefreshCurrChallenge;
          subscription.waitResultsTimer.OnTimerEndOneShot += RefreshCurrChallenge;
          subscription.waitResultsTimer.StartTimer(60);
        }
      }

      if (subscription.state == UserTournamentSubscriptionData.State.COLLECTABLE) {
        ChallengeResultsContent content = uiManager.GetOrLoadContentForCurrentPageFromPrefab<ChallengeResultsContent>("ChallengeResultsContent", appContext);
        content.ShowIfClassified();
      } else if (subscription.state == UserTournamentSubscriptionData.State.EXPIRED) {
        // Expired challenges are collected with zero values, the flag set to true and no callback.
        appContext.serverPlayFab.flightActivityAPI.CollectChallenge(0, 0, 0, true, null);
      }
    }
  }

  private void RefreshCurrChallenge() {
    appContext.serverPlayFab.RefreshCurrentChallenge(m_challengeButtonView.Refresh);
  }

  /// <summary>
  /// The rank values are ignored; any rank change just refetches the current challenge.
  /// </summary>
  private void OnRankUp(int prevRank, int currRank) {
    appContext.serverPlayFab.RefreshCurrentChallenge(m_challengeButtonView.Refresh);
  }

  public void ShowRankUpAnimation() {
    m_rankUpAnimation.gameObject.SetActive(true);
    m_rankUpAnimation.AnimateForRank(appContext.serverPlayFab.playerData.rank);
  }

  /// <summary>
  /// Once the rank-up animation is hidden, the challenge tutorial is shown the first time a valid
  /// subscription exists (the PlayerPrefs key reads -1 when unset). onCompletedCBK then runs when
  /// the tutorial finishes hiding; otherwise it runs at once.
  /// </summary>
  public void HideRankUpAnimation(Action onCompletedCBK) {
    m_rankUpAnimation.HideAnimated(() => {
      UserTournamentSubscriptionData subscriptionData = appContext.serverPlayFab.playerData.userTournamentSubscriptionData;
      bool shouldUnlockChallenge = subscriptionData.isValid && PlayerPrefs.GetInt("firsttime_challenge", -1) != 1;
      if (shouldUnlockChallenge) {
        PlayerPrefs.SetInt("firsttime_challenge", 1);
        TutorialContent content = ApplicationContext.current.ui.LoadContentExtraFromPrefab<TutorialContent>("TutorialContent", ApplicationContext.current);
        content.LoadSteps("ChallengeButtonTutorial");
        content.OnHideCompletedOneShot += onCompletedCBK;
        content.Show();
      } else {
        onCompletedCBK.InvokeSafe();
      }
    });
  }

  /// <summary>
  /// Mirrors ContentWillAppear's subscriptions and also removes the timer hooks added by
  /// CheckChallengeState, so no refresh fires while the map is not shown.
  /// </summary>
  protected override void ContentWillDisappear() {
    comingFromActivity = false;
    LicenseAPI.LicenseCompleted -= OnLicenseCompleted;
    PlayerData.RankUp -= OnRankUp;
    UserTournamentSubscriptionData.ChallengeStateUpdated -= HandleSubscriptionUpdate;

    UIContent filteringContent = uiManager.GetContentByName("FlightsActivityFilteringContent");
    if (filteringContent != null) {
      filteringContent.Hide();
    }

    if (m_flightManager != null && m_flightManager.gameObject != null) {
      m_flightManager.Hide();
    }

    m_routeProgress.Dispose();

    UserTournamentSubscriptionData subscription = appContext.serverPlayFab.playerData.userTournamentSubscriptionData;
    if (subscription != null) {
      subscription.durationTimer.OnTimerEndOneShot -= RefreshCurrChallenge;
      subscription.waitResultsTimer.OnTimerEndOneShot -= RefreshCurrChallenge;
    }
  }

  /// <summary>
  /// Stores the license timer used by later selection-button inits. Unlike the other Init calls,
  /// the button's Init here gets a trailing true. It also loads the aircraft picker and hooks its
  /// hide event and the progress-bar animation end.
  /// </summary>
  public void Init(Timer timer) {
    m_licenseTimer = timer;
    m_aircraftSelectionButton.Init(NAME_PREFIX, atlas, SelectionButtonClickedGA, m_licenseTimer, RW_Main.FlightlistAirplane.AirplaneID, true);
    m_aircraftSelectionContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<AircraftSelectionContent>("AircraftSelectionContent", appContext);
    m_aircraftSelectionContent.Init(m_licenseTimer, OnAircraftSelectionChangeGA, OnHangarLargeButtonClicked);
    m_arrowContentButton.Init(SelectionButtonClickedGA);
    m_aircraftSelectionContent.OnHideStarted -= OnAircraftSelectionContentHidden;
    m_aircraftSelectionContent.OnHideStarted += OnAircraftSelectionContentHidden;

    m_routeProgress.AnimationEnded -= CheckRouteUnlockedOverlays;
    m_routeProgress.AnimationEnded += CheckRouteUnlockedOverlays;
  }

  public void StartNoRoutesAvailableAnimation() {
    m_routeProgress.StartBlinkingRoutesAvailable(null);
  }

  public void StopNoRoutesAvailableAnimation() {
    m_routeProgress.StopBlinkingRoutesAnimation();
  }

  /// <summary>
  /// Shows the toggle tutorial and makes the grind toggle visible (unless end of game) and
  /// interactable. onListClosed is attached to TutorialEnd after Show.
  /// </summary>
  public void ActivateAndShowGrinds(Action onListClosed) {
    TutorialContent content = uiManager.LoadContentExtraFromPrefab<TutorialContent>("TutorialContent", appContext);
    content.LoadSteps("AirlineToggleTutorial");
    content.Show();
    content.TutorialEnd += onListClosed;
    m_airlineToggleView.gameObject.SetActive(!IsEndOfGameGrind);
    m_airlineToggleView.SetInteractable(true);
  }

  public void ShowAirportActivities(RW_Airport airport) {
    m_flightContent.ShowAirportActivities(airport);
  }

  /// <summary>
  /// Decides whether the back button unloads the airport scene and whether the map is shown on
  /// appearance.
  /// </summary>
  public bool IsAirportLoaded() {
    return SceneManager.GetSceneByName("airport").isLoaded;
  }

  /// <summary>
  /// One-shot handler: it removes itself first, then re-enables the back button once the tutorial
  /// has ended and rebuilds contracts, activities and all views.
  /// </summary>
  private void TutorialEndRefresh() {
    ServerPlayFab.InitializationSuccess -= TutorialEndRefresh;
    uiManager.BackButtonEnabled = !appContext.serverPlayFab.isTutorial;
    ContractsGenerator.Instance.InitContracts();
    // somehow it's slow mucho and not ready during TutorialEndRefresh. It must be fired in initialization event to work.
    GrindActivitiesManager.Instance.RefreshActivities();
    RefreshAll();
    RefreshProgressBar();
  }

  /// <summary>
  /// Keeps grind mode consistent with the player's state. OnToggleOtherAirlines flips the mode
  /// whatever its argument, so it is called only to leave grind mode when no grind is needed, or to
  /// enter it at end of game. Otherwise the current mode is simply applied to the map.
  /// </summary>
  private void RefreshToggleStatus() {
    bool needMoreQualifications = HintsManager.instance.NeedToGrind();

    m_airlineToggleView.SetInteractable(needMoreQualifications);
    m_airlineToggleView.gameObject.SetActive(!IsEndOfGameGrind);

    if (!needMoreQualifications && RW_Main.FlightlistOnlyShowGrinds) { // Control exit of the mode
      OnToggleOtherAirlines(false);
    } else if (IsEndOfGameGrind && !RW_Main.FlightlistOnlyShowGrinds) {
      OnToggleOtherAirlines(false);
    } else { // Apply mode to the map
      m_flightManager.mapManager.SetMyRoutesVisible(!RW_Main.FlightlistOnlyShowGrinds);
      m_flightManager.mapManager.SetMapMaterial(!RW_Main.FlightlistOnlyShowGrinds);
    }
  }

  /// <summary>
  /// In grind mode the picker button is hidden. Otherwise it is shown (except at end of game), and
  /// the grind type animates only when it differs from a previously recorded valid value: going
  /// from A to B animates, while the first call only records B.
  /// </summary>
  private void RefreshSelectionButtonStatus() {
    if (RW_Main.FlightlistOnlyShowGrinds) {
      m_selectionButtonContainer.gameObject.SetActive(false);
      m_airlineToggleView.ShowMyAirlineInfo();
    }
    else {
      m_selectionButtonContainer.gameObject.SetActive(!IsEndOfGameGrind);
      HintsManager.GrindNeeded grindNeeded = HintsManager.instance.GetGrindNeeded();
      m_airlineToggleView.ShowOtherAirlinesInfo(grindNeeded);
      if (m_lastGrindNeeded != InvalidGrindNeeded && m_lastGrindNeeded != grindNeeded) {
        m_airlineToggleView.StartGrindTypeAnimation(grindNeeded);
      }
      m_lastGrindNeeded = grindNeeded;
      m_aircraftSelectionButton.Init(NAME_PREFIX, atlas, SelectionButtonClickedGA, m_licenseTimer, RW_Main.FlightlistAirplane.AirplaneID);
    }
  }

  /// <summary>
  /// Overload matching the airport-update event signature; the airport argument is not used.
  /// </summary>
  private void RefreshAll(RW_Airport a) {
    RefreshAll();
  }

  /// <summary>
  /// Order matters: RefreshToggleStatus may flip grind mode, so the selection button, map pins and
  /// list are refreshed after it. Hints and achievements are checked only while the content is
  /// fully visible.
  /// </summary>
  public void RefreshAll() {
    RefreshHeader();
    m_aircraftSelectionButton.Refresh();
    m_aircraftSelectionContent.Refresh();
    RefreshToggleStatus();
    RefreshSelectionButtonStatus();
    RefreshMap();
    m_flightContent.RefreshView();
    if (transitionState == TransitionState.VISIBLE) {
      HintsManager.instance.CheckWorldmapRefreshHints();
      AchievementsFunctions.CheckAchievements();
    }
    m_challengeButtonView.Refresh();
  }

  public void RefreshMap() {
    m_flightManager.LoadDefaultMapPins();
  }

  /// <summary>
  /// Grind mode shows the localized grind title in upper case in white; otherwise the airplane name
  /// uses the default color. The bar's visibility is left alone during the tutorial because
  /// ContentDidLoad hid it.
  /// </summary>
  private void RefreshHeader() {
    string title = RW_Main.FlightlistAirplane.AirplaneName;
    Color textColor = StaticConf.ConstColor.DefaultTextColor;
    if (RW_Main.FlightlistOnlyShowGrinds) {
      title = Localization.Get("flightlist_grind_title").ToUpper();
      textColor = Color.white;
    }

    m_topMenuContent.SetPageInfoText(title, textColor, !RW_Main.FlightlistOnlyShowGrinds);

    if (!appContext.serverPlayFab.isTutorial) {
      m_routeProgress.SetBarVisibility(!RW_Main.FlightlistOnlyShowGrinds);
    }
  }

  /// <summary>
  /// Removes itself from willRenderCanvases so the first-view hook runs only once. It passes the
  /// route count as value, HourReward as max and userMaxAirRouteNumber as bonus, then updates the
  /// reward button.
  /// </summary>
  private void RefreshProgressBar() {
    Canvas.willRenderCanvases -= RefreshProgressBar;
    int value = appContext.serverPlayFab.playerData.userAirRoutes.Count;
    int bonus = appContext.serverPlayFab.playerData.userMaxAirRouteNumber;
    int max = appContext.serverPlayFab.playerData.HourReward;
    m_routeProgress.SetProgressBar(value, max, bonus);
    UpdateDailyRewardCollectVisibility();
  }

  /// <summary>
  /// Same inputs as RefreshProgressBar, but animated, and it does not update the daily reward
  /// button.
  /// </summary>
  private void RefreshProgressBarAnimated() {
    Canvas.willRenderCanvases -= RefreshProgressBar;
    int value = appContext.serverPlayFab.playerData.userAirRoutes.Count;
    int bonus = appContext.serverPlayFab.playerData.userMaxAirRouteNumber;
    int max = appContext.serverPlayFab.playerData.HourReward;
    m_routeProgress.SetProgressBarAnimated(value, max, bonus);
  }

  /// <summary>
  /// With no daily reward, every reward visual is turned off. Otherwise the full or charging
  /// visuals play, and a local notification is scheduled for the time until the reward is full.
  /// Not-yet-collectable rewards schedule a deferred re-run of this method; collectable ones show
  /// the button.
  /// </summary>
  private void UpdateDailyRewardCollectVisibility() {
    if (appContext.serverPlayFab.playerData.genericStatistic.RewardDaily <= 0) {
      // Cashout not available
      m_routesRewardChargingParticlesAnimation.Stop();
      m_routesRewardChargingAnimation.StopAllAnimations(true);
      m_routesRewardChargingAnimation.gameObject.SetActive(false);
      m_collectDailyRewardButton.gameObject.SetActive(false);
      m_dailyRewardFullAnimator.StopAnimation(true);
    } else {
      bool isCollectable = appContext.serverPlayFab.playerData.IsDailyRewardCollectable();
      bool isDailyRewardFull = appContext.serverPlayFab.playerData.IsDailyRewardFull();
      if (isDailyRewardFull) {
        m_routesRewardChargingParticlesAnimation.Stop();
        m_dailyRewardFullAnimator.StartAnimation();
      } else {
        m_dailyRewardFullAnimator.StopAnimation(true);
        m_routesRewardChargingParticlesAnimation.Play();
        appContext.notificationsManager.ScheduleLocalNotification(appContext.serverPlayFab.playerData.GetDailyRewardTimeToFullSecs(), Localization.Get("push_dailyrewardfull_title"), Localization.Get("push_dailyrewardfull_message"), 987);
      }

      if (!isCollectable) { // Daily reward available. Start timer for showing when ready to collect
        m_collectDailyRewardButton.gameObject.SetActive(false);
        // Seconds until collectable: for a last collect at 1000, PeriodRewardMin 10 and server
        // time 1300, that is 1000 + 600 - 1300 = 300, so the method runs again after 300 s.
        int dailyRemainingTime = appContext.serverPlayFab.playerData.LastDailyCollect +
            (appContext.serverPlayFab.datasets.configData.PeriodRewardMin * 60) -
            appContext.serverPlayFab.ServerTimeStamp;
        // Kills any earlier job so only one deferred re-run is pending.
        if (m_dailyRewardJob != null) {
          m_dailyRewardJob.Kill();
        }
        m_dailyRewardJob = DeferredExecutionJob.Start((float)dailyRemainingTime, UpdateDailyRewardCollectVisibility);
        m_routesRewardChargingAnimation.gameObject.SetActive(true);
        m_routesRewardChargingAnimation.StartAnimations();
        m_collectDailyRewardButton.gameObject.SetActive(false);
      } else { // Daily reward is ready to collect
        m_routesRewardChargingAnimation.StopAllAnimations(true);
        m_routesRewardChargingAnimation.gameObject.SetActive(false);
        m_collectDailyRewardButton.gameObject.SetActive(true);
      }
    }
  }

  /// <summary>
  /// These overloads adapt callers with different delegate signatures to one path: log analytics,
  /// then open the aircraft picker.
  /// </summary>
  private void SelectionButtonClickedGA(SelectableItemView view) {
    SelectionButtonClickedGA();
  }

  private void SelectionButtonClickedGA(string airplaneID) {
    SelectionButtonClickedGA();
  }

  private void SelectionButtonClickedGA() {
    RAnalytics.DesignEvents("MAP", "OpenPlaneMenu", GAEvents.PlayerLevel);
    SelectionButtonClicked();
  }

  /// <summary>
  /// The progress bar is disposed before the picker is shown immediately.
  /// </summary>
  public void SelectionButtonClicked() {
    m_routeProgress.Dispose();
    m_aircraftSelectionContent.ShowImmediately();
  }

  private void OnAircraftSelectionChangeGA() {
    RAnalytics.DesignEvents("MAP", "PlaneChoose", RW_Main.FlightlistAirplane.AirplaneID, GAEvents.PlayerLevel);
    OnAircraftSelectionChange();
  }

  /// <summary>
  /// Called after the airplane or mode changes; it clears the selected flight. An airplane with a
  /// contract in progress focuses that contract's hub and its activities. Otherwise the map is
  /// re-zoomed only if the airplane has contracts but no matching airport pin is inside
  /// m_visibilityRect, and the list is hidden.
  /// </summary>
  private void OnAircraftSelectionChange() {
    RW_Main.Flight = null;
    RefreshHeader();

    UserContractData ctrDataInProgress = RW_Main.FlightlistAirplane.GetContractInProgress();
    if (ctrDataInProgress != null) { // Show the current activity in progress
      RW_Airport airportHub = RW_Main.GetAirport(ctrDataInProgress.AirportHubID);
      RW_Main.Airport = airportHub;
      m_flightContent.ShowAirportActivities(airportHub);
      m_flightManager.mapManager.ZoomDx(airportHub);  
    } else { // Show nearest airport and show list of nearby activities
      int contractsAvailable = appContext.serverPlayFab.playerData.GetAirplaneContractAvailableCount(RW_Main.FlightlistAirplane.AirplaneID);
      if (contractsAvailable > 0) {
        List<RW_Airport> playableAirports = appContext.serverPlayFab.playerData.userAirportsPlayable;
        bool visible = false;
        // Stops at the first playable airport that has a contract for this airplane and whose pin
        // is on screen.
        for (int i = 0; i < playableAirports.Count && !visible; i++) {
          RW_Airport airport = playableAirports[i];
          RW_Contract candidate = RW_Main.Contracts.Find(c => c.AirportHubID == airport.Ident && c.AirplaneID == RW_Main.FlightlistAirplane.AirplaneID);
          if (candidate != null) {
            // Every pin in mgAirports is cast to MapAirportPin, so the list must hold only that
            // type; pins without a game object are skipped.
            MapPin pin = m_flightManager.mapManager.mgAirports.Find(p => ((MapAirportPin)p).airportForAircraftData.airport.Ident == airport.Ident && p.PinGameObject != null);
            if (pin != null) {
              // Viewport coordinates run from 0 to 1 and Rect.Contains uses only x and y. A pin at
              // (0.5, 0.1) is outside the 0.15 lower edge.
              Vector3 pinViewportPos = m_flightManager.mapManager.refCamera.WorldToViewportPoint(pin.PinGameObject.transform.position);
              visible = m_visibilityRect.Contains(pinViewportPos);
            }
          }
        }

        if (!visible) {
          RW_Airport closest = GetAirportForMapZoom(RW_Main.FlightlistAirplane.AirplaneID);
          m_flightManager.mapManager.ZoomDx(closest);
        }
      }

      m_flightContent.Hide();
    }

    RefreshMap();

    HintsManager.instance.CheckContracsAvailable(RW_Main.FlightlistAirplane.AirplaneID);
  }

  private void OnAircraftSelectionContentHidden(UIContent content) {
    RefreshSelectionButtonStatus();
  }

  /// <summary>
  /// The argument is ignored; each call flips grind mode and mirrors it into
  /// FlightlistAllAirplanes. It clears the airport so the next zoom is recomputed, and logs
  /// analytics and first-time hints only on entering grind mode.
  /// </summary>
  private void OnToggleOtherAirlines(bool activated) {
    RW_Main.Airport = null;
    RW_Main.FlightlistOnlyShowGrinds = !RW_Main.FlightlistOnlyShowGrinds;
    RW_Main.FlightlistAllAirplanes = RW_Main.FlightlistOnlyShowGrinds;
    if(RW_Main.FlightlistOnlyShowGrinds) {
      RAnalytics.DesignEvents("MAP", "OtherFlightsChoose", GAEvents.PlayerLevel);
      HintsManager.instance.CheckFirstTimeInGrind();
    }

    m_flightManager.mapManager.SetMyRoutesVisible(!RW_Main.FlightlistOnlyShowGrinds);
    m_flightManager.mapManager.SetMapMaterial(!RW_Main.FlightlistOnlyShowGrinds);

    // Reuses the selection-change path to update the title, zoom and list for the new mode.
    OnAircraftSelectionChange(); // This call refresh main title
    RefreshSelectionButtonStatus();
  }

  private void OnHangarLargeButtonClicked() {
    RAnalytics.DesignEvents("MAP", "Hangar", "Large", GAEvents.PlayerLevel);
    GoToHangar();
  }

  private void OnHangarSmallButtonClicked() {
    RAnalytics.DesignEvents("MAP", "Hangar", "Small", GAEvents.PlayerLevel);
    GoToHangar();
  }

  public void OnContractGotToHangar() {
    RAnalytics.DesignEvents("MAP", "Hangar", "Contract_Locked", GAEvents.PlayerLevel);
    GoToHangar();
  }

  /// <summary>
  /// Hides the map and opens the hangar with this content as its previous page, centered on the
  /// current rank.
  /// </summary>
  private void GoToHangar() {
    Hide();

    AirplanesContent airplanesContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<AirplanesContent>("AirplanesContent");
    airplanesContent.SetPreviousPage(this);
    airplanesContent.CenterOnCurrentRank();
    airplanesContent.ShowImmediately();
  }

  /// <summary>
  /// One-shot handler after the airport scene unloads. It restores the list and this content, frees
  /// resources, then invokes and clears the callback stored by LoadUnlockedAirport so it runs at
  /// most once.
  /// </summary>
  private void OnAirportSceneUnloaded(Scene scene) {
    m_flightContent.Show();
    Show();

    Master.ReleaseInGameResources();
    Resources.UnloadUnusedAssets();

    SceneManager.sceneUnloaded -= OnAirportSceneUnloaded;

    m_onAirportViewClosedCBK.InvokeSafe();
    m_onAirportViewClosedCBK = null;
  }

  /// <summary>
  /// Requires a selected airport; without one it only logs an error with context.
  /// </summary>
  public void Handle3DClick() {
    if (RW_Main.Airport != null) {
      RAnalytics.DesignEvents("MAP", "Hub3DView", RW_Main.Airport.Ident, GAEvents.PlayerLevel);
      LoadAirport();
    } else {
      Debug.LogErrorFormat("Clicked on 3D View button while a null airport is selected. Infos: comingFromActivity={0}, playedGameType={1}", comingFromActivity, SessionMenuValue.LastPlayedGameType);
    }
  }

  /// <summary>
  /// One-shot handler: it hides the spinner and this content. The canvas alpha is also set to 0,
  /// for the reason in the comment below.
  /// </summary>
  private void OnAirportSceneLoaded(Scene scene, LoadSceneMode mode) {
    uiManager.HideFullScreenActivityIndicator();
    // Can't remove hatch from current scene with multiple simultaneous scenes
    // Only way, hide the whole canvas
    canvasGroup.alpha = 0;
    Hide();

    SceneManager.sceneLoaded -= OnAirportSceneLoaded;
  }

  /// <summary>
  /// With the airport scene loaded, back only unloads it; otherwise it logs the exit context, hides
  /// the map and shows the home content if present. The aircraft picker is hidden in both cases.
  /// </summary>
  private void OnBackButtonPressed() {
    if (IsAirportLoaded()) {
      UnloadAirport();
    } else {
      string context = RW_Main.FlightlistOnlyShowGrinds ? "OtherFlights" : "Plane";
      RAnalytics.DesignEvents("MAP", "Exit", context, GAEvents.PlayerLevel);
      Hide();
      HomeContent content = uiManager.GetContentByName("HomeContent") as HomeContent;
      if (content != null) {
        content.ShowImmediately();
      }
    }

    if (m_aircraftSelectionContent != null) {
      m_aircraftSelectionContent.Hide();
    }
  }

  /// <summary>
  /// The reward accrues evenly over a day from the part of RewardDaily above the airplane cost,
  /// capped at PeriodRewardMax minutes' worth (86400 s and 1440 min per day). Example: RewardDaily
  /// 10000 and cost 1360 give 8640; after 3600 s the reward is 360; with PeriodRewardMax 60 the cap
  /// is 360, so 360 is paid.
  /// </summary>
  private void CollectDailyRewardButtonPressed() {
    int airplaneCost = appContext.serverPlayFab.playerData.GetAirplaneCost();
    int secondsFromLastCollect = appContext.serverPlayFab.ServerTimeStamp - appContext.serverPlayFab.playerData.LastDailyCollect;
    int missingReward = Mathf.Max(0, appContext.serverPlayFab.playerData.genericStatistic.RewardDaily - airplaneCost);
    int reward = Mathf.CeilToInt((missingReward / 86400f) * secondsFromLastCollect);
    int maxHourlyRewardPossible = Mathf.CeilToInt((missingReward / 1440f) * appContext.serverPlayFab.datasets.configData.PeriodRewardMax);

    reward = Mathf.Min(reward, maxHourlyRewardPossible);
    m_collectedRewardText.text = "+{0} $".Format(AppUtils.FormatPrettyCurrencies(reward));

    m_routesRewardCollectAnimation.StartAnimations();

    // The collect time is updated before the visibility refresh, so the button hides and the
    // charging countdown restarts from now.
    appContext.serverPlayFab.playerData.UpdateLastDailyCollect(appContext.serverPlayFab.ServerTimeStamp);
    UpdateDailyRewardCollectVisibility();

    if (reward > 0) {
      appContext.serverPlayFab.flightActivityAPI.CollectDailyReward(reward, null);
    }

    // With a missing reward of 0, both values are 0 and the ratio is NaN, which is passed to the
    // event lookup unchanged.
    float collectability = (float)reward / (float)maxHourlyRewardPossible;
    string EvenId = GAEvents.Map.GetEventFromCollectable(collectability);
    RAnalytics.DesignEvents("MAP", "RouteCollect", EvenId, GAEvents.PlayerLevel);
  }

  private void OnLicenseCompleted() {
    m_aircraftSelectionButton.Refresh();
    RefreshToggleStatus();
  }

  /// <summary>
  /// Picks the hub where the airplane appears most often: contract hubs in normal mode, slot
  /// airports in grind mode. For ids [A, B, A], A is chosen with 2. Because the comparison is
  /// strict, a tie keeps the id enumerated first. Fallbacks are the airplane's first listed
  /// airport, then the player's first airport, so userAirports must not be empty.
  /// </summary>
  private RW_Airport GetAirportForMapZoom(string airplaneID) {
    List<string> ids = new List<string>();
    if (!RW_Main.FlightlistOnlyShowGrinds) {
      List<RW_Contract> contracts = RW_Main.Contracts.FindAll(delegate (RW_Contract c) {
        return c.AirplaneID == airplaneID;
      });
      for (int i = 0; i < contracts.Count; i++) {
        ids.Add(contracts[i].AirportHubID);
      }
    } else {
      List<UserSlotData> slots = appContext.serverPlayFab.playerData.userSlots.FindAll(delegate (UserSlotData s) {
        return s.AirplaneID == airplaneID;
      });
      for (int i = 0; i < slots.Count; i++) {
        ids.Add(slots[i].AirportID);
      }
    }

    // <aiport_ID,Appearences>
    string hubIdAppearsMostOften = string.Empty;
    if (ids.Count > 0) {
      Dictionary<string, int> maxAparitions = new Dictionary<string, int>();
      for (int i = 0; i < ids.Count; i++) {
        string id = ids[i];
        if (maxAparitions.ContainsKey(id)) {
          maxAparitions[id]++;
        } else {
          maxAparitions.Add(id, 1);
        }
      }

      int maxLicensesForId = 0;
      foreach (KeyValuePair<string, int> keyValue in maxAparitions) {
        if (keyValue.Value > maxLicensesForId) {
          maxLicensesForId = keyValue.Value;
          hubIdAppearsMostOften = keyValue.Key;
        }
      }
    }

    if (string.IsNullOrEmpty(hubIdAppearsMostOften)) {
      AirplaneData airplaneData = appContext.serverPlayFab.datasets.GetAirplane(airplaneID);
      if (airplaneData != null && airplaneData.AirportIds != null && airplaneData.AirportIds.Count > 0) {
        hubIdAppearsMostOften = airplaneData.AirportIds.First();
      }
    }

    RW_Airport closest = appContext.serverPlayFab.playerData.userAirports.First();
    if (!string.IsNullOrEmpty(hubIdAppearsMostOften)) {
      closest = RW_Main.GetAirport(hubIdAppearsMostOften);
    }

    return closest;
  }

  /// <summary>
  /// Runs when the progress-bar animation ends, but only while visible; in grind mode it passes no
  /// airplane id.
  /// </summary>
  private void CheckRouteUnlockedOverlays() {
    if (transitionState == TransitionState.VISIBLE) {
      HintsManager.instance.CheckWorldmapContractsStateChangedHints(comingFromActivity, RW_Main.FlightlistOnlyShowGrinds ? null : RW_Main.FlightlistAirplane.AirplaneID);
    }
  }

  /// <summary>
  /// Starts the async unload and arms the one-shot handler that restores the map.
  /// </summary>
  private void UnloadAirport() {
    SceneManager.UnloadSceneAsync("airport");

    SceneManager.sceneUnloaded -= OnAirportSceneUnloaded;
    SceneManager.sceneUnloaded += OnAirportSceneUnloaded;
  }

  /// <summary>
  /// Stores a callback that OnAirportSceneUnloaded runs once the player leaves the 3D view.
  /// </summary>
  public void LoadUnlockedAirport(RW_Airport airport, Action onAirportViewClosed) {
    RW_Main.Airport = airport;
    m_onAirportViewClosedCBK = onAirportViewClosed;
    LoadAirport();
  }

  /// <summary>
  /// The airport scene loads additively, so the map scene stays loaded underneath; the loaded
  /// handler hides the spinner and this content.
  /// </summary>
  private void LoadAirport() {
    m_flightContent.Hide();
    uiManager.ShowFullScreenActivityIndicatorImmediately();

    SceneManager.LoadSceneAsync("airport", LoadSceneMode.Additive);

    SceneManager.sceneLoaded -= OnAirportSceneLoaded;
    SceneManager.sceneLoaded += OnAirportSceneLoaded;
  }
}
