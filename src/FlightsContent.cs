/*
 * Drives the world-map flight list: it fills an EnhancedScroller with one list where the first
 * rows are contracts and the remaining rows are flight activities, and it answers row taps by
 * expanding a detail cell, moving the map camera and drawing contract air routes. Two indices, the
 * current and the previously selected row, tell GetCellView and GetCellViewSize whether a row uses
 * a compact or a detail prefab and how tall it is. LoadSelectedAirportActivities fills m_contracts
 * and m_flightActivities from RW_Main and GrindActivitiesManager, and ReloadCellViews then
 * rebuilds the scroller while keeping its scroll offset. Slot expiry and refresh dates become
 * in-app timers that call UpdateActivities, which reassigns expired or refreshable activities and
 * schedules the timers again. Purchases, rewarded ads and contract actions reach the server API
 * behind a full-screen activity indicator, and most of them end in RefreshActivitiesData.
 */
using System.Collections.Generic;
using UnityEngine;
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.Events;

/// <summary>
/// Start makes this object the scroller's delegate, so EnhancedScroller calls GetNumberOfCells,
/// GetCellViewSize and GetCellView whenever ReloadData or a refresh runs.
/// </summary>
public class FlightsContent : UIContent, IEnhancedScrollerDelegate {
    /// <summary>
    /// Weather sprites go to the airport header in ContentDidLoad and to each activity detail cell.
    /// The other cell sprites come from the inherited atlas member used in the cell getters.
    /// </summary>
    [SerializeField]
    private SpriteAtlas m_weatherAtlas;

    [HeaderAttribute("Scroller fields")]
    [SerializeField]
    private EnhancedScroller m_scroller;
    /// <summary>
    /// Its Drag and EndDrag events call DragLimited, which clamps the content position.
    /// </summary>
    [SerializeField]
    private ScrollRectEvent m_scrollRectEvent;
    /// <summary>
    /// Each compact and detail prefab has two uses: it spawns cells, and it serves as a height
    /// template in GetCellViewSize and SelectCellView when a row has no active view.
    /// </summary>
    [SerializeField]
    private FlightActivityView m_flightViewPrefab;
    [SerializeField]
    private FlightActivityDetailView m_flightViewDetailPrefab;
    [SerializeField]
    private ContractView m_contractViewPrefab;
    [SerializeField]
    private ContractDetailView m_contractDetailPrefab;
    [SerializeField]
    private AirportHeaderView m_airportHeader;
    /// <summary>
    /// Height of the visible list window. SelectCellView uses it to decide whether a newly selected
    /// cell runs past the bottom edge, and HandleHeaderHeightChange moves it down below the header.
    /// </summary>
    [SerializeField]
    private RectTransform m_scrollerScreenBoundsRT;
    /// <summary>
    /// Its height is the divisor that turns a pixel offset into the normalized position passed to
    /// JumpToDataIndex.
    /// </summary>
    [SerializeField]
    private RectTransform m_scrollerBoundRT;
    /// <summary>
    /// Overlay image whose raycastTarget blocks touches on the list while cells animate; see
    /// listInputEnabled.
    /// </summary>
    [SerializeField]
    private Image m_inputColliderBlock;

    /// <summary>
    /// Both sibling contents are looked up by name in ContentDidLoad. The world map one must exist
    /// there, because the header setup reads its click handler.
    /// </summary>
    private TopMenuContent m_topMenuContent;
    private WorldMapContent m_worldMapContent;
    /// <summary>
    /// Airport whose contracts or activities are listed. When it is null and no single flight is
    /// shown, LoadSelectedAirportActivities leaves both lists empty.
    /// </summary>
    private RW_Airport m_selectedAirport;
    /// <summary>
    /// Set only by Init. ZoomTo, ZoomToHub and the route methods check it and its mapManager for
    /// null, so map work is skipped before Init.
    /// </summary>
    private RW_FlightManager m_flightManager;
    private VerticalLayoutGroup m_vLayout;
    /// <summary>
    /// Backing data for the rows. Contracts take data indices 0 to m_contracts.Count-1 and
    /// activities follow, so an activity row goes through FixOffsetDataIndex. Example: 2 contracts
    /// and 3 activities give 5 rows, and row 3 maps to m_flightActivities[1].
    /// </summary>
    private List<RW_FlightActivity> m_flightActivities = new List<RW_FlightActivity>();
    private List<RW_Contract> m_contracts = new List<RW_Contract>();
    /// <summary>
    /// Map distance, in the units GetDistanceFromDxCenter returns, at or below which ZoomTo leaves
    /// the camera where it is.
    /// </summary>
    private const float kDistanceCameraThreshold = 0.12f;
    /// <summary>
    /// Tween time in seconds for the scroll correction in SelectCellView.
    /// </summary>
    private const float kCorrectPositionAnimDuration = 0.5f;
    private const int NO_DATA_SELECTED = -1;
    /// <summary>
    /// Expanded row. GetCellView and GetCellViewSize give this row the detail prefab and its
    /// current height.
    /// </summary>
    private int m_selectedDataIndex = NO_DATA_SELECTED;
    /// <summary>
    /// Row that was expanded before the current one. It is still drawn as a detail cell while its
    /// collapse animation runs, then set back to NO_DATA_SELECTED.
    /// </summary>
    private int m_prevSelectedDataIndex = NO_DATA_SELECTED;
    /// <summary>
    /// Scroll offset that ReloadCellViews saves before ReloadData and restores right after.
    /// SelectCellView also reads it as the top of the visible window.
    /// </summary>
    private float m_lastScrollPosition;
    /// <summary>
    /// True while the list shows one flight picked on the map. Its detail cell then gets no
    /// collapse callback and is sized at its expanded height.
    /// </summary>
    private bool m_isSingleFlightSelected = false;
    /// <summary>
    /// List input is on when the blocker image is not a raycast target; setting it false makes the
    /// image swallow touches. ReloadCellViews turns input back on, and ReloadCellViewsSafe waits
    /// for that.
    /// </summary>
    private bool listInputEnabled
    {
        get
        { return !m_inputColliderBlock.raycastTarget; }
        set
        { m_inputColliderBlock.raycastTarget = !value;}
    }

    /// <summary>
    /// Raised at the end of ShowAirportActivities with the airport just shown.
    /// </summary>
    public static event Action<RW_Airport> AirportSelected;

    /// <summary>
    /// Timer scheduler created in ContentDidLoad. UpdateSlotsRefreshTime refills it with one entry
    /// per slot that is still running or recharging.
    /// </summary>
    private InAppNotificationsManager m_refreshNotifications;

    // Use this for initialization
    void Start () {
		// Removing each handler before adding it keeps a single subscription even if this code
		// runs more than once. The same pattern is used for every event subscription below.
		m_scroller.Delegate = this;
        m_scrollRectEvent.Drag -= this.DragLimited;
        m_scrollRectEvent.Drag += this.DragLimited;
        m_scrollRectEvent.EndDrag -= this.DragLimited;
        m_scrollRectEvent.EndDrag += this.DragLimited;
    }

    /// <summary>
    /// Runs once the content is loaded. It looks up sibling contents, wires the header callbacks,
    /// subscribes to slot changes and schedules the first refresh timers.
    /// </summary>
    public override void ContentDidLoad() {
        m_topMenuContent = uiManager.GetContentByName("TopMenuContent") as TopMenuContent;
        m_worldMapContent = uiManager.GetContentByName("WorldMapContent") as WorldMapContent;

        // Header buttons call back into this class. The collect, ad-bonus collect, remove and
        // expiry handlers passed here drive the contract actions shown in the header.
        m_airportHeader.Init(
            m_weatherAtlas,
            m_worldMapContent.Handle3DClick,
            HandleNotAvailableAirport,
            HandleLicenseLockAirport,
            HandleLevelLockAirport,
            HandleAirportUnlock,
            HandleContractExpired,
            HandleCollectContract,
            HandleCollectContractADBonus,
            HandleRemoveContract
		);
        // Moves the scroller area each time the header resizes, so the list always starts below
        // it.
        m_airportHeader.OnHeaderHeightChanged -= HandleHeaderHeightChange;
        m_airportHeader.OnHeaderHeightChanged += HandleHeaderHeightChange;

        // Any change to the player's slots rebuilds the list through RefreshActivitiesData.
        PlayerData.SlotsUpdated -= RefreshActivitiesData;
        PlayerData.SlotsUpdated += RefreshActivitiesData;

        // Activities must be initialized before RW_Main.ActivitiesList is copied on the next line.
        GrindActivitiesManager.Instance.InitActivities();
        //Carga inicial
        RW_Main.SelectedActivitiesList = new List<RW_FlightActivity>(RW_Main.ActivitiesList);

        // Created before UpdateSlotsRefreshTime, which cancels and schedules timers on it.
        m_refreshNotifications = new InAppNotificationsManager(1f);
        UpdateSlotsRefreshTime();

        // Timers are rebuilt whenever the grind manager reports slot changes.
        GrindActivitiesManager.Instance.SlotsUpdated -= UpdateSlotsRefreshTime;
        GrindActivitiesManager.Instance.SlotsUpdated += UpdateSlotsRefreshTime;
    }

    /// <summary>
    /// Cancels every pending timer and then schedules one per slot, so repeated calls never stack
    /// duplicates. A slot whose ExpireDate is still ahead fires at expiry. Otherwise a slot still
    /// recharging fires when RefreshFinishDate passes, and a slot with both dates past gets no
    /// timer. Example: server time 1000, ExpireDate 900 and RefreshFinishDate 1060 give a delay of
    /// 60.
    /// </summary>
    private void UpdateSlotsRefreshTime(){
        m_refreshNotifications.CancelAllNotifications();
        int serverTimeStamp = RW_Main.TimeUtc.ToTimeStamp();
        List<UserSlotData> slots = appContext.serverPlayFab.playerData.userSlots;

        for (int i = 0; i < slots.Count; i++){
            UserSlotData slotData = slots[i];
            int time = slotData.ExpireDate - serverTimeStamp;

            if (time > 0){
                m_refreshNotifications.ScheduleNotification(time, time, UpdateActivities);
            }else{
                time = slotData.RefreshFinishDate - serverTimeStamp;
                if (time > 0){
                    m_refreshNotifications.ScheduleNotification(time, time, UpdateActivities);
                }
            }
        }
    }

    /// <summary>
    /// Handler for timers and for resuming the app; it does nothing until PlayFab is initialized.
    /// Each activity recomputes its state. Expired ones are reassigned with the flags (true, true)
    /// and refreshable ones with (true, false), in the same sendToPlayfab, changeAirport order the
    /// AssignNewActivity overload below uses.
    /// </summary>
    private void UpdateActivities(){
        if (ApplicationContext.current.isServerPlayfabInitialized){
            for (int i = 0; i < RW_Main.ActivitiesList.Count; ++i){
                RW_FlightActivity item = RW_Main.ActivitiesList[i];
                if (item != null){
                    item.RefreshState();
                    if (item.State == RW_FlightActivityState.EXPIRED){
                        GrindActivitiesManager.Instance.AssignNewActivity(item, true, true);
                    }
                    else if (item.isRefreshable){
                        GrindActivitiesManager.Instance.AssignNewActivity(item, true, false);
                    }
                }
            }
            // Timers are rebuilt from the slot data as it stands after the reassignments.
            UpdateSlotsRefreshTime();
            // The visible list and the map are redrawn only in grind-only mode.
            if (RW_Main.FlightlistOnlyShowGrinds){
                RefreshView();
                m_worldMapContent.RefreshMap();
            }
        }
    }

    /// <summary>
    /// Stops the timers and the header, then drops the two slot subscriptions made in
    /// ContentDidLoad, so neither handler runs on an unloaded content.
    /// </summary>
    protected override void ContentWillUnload() {
        Dispose();

        GrindActivitiesManager.Instance.SlotsUpdated -= UpdateSlotsRefreshTime;
        PlayerData.SlotsUpdated -= RefreshActivitiesData;
    }

    /// <summary>
    /// Public, so callers can stop the timers and the header without unloading. It needs
    /// ContentDidLoad to have created m_refreshNotifications first.
    /// </summary>
    public void Dispose()
    {
        m_refreshNotifications.CancelAllNotifications();

        m_airportHeader.Dispose();
    }

    /// <summary>
    /// The object is activated before the header refresh so the header views are live when they
    /// update.
    /// </summary>
    protected override void ContentWillAppear() {
        gameObject.SetActive(true);
        m_airportHeader.Refresh();
    }

    /// <summary>
    /// The vertical layout is found the first time the content appears. Turning off
    /// childForceExpandHeight lets each cell keep the height GetCellViewSize returns instead of
    /// being stretched.
    /// </summary>
    protected override void ContentDidAppear() {
        if( !m_scroller.enabled ) {
            m_scroller.enabled = true;
        }

        if (m_vLayout == null) {
            m_vLayout = m_scroller.transform.GetComponentInChildren<VerticalLayoutGroup>();
            m_vLayout.childForceExpandHeight = false;
        }
    }

    /// <summary>
    /// Clears any drawn contract route, so the map stops showing it once the list is gone.
    /// </summary>
    protected override void ContentDidDisappear() {
        base.ContentDidDisappear();

        HideContractAirRoute();

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Outside the tutorial, resuming with PlayFab ready restores the previous list and
    /// re-evaluates activities, which also schedules the timers again. Pausing cancels all timers
    /// and clears the scroller's active cells.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Application is paucused
        if (!pauseStatus &&
                              appContext.isServerPlayfabInitialized && !appContext.serverPlayFab.isTutorial){
            ShowPreviousList();
            UpdateActivities();
        }
        else if (pauseStatus && !appContext.serverPlayFab.isTutorial){
            m_refreshNotifications.CancelAllNotifications();
            //Stop scroll view
            m_scroller.ClearActive();
        }
    }

    /// <summary>
    /// Runs on every drag and drag end. It clamps the content's local y to the range from 0 to the
    /// content height minus 650. Example: with a content height of 2000, y stays between 0 and
    /// 1350.
    /// </summary>
    private void DragLimited() {
        if( m_scrollRectEvent.content.localPosition.y < 0 ) {
            // Cannot drag up
            m_scrollRectEvent.content.localPosition = new Vector2(m_scrollRectEvent.content.localPosition.x, 0);
        } else if( m_scrollRectEvent.content.localPosition.y > m_scrollRectEvent.content.rect.height - 650f ) {
            // Remove the offset so cannot drag down the last item
            m_scrollRectEvent.content.localPosition = new Vector2(m_scrollRectEvent.content.localPosition.x, m_scrollRectEvent.content.rect.height - 650f);
        }
    }

    /// <summary>
    /// Must be called before map zooming and route redraws can work; until then their null checks
    /// skip them.
    /// </summary>
    public void Init(RW_FlightManager _flightManager) {
        m_flightManager = _flightManager;
    }

    /// <summary>
    /// Restores the airport saved in SessionMenuValue, or else the hub of the airplane's contract
    /// in progress. With an airport, it becomes RW_Main.Airport and its list is rebuilt. Without
    /// one, only the states of the existing cells are refreshed.
    /// </summary>
    public void ShowPreviousList() {
        m_selectedAirport = SessionMenuValue.MenuExitAirportSelected;
        if (m_selectedAirport == null && RW_Main.FlightlistAirplane.GetContractInProgress() != null) {
            m_selectedAirport = RW_Main.FlightlistAirplane.GetContractInProgress().AirportHub;
        }
        if( m_selectedAirport != null ) {
            RW_Main.Airport = m_selectedAirport;
            ShowAirportActivities(m_selectedAirport);
        } else {
            RefreshCellViews();
        }
    }

    /// <summary>
    /// Price is one premium unit per VCPToTime units of remaining refresh time, rounded up, with a
    /// minimum of 1. Example: 250 remaining with VCPToTime 60 gives ceil(4.17) = 5. When no time
    /// remains, no dialog opens.
    /// </summary>
    private void HandleForceRefreshSlot(RW_FlightActivity activity){
        int seconds = Mathf.Max(0, activity.UserSlot.RefreshFinishDate - appContext.serverPlayFab.ServerTimeStamp);
        if (seconds > 0){
            int premiumCost = Mathf.CeilToInt((float)seconds / appContext.serverPlayFab.datasets.configData.VCPToTime);
            premiumCost = Mathf.Max(premiumCost, 1);
            // The purchase runs only from the confirm callback of the spend dialog.
            SpendMoneyContent spendMoneyContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SpendMoneyContent>("SpendMoneyContent", appContext);
            spendMoneyContent.CheckStatus(
                premiumCost,
                null,
                () => {
                    ForceRefreshSlot(activity, premiumCost);
                }
            );
        }
    }

    /// <summary>
    /// Applies the result locally before the server call. The activity is reassigned without
    /// sending to PlayFab, though AssignNewActivity skips it if it is already PLAYABLE. Timers are
    /// then rebuilt and the premium is deducted. The server reply logs analytics and hides the
    /// indicator.
    /// </summary>
    private void ForceRefreshSlot(RW_FlightActivity activity, int premiumCost) {
        uiManager.ShowFullScreenActivityIndicator();

        //----Update local resource----
        AssignNewActivity(activity, false, false);
        UpdateSlotsRefreshTime();
        // Multiplying by -1 deducts the price through the add method.
        appContext.serverPlayFab.playerData.userCurrency.AddPremiumCurrency(premiumCost*-1);

        appContext.serverPlayFab.flightActivityAPI.ForceRefreshSlot(activity, () => {
            OnForceRefreshSlotSuccess(activity, premiumCost);
            uiManager.HideFullScreenActivityIndicator();
        });
    }

    /// <summary>
    /// Logs the skip request events, mutes music, shows the indicator and plays a rewarded ad. The
    /// time reduction happens only in the completed handler. Failure and not-completed share one
    /// handler, which restores music and hides the indicator.
    /// </summary>
    private void HandleReduceTimeSlot(RW_FlightActivity activity) {
        RAnalytics.DesignEvents("MAPACTIVITIES", "OtherFlightSkipT", 
                                                GAEvents.HubCount,
                                                GAEvents.PlayerLevel, 
                                                GAEvents.GetActivityID(activity));
        RAnalytics.DesignEvents("MAPACTIVITIES", "TOtherFlightSkipT", 
                                                GAEvents.GetGrindType(activity),
                                                GAEvents.HubCount,
                                                GAEvents.PlayerLevel);

        RAnalytics.DesignEvents("MAPACTIVITIES", "OtherFlightSkipTAds", 
                                                GAEvents.HubCount,
                                                GAEvents.PlayerLevel, 
                                                GAEvents.GetActivityID(activity));
        RAnalytics.DesignEvents("MAPACTIVITIES", "TOtherFlightSkipTAds", 
                                                GAEvents.GetGrindType(activity),
                                                GAEvents.HubCount,
                                                GAEvents.PlayerLevel);
        
        uiManager.ShowFullScreenActivityIndicator();

    //--- Select Ads ---
        bool music = BackgroundMusicManager.MusicEnabled;
        BackgroundMusicManager.MusicEnabled = false;

        // Both handlers are declared as null first, so each lambda can unsubscribe itself and the
        // other. Each handler drops all three subscriptions, so later ad events no longer reach
        // either one.
        Action<AdType> onAdRewardedCompleted = null;
        Action<AdType> onAdRewardedNotCompleted = null;

        onAdRewardedCompleted = (AdType adType) => {
            AdController.Instance.OnAdRewardedCompleted -= onAdRewardedCompleted;
            AdController.Instance.OnAdFailed -= onAdRewardedNotCompleted;
            AdController.Instance.OnAdRewardedNotCompleted -= onAdRewardedNotCompleted;

            // A destroyed Unity object compares equal to null here. Once the content is destroyed,
            // the handler stops right after unsubscribing.
            if (this == null){
                return;
            }

            RAnalytics.DesignEvents("MAPACTIVITIES", "OtherFlightSkipTAdsComp", 
                                                                GAEvents.HubCount,
                                                                GAEvents.PlayerLevel, 
                                                                GAEvents.GetActivityID(activity));  
            RAnalytics.DesignEvents("MAPACTIVITIES", "TOtherFlightSkipTAdsComp", 
                                                                GAEvents.GetGrindType(activity),
                                                                GAEvents.HubCount,
                                                                GAEvents.PlayerLevel);         
            // The reduction comes before music is restored and the indicator hidden.
            ReduceTimeSlot(activity);

            BackgroundMusicManager.MusicEnabled = music;
            uiManager.HideFullScreenActivityIndicator();
            
        };
        onAdRewardedNotCompleted = (AdType adType) => {
            AdController.Instance.OnAdRewardedCompleted -= onAdRewardedCompleted;
            AdController.Instance.OnAdFailed -= onAdRewardedNotCompleted;
            AdController.Instance.OnAdRewardedNotCompleted -= onAdRewardedNotCompleted;

            if (this == null){
                return;
            }

            BackgroundMusicManager.MusicEnabled = music;
            uiManager.HideFullScreenActivityIndicator();
        };
        AdController.Instance.OnAdRewardedCompleted += onAdRewardedCompleted;
        AdController.Instance.OnAdFailed += onAdRewardedNotCompleted;
        AdController.Instance.OnAdRewardedNotCompleted += onAdRewardedNotCompleted;
        AdController.Instance.ShowAd(AdType.Types.REWARDED, "TimeAd");
    }
    
    /// <summary>
    /// Sends the reduction to the server without waiting for a reply, then re-evaluates the
    /// activity locally. If the slot is no longer recharging, it gets a new activity (sent to
    /// PlayFab, airport unchanged) and the timers are rebuilt. The visible cells are refreshed in
    /// both cases.
    /// </summary>
    private void ReduceTimeSlot(RW_FlightActivity activity){
        appContext.serverPlayFab.flightActivityAPI.ReduceRefreshTimeSlot(activity, null);
        activity.RefreshState();
        
        if (!activity.UserSlot.isRecharging){
            AssignNewActivity(activity, true, false);
            UpdateSlotsRefreshTime();
        }

        RefreshCellViews();
    }

    /// <summary>
    /// Server callback of ForceRefreshSlot. It logs the skip events and records premiumCost as hard
    /// currency spent on this activity.
    /// </summary>
    private void OnForceRefreshSlotSuccess(RW_FlightActivity activity, int premiumCost){
        RAnalytics.DesignEvents("MAPACTIVITIES", "OtherFlightSkipT", 
                                                GAEvents.HubCount,
                                                GAEvents.PlayerLevel, 
                                                GAEvents.GetActivityID(activity));
        RAnalytics.DesignEvents("MAPACTIVITIES", "TOtherFlightSkipT", 
                                                GAEvents.GetGrindType(activity),
                                                GAEvents.HubCount,
                                                GAEvents.PlayerLevel);
        
        RAnalytics.SinkResource(RAnalytics.Currencies.Hard,
                                premiumCost,
                                RAnalytics.ItemTypes.OtherFlightSkipT,
                                GAEvents.GetActivityID(activity));
    }

    /// <summary>
    /// Handles a flight clicked on the map. It logs an event when the flight has no selectable
    /// activity, then shows the flight either way.
    /// </summary>
    public void HandleSingleFlightClick(RW_Flight selectedFlight) {
        if(selectedFlight.FlightActivity == null || !selectedFlight.FlightActivity.isSelectable) {
            RAnalytics.DesignEvents("MAP", "MicroPlaneChoose",
                                    GAEvents.PlayerLevel);
        }

        ShowSingleActivity(selectedFlight);
    }

    /// <summary>
    /// An activity that is missing or not selectable hides the content. A selectable one with a
    /// slot replaces the list with just that activity, selects row 0 and shows its airport header.
    /// A selectable one without a slot leaves the list as it was. In every case the map then zooms
    /// to RW_Main.Flight, and ZoomTo ignores a null target.
    /// </summary>
    public void ShowSingleActivity(RW_Flight selectedFlight) {
        RW_FlightActivity activity = selectedFlight.FlightActivity;
        if(activity == null || !activity.isSelectable) {
            Hide();
        } else if(activity.UserSlot != null) {
            m_flightActivities.Clear();
            m_flightActivities.Add(activity);
            // Row 0 is the only row. Setting it before ReloadCellViews makes it render as a detail
            // cell.
            m_selectedDataIndex = 0;
            Show();
            m_airportHeader.Show(activity.UserSlot.AirportID);
            m_isSingleFlightSelected = true;
            ReloadCellViews();
        }
        ZoomTo(RW_Main.Flight);
    }

    /// <summary>
    /// Logs whether the hub is open for this airplane, meaning a contract is in progress there or
    /// it is available, and then shows the airport.
    /// </summary>
    public void HandleAirportClick(RW_Airport selectedAirport) {
        AirportForAircraftData airportHubData = appContext.serverPlayFab.playerData.GetAirportForAircraftData(RW_Main.FlightlistAirplane.AirplaneID, selectedAirport.Ident);
        bool isBaseOpened = airportHubData.airportState == AirportForAircraftData.AirportState.CONTRACT_IN_PROGRESS ||
                            airportHubData.airportState == AirportForAircraftData.AirportState.AVAILABLE;
        string hubAction =  (isBaseOpened)? "HubChoose":"HubChooseClosed";

        RAnalytics.DesignEvents("MAP", hubAction, 
                                       selectedAirport.Ident,
                                       GAEvents.PlayerLevel);
        ShowAirportActivities(selectedAirport);
    }

    /// <summary>
    /// Proceeds only in grind-only mode, when no contract is in progress, or when the contract in
    /// progress is hubbed at this airport; otherwise the call does nothing. The contract's route is
    /// drawn only outside grind-only mode and only at its own hub.
    /// </summary>
    public void ShowAirportActivities(RW_Airport selectedAirport) {
        // Returns activities that have progress or exist because of activated contract
        UserContractData contractInProgress = RW_Main.FlightlistAirplane.GetContractInProgress();

        bool contractInProgressInThisAirport = contractInProgress != null && contractInProgress.AirportHubID == selectedAirport.Ident;

        if( RW_Main.FlightlistOnlyShowGrinds || contractInProgress == null || contractInProgressInThisAirport) {
            if(!RW_Main.FlightlistOnlyShowGrinds && contractInProgressInThisAirport) {
                ShowContractAirRoute(contractInProgress);
            } else {
                HideContractAirRoute();
            }

            Show();
            // Must be false before loading. Otherwise LoadSelectedAirportActivities would keep the
            // single flight, since RW_Main.Flight is cleared only afterwards.
            m_isSingleFlightSelected = false;

            m_selectedAirport = selectedAirport;
            m_airportHeader.Show(m_selectedAirport);
            
            // Clearing both indices makes every row in the rebuilt list compact.
            m_selectedDataIndex = NO_DATA_SELECTED;
            m_prevSelectedDataIndex = NO_DATA_SELECTED;

            LoadSelectedAirportActivities();
            ReloadCellViews();

            // Jumps to the top only when the list has rows.
            if( m_flightActivities.Count > 0 ) {
                m_scroller.ScrollPosition = 0;
            }
            
            RW_Main.Flight = null;
            
            ZoomTo(m_selectedAirport);
            // Saved so ShowPreviousList can return to this airport later.
            SessionMenuValue.MenuExitAirportSelected = m_selectedAirport;

            AirportSelected.InvokeSafe(m_selectedAirport);
        }
    }

    /// <summary>
    /// Moves both scroller rects down by the header height and shrinks the screen-bounds rect by
    /// the same amount through sizeDelta. Example: a 200-pixel header gives an anchored y of -200
    /// and a height 200 smaller than the anchors span.
    /// </summary>
    private void HandleHeaderHeightChange(float newHeight)
    {
        m_scrollerBoundRT.anchoredPosition = new Vector2(m_scrollerBoundRT.anchoredPosition.x, -newHeight);
        m_scrollerScreenBoundsRT.anchoredPosition = new Vector2(m_scrollerBoundRT.anchoredPosition.x, -newHeight);
        m_scrollerScreenBoundsRT.sizeDelta = new Vector2(m_scrollerScreenBoundsRT.sizeDelta.x, -newHeight);
    }

    private void HandleContractExpire()
    {
        RefreshActivitiesData();
    }

    private void HandleContractCompleted(UserContractData contract) {
        int idNotification = StaticConf.Notifications.GetContractEndNotificationID(contract);
        appContext.notificationsManager.CancelInAppNotification(idNotification);
    }

    /// <summary>
    /// Uses the world map's selection button, the same action the no-route dialogue ends on.
    /// </summary>
    private void HandleNotAvailableAirport() {
        m_worldMapContent.SelectionButtonClicked();
    }

    /// <summary>
    /// Hides every content and shows this one again, then opens the licenses page for the airplane
    /// with the world map as its back target.
    /// </summary>
    private void HandleLicenseLockAirport(string airplaneID) {
        uiManager.HideAllContents();
        Show();

        LicensesContent licensesContent = uiManager.GetContentByName("LicensesContent") as LicensesContent;
        licensesContent.SetPreviousPage(m_worldMapContent);
        licensesContent.SetData(airplaneID);
        licensesContent.Show();
    }

    /// <summary>
    /// Same flow as the license lock, but it opens the airplanes page centred on the current rank.
    /// </summary>
    private void HandleLevelLockAirport() {
        uiManager.HideAllContents();
        Show();
        AirplanesContent acontent = uiManager.GetContentByName("AirplanesContent") as AirplanesContent;
        acontent.SetPreviousPage(m_worldMapContent);
        acontent.CenterOnCurrentRank();
        acontent.Show();
    }

    private void HandleAirportUnlock(string airportIdent) {
    }
    
    /// <summary>
    /// Needs a free air route. With enough pilot points, they are deducted locally and the contract
    /// is accepted. Otherwise the spend dialog offers premium for the shortfall, and confirming
    /// sets pilot points to zero, deducts that premium, accepts the contract and logs the status
    /// event. Without a free route, a dialogue appears and ends on the world map's selection
    /// button.
    /// </summary>
    private void HandleActivateContract(RW_Contract contract) {
        if (appContext.serverPlayFab.playerData.CanOpenAirRoute()) {
            PurchasingUtils.StatusInfo status = PurchasingUtils.CheckPilotPointsCurrency(contract.Cost);
            if(status.status == PurchasingUtils.Status.OK) {
                appContext.serverPlayFab.playerData.userCurrency.AddPilotPointCurrency(-contract.Cost);
                uiManager.ShowFullScreenActivityIndicator();
                appContext.serverPlayFab.flightActivityAPI.AcceptContract(contract, () => {
                    RefreshActivitiesData();
                });
            } else{
                SpendMoneyContent spendMoneyContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SpendMoneyContent>("SpendMoneyContent", appContext);

                spendMoneyContent.CheckStatus(
                    status.premiumForBuyPilotPointsNeeded,
                    status,
                    null,
                    () => {
                        // The pilot points held are used up and the premium covers the rest, so
                        // the balance goes to zero rather than negative.
                        appContext.serverPlayFab.playerData.userCurrency.SetPilotPointCurrency(0);
                        appContext.serverPlayFab.playerData.userCurrency.AddPremiumCurrency(status.premiumForBuyPilotPointsNeeded*-1);
                        uiManager.ShowFullScreenActivityIndicator();
                        appContext.serverPlayFab.flightActivityAPI.AcceptContract(contract, () => {
                            status.LaunchGAEvent();
                            RefreshActivitiesData();
                        });
                    }
                );
            }
                          
        } else {
            string[] todoText = { Localization.Get("hint_worldmap_noroutes_newcontractattempt") };
            uiManager.ShowDialogues(
                todoText, 
                charID: 0, side: DialoguesContent.CharacterSide.RIGHT, DialoguesEndCBK: m_worldMapContent.SelectionButtonClicked,
                backgroundType: DialoguesContent.BackgroundType.DARK_SKIP
            );
        }
    }

    /// <summary>
    /// Uses the same route check as activation. The skip is paid through the spend dialog at
    /// GetSkipCost(), and the list rebuilds when the server answers.
    /// </summary>
    private void HandleSkipContract(RW_Contract contract) {
        if (appContext.serverPlayFab.playerData.CanOpenAirRoute())
        {
            SpendMoneyContent spendMoneyContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<SpendMoneyContent>("SpendMoneyContent", appContext);
            spendMoneyContent.CheckStatus(contract.GetSkipCost(), null, () =>
            {
                uiManager.ShowFullScreenActivityIndicator();
                appContext.serverPlayFab.flightActivityAPI.SkipContract(contract, () =>
                {
                    RefreshActivitiesData();
                });
            });
        }
        else {
            string[] todoText = { Localization.Get("hint_worldmap_noroutes_newcontractattempt") };
            uiManager.ShowDialogues(
                todoText, 
                charID: 0, side: DialoguesContent.CharacterSide.RIGHT, DialoguesEndCBK: m_worldMapContent.SelectionButtonClicked,
                backgroundType: DialoguesContent.BackgroundType.DARK_SKIP
            );
        }
    }

    /// <summary>
    /// Header callback for an expired contract. It rebuilds the list and the map data.
    /// </summary>
    private void HandleContractExpired() {
        RefreshActivitiesData();
    }

    /// <summary>
    /// Clears the drawn route first, then sends the collect request. The reply only hides the
    /// indicator.
    /// </summary>
    private void CollectContract(UserContractData contract) {
        uiManager.ShowFullScreenActivityIndicator();
        HideContractAirRoute();

        appContext.serverPlayFab.flightActivityAPI.CollectContract(contract, () => {
            uiManager.HideFullScreenActivityIndicator();
        });
    }

    /// <summary>
    /// Logs the win, then collects without an ad.
    /// </summary>
    private void HandleCollectContract(UserContractData contract) {
        RAnalytics.DesignEvents("MAPACTIVITIES", "ContractWin", 
                                                GAEvents.HubCount,
                                                GAEvents.PlayerLevel, 
                                                contract.TemplateID);

        CollectContract(contract);
    }

    /// <summary>
    /// Logs the win, then plays a rewarded ad. On completion, the contract is flagged IsADView
    /// before it is collected, and the collect reply hides the indicator. On failure, music and the
    /// indicator are restored and nothing is collected.
    /// </summary>
    private void HandleCollectContractADBonus(UserContractData contract) {
        RAnalytics.DesignEvents("MAPACTIVITIES", "ContractWin", 
                                                GAEvents.HubCount,
                                                GAEvents.PlayerLevel, 
                                                contract.TemplateID);
        RAnalytics.DesignEvents("MAPACTIVITIES", "ContractWinAds", 
                                                GAEvents.HubCount,
                                                GAEvents.PlayerLevel, 
                                                contract.TemplateID);
        uiManager.ShowFullScreenActivityIndicator();

        //--- Select Ads ---
        bool music = BackgroundMusicManager.MusicEnabled;
        BackgroundMusicManager.MusicEnabled = false;

        Action<AdType> onAdRewardedCompleted = null;
        Action<AdType> onAdRewardedNotCompleted = null;

        onAdRewardedCompleted = (AdType adType) => {
            AdController.Instance.OnAdRewardedCompleted -= onAdRewardedCompleted;
            AdController.Instance.OnAdFailed -= onAdRewardedNotCompleted;
            AdController.Instance.OnAdRewardedNotCompleted -= onAdRewardedNotCompleted;
            
            if (this == null){
                return;
            }

            contract.IsADView = true;
            RAnalytics.DesignEvents("MAPACTIVITIES", "ContractWinAdsComplete", 
                                                    GAEvents.HubCount,
                                                    GAEvents.PlayerLevel, 
                                                    contract.TemplateID);

            CollectContract(contract);
            BackgroundMusicManager.MusicEnabled = music;
        };
        onAdRewardedNotCompleted = (AdType adType) => {
            AdController.Instance.OnAdRewardedCompleted -= onAdRewardedCompleted;
            AdController.Instance.OnAdFailed -= onAdRewardedNotCompleted;
            AdController.Instance.OnAdRewardedNotCompleted -= onAdRewardedNotCompleted;
            
            if (this == null){
                return;
            }
            
            BackgroundMusicManager.MusicEnabled = music;
            uiManager.HideFullScreenActivityIndicator();
        };
        AdController.Instance.OnAdRewardedCompleted += onAdRewardedCompleted;
        AdController.Instance.OnAdFailed += onAdRewardedNotCompleted;
        AdController.Instance.OnAdRewardedNotCompleted += onAdRewardedNotCompleted;
        AdController.Instance.ShowAd(AdType.Types.REWARDED, "PrizeAd");
    }

    /// <summary>
    /// An active contract needs confirmation in a popup before removal. An expired one is removed
    /// at once.
    /// </summary>
    private void HandleRemoveContract(UserContractData contract) {
        if (!contract.IsExpired){
            ApplicationContext.current.ui.ShowPopupContentKey(
                UIPopupContent.Layout.INFO,
                "flightlistpopup_removecontract_title", 
                "flightlistpopup_removecontract_message",
                "flightlistpopup_removecontract_confirm",
                "flightlistpopup_removecontract_cancel",
                () => {
                    RemoveContract(contract);
                },
                null,
                true, true);
        }else{
            RemoveContract(contract);
        }
    }

    /// <summary>
    /// Logs the removal as a fail if the contract expired and as an exit if not, then clears the
    /// route. On the server's reply, it rebuilds the data and checks the contract hints again for
    /// the current airplane.
    /// </summary>
    private void RemoveContract(UserContractData contract) {
        if (contract.IsExpired){
            RAnalytics.DesignEvents("MAPACTIVITIES", "ContractFail", 
                                                    GAEvents.HubCount,
                                                    GAEvents.PlayerLevel, 
                                                    contract.TemplateID);
        }
        else{
            RAnalytics.DesignEvents("MAPACTIVITIES", "ContractExit", 
                                                    GAEvents.HubCount,
                                                    GAEvents.PlayerLevel, 
                                                    contract.TemplateID);
        }

        uiManager.ShowFullScreenActivityIndicator();
        HideContractAirRoute();

        appContext.serverPlayFab.flightActivityAPI.RemoveContract(contract, () => {
            RefreshActivitiesData();
            HintsManager.instance.CheckWorldmapContractsStateChangedHints(false, RW_Main.FlightlistAirplane.AirplaneID);
        });
    }

    /// <summary>
    /// Shared end point of the server actions. It hides the indicator, refreshes the header and the
    /// grind activities, clears the selection, reloads the rows (delayed while list input is
    /// blocked) and refreshes the whole map.
    /// </summary>
    public void RefreshActivitiesData() {
        uiManager.HideFullScreenActivityIndicator();

        m_airportHeader.Refresh();

        GrindActivitiesManager.Instance.RefreshActivities();

        m_selectedDataIndex = NO_DATA_SELECTED;
        m_prevSelectedDataIndex = NO_DATA_SELECTED;
        LoadSelectedAirportActivities();
        ReloadCellViewsSafe();

        m_worldMapContent.RefreshAll();
    }

    /// <summary>
    /// Shortcut that sends to PlayFab and allows the airport to change.
    /// </summary>
    private void AssignNewActivity(RW_FlightActivity activity) {
        AssignNewActivity(activity, true, true);
    }
    /// <summary>
    /// Does nothing for an activity already PLAYABLE. Otherwise it hands the flags to the grind
    /// manager and redraws the list and the map.
    /// </summary>
    private void AssignNewActivity(RW_FlightActivity activity, bool sendToPlayfab, bool changeAirport){
        // Just in case, check playable again to prevent double click
        if (activity.State != RW_FlightActivityState.PLAYABLE){
            GrindActivitiesManager.Instance.AssignNewActivity(activity, sendToPlayfab, changeAirport);
            RefreshView();
            m_worldMapContent.RefreshAll();
        }
    }

    /// <summary>
    /// Passes the contract cell's hangar request on to the world map.
    /// </summary>
    private void GotoHangar(int dataIndex){
        m_worldMapContent.OnContractGotToHangar();
    }

    /// <summary>
    /// Makes a row the expanded one. The old selection becomes m_prevSelectedDataIndex, so the
    /// first reload still draws it as a detail cell. The scroll is then corrected to fit the new
    /// cell, and the old cell collapses while the new one expands, with input blocked until a
    /// reload callback. Last, an activity row becomes RW_Main.Flight and the map zooms to it, while
    /// a contract row draws its air route.
    /// </summary>
    private void SelectCellView(int dataIndex) {

        if (m_selectedDataIndex != NO_DATA_SELECTED) {
            m_prevSelectedDataIndex = m_selectedDataIndex;
        }
        m_selectedDataIndex = dataIndex;
        ReloadCellViews();
        
        // Adjust scroll position if selected cell is outside of boundares
        float target = m_scroller.GetScrollPositionForDataIndex(m_selectedDataIndex, EnhancedScroller.CellViewPositionEnum.Before) + m_flightViewDetailPrefab.expandedCellHeight;
        float bottomEdge = m_lastScrollPosition + m_scrollerScreenBoundsRT.rect.height;
        if (target > bottomEdge) {
            // Calculate scroller normalized position so that selected cell bottom margin appears in bottom of scroller bounds
            EnhancedScrollerCellView currentCell = m_scroller.GetActiveCellView(m_selectedDataIndex);
            if(currentCell == null) {
                currentCell = GetDefaultDetailPrefab(dataIndex);
            }
            // Contract cells grow with their number of activities; activity cells pass 0.
            int numBrackets = IsDataIndexContract(dataIndex) ? m_contracts[dataIndex].Activities.Count : 0;
            float targetHeight = currentCell.GetCurrentCellHeight(numBrackets);

            // Normalized offset that puts the cell's bottom at the bottom of the viewport.
            // Example: viewport 500, cell 400 and bounds 1000 give 0.1.
            float normTarget = (m_scrollerScreenBoundsRT.rect.height - targetHeight)/ m_scrollerBoundRT.rect.height;
            m_scroller.JumpToDataIndex(m_selectedDataIndex, normTarget, tweenTime: kCorrectPositionAnimDuration);
        } else if (m_scroller.GetScrollPositionForDataIndex(m_selectedDataIndex, EnhancedScroller.CellViewPositionEnum.Before) < m_lastScrollPosition) {
            // If top of the cell is not visible reset scroll to top
            m_scroller.JumpToDataIndex(m_selectedDataIndex, 0, tweenTime: kCorrectPositionAnimDuration);
        }

        // Expand current cell
        if (m_prevSelectedDataIndex != NO_DATA_SELECTED) {
            // Both animations run with input blocked. Only one reload callback is attached: to the
            // collapse when the previous cell is active, and otherwise to the expand.
            listInputEnabled = false;
            EnhancedScrollerCellView prevCell = m_scroller.GetActiveCellView(m_prevSelectedDataIndex);
            if (prevCell != null) {
                prevCell.Collapse(ReloadCellViews);
            }

            EnhancedScrollerCellView curCell = m_scroller.GetActiveCellView(m_selectedDataIndex);
            if (curCell != null) {
                Action callback = null;
                if(prevCell == null) {
                    callback = ReloadCellViews;
                }
                curCell.Expand(callback);
            }
        } else if(!m_isSingleFlightSelected) {
            // On a first selection, only list mode animates an expand; single-flight mode already
            // shows a detail cell.
            listInputEnabled = false;
            EnhancedScrollerCellView curCell = m_scroller.GetActiveCellView(m_selectedDataIndex);
            if (curCell != null) {
                curCell.Expand(ReloadCellViews);
            }
        }

        // Cleared once the animations have started, so their reload callbacks lay the old row out
        // as compact.
        m_prevSelectedDataIndex = NO_DATA_SELECTED;

        if(IsDataIndexActivity(dataIndex)) {
            int activityDataIndex = FixOffsetDataIndex(dataIndex);
            RW_FlightActivity activity = m_flightActivities[activityDataIndex];

            if(activity.isGrindActivity) {
                RAnalytics.DesignEvents("MAPACTIVITIES", "OtherFlightChoose", 
                                                        GAEvents.HubCount,
                                                        GAEvents.PlayerLevel, 
                                                        GAEvents.GetActivityID(activity));
                RAnalytics.DesignEvents("MAPACTIVITIES", "TOtherFlightChoose", 
                                                        GAEvents.GetGrindType(activity),
                                                        GAEvents.HubCount,
                                                        GAEvents.PlayerLevel);
            }else {
                if(activity.isContractActivity) {
                    RAnalytics.DesignEvents("MAPACTIVITIES", "ContractFlightChoose",
                                                            GAEvents.HubCount,
                                                            GAEvents.PlayerLevel, 
                                                            GAEvents.GetTemplateID(activity));
                }
            }

            // The activity's flight is initialized and its status refreshed before the map zooms
            // to it.
            RW_Main.Flight = activity.Flight;
            RW_Main.Flight.Initialize();
            RW_Main.Flight.RefreshFlightStatus();

            ZoomTo(RW_Main.Flight);
        } else {
            RW_Contract contract = m_contracts[dataIndex];
            RAnalytics.DesignEvents("MAPACTIVITIES", "ContractChoose", 
                                                    GAEvents.HubCount,
                                                    GAEvents.PlayerLevel, 
                                                    contract.TemplateID);
            
            ShowContractAirRoute(contract);
        }
    }
    // Centers and sets zoom level in given target.
    public void ZoomTo(RW_Coordinate target) {
        // Moves the camera only when the target is farther than kDistanceCameraThreshold from the
        // current centre; nearer targets leave it as it is. A null target or a missing map manager
        // is ignored.
        if(target != null && m_flightManager != null && m_flightManager.mapManager != null) {
            // Calculate distance to current map center
            var distance = m_flightManager.mapManager.GetDistanceFromDxCenter(target.Latitude, target.Longitude);
            if(distance > kDistanceCameraThreshold) {
                m_flightManager.mapManager.ZoomDx(target.Latitude, target.Longitude);
            }
        }
    }

    /// <summary>
    /// Recentres on the hub whenever the map manager exists, passing 55 as the third ZoomDx
    /// argument.
    /// </summary>
    public void ZoomToHub(RW_Coordinate target) {
        if(m_flightManager != null && m_flightManager.mapManager != null) {
            m_flightManager.mapManager.ZoomDx(target.Latitude, target.Longitude, 55);
        }
    }

    /// <summary>
    /// Rebuilds only while the content is visible. The reload waits while cell animations block
    /// input.
    /// </summary>
    public void RefreshView()
    {
        if (currentTargetState == TargetState.VISIBLE){
            m_airportHeader.Refresh();
            LoadSelectedAirportActivities();
            ReloadCellViewsSafe();
        }
    }

    /// <summary>
    /// Collapse button of an expanded detail cell. A previous row that is still a detail cell is
    /// dropped and the list reloaded first, so only the current cell animates. The cell then
    /// collapses with input blocked, and OnFlightActivityDetailCollapsed finishes.
    /// </summary>
    private void HandleFlightActivityDetailCollapse() {
        var isIndexChanged = (m_prevSelectedDataIndex != m_selectedDataIndex) && (m_prevSelectedDataIndex != NO_DATA_SELECTED);
        m_prevSelectedDataIndex = NO_DATA_SELECTED;
        if(isIndexChanged) {
            ReloadCellViews();
        }

        listInputEnabled = false;
        m_scroller.GetActiveCellView(m_selectedDataIndex).Collapse(OnFlightActivityDetailCollapsed);
    }

    /// <summary>
    /// Clears the selection and the current flight. The route stays drawn only while the airplane
    /// has a contract in progress.
    /// </summary>
    private void OnFlightActivityDetailCollapsed() {
        m_selectedDataIndex = NO_DATA_SELECTED;
        RW_Main.Flight = null;
        if(!RW_Main.FlightlistAirplane.IsContractInProgress()) {
            HideContractAirRoute();
        }
        ReloadCellViews();
    }

    /// <summary>
    /// Opens the briefing only for a PLAYABLE activity, after logging the confirm events and
    /// marking the last played game type as a flight.
    /// </summary>
    private void HandleFlightActivityDetailFlyNow(int dataIndex) {
        RW_FlightActivity activity = m_flightActivities[FixOffsetDataIndex(dataIndex)];
        if(activity != null && activity.State == RW_FlightActivityState.PLAYABLE) {
            if(activity.isGrindActivity) {
                RAnalytics.DesignEvents("MAPACTIVITIES", "OtherFlightConfirm", 
                                                        GAEvents.HubCount,
                                                        GAEvents.PlayerLevel, 
                                                        GAEvents.GetActivityID(activity));
                RAnalytics.DesignEvents("MAPACTIVITIES", "TOtherFlightConfirm", 
                                                        GAEvents.GetGrindType(activity),
                                                        GAEvents.HubCount,
                                                        GAEvents.PlayerLevel);
            } else {
                if(activity.isContractActivity) {
                    RAnalytics.DesignEvents("MAPACTIVITIES", "ContractFlightConfirm",
                                                            GAEvents.HubCount, 
                                                            GAEvents.PlayerLevel, 
                                                            GAEvents.GetTemplateID(activity));
                }
            }

            var briefingContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<BriefingContent>("BriefingContent", appContext);
            SessionMenuValue.LastPlayedGameType = SessionMenuValue.PlayedGameType.FLIGHT;
            briefingContent.InitWith(activity);
            briefingContent.Show();
        }
    }

    /// <summary>
    /// Replaces the selected routes with one hub-to-other route per destination airport and zooms
    /// to the hub. It then broadcasts MapChanged to the map manager's object and its children;
    /// DontRequireReceiver avoids an error when nothing handles it.
    /// </summary>
    private void ShowContractAirRoute(RW_Contract contract) {
        RW_Main.SelectedAirRoutes.Clear();
        foreach(string otherAirport in contract.AirportOthersID) {
            UserAirRouteData routeData = new UserAirRouteData();
            routeData.AirportHubID = contract.AirportHubID;
            routeData.AirportOtherID = otherAirport;

            RW_Main.SelectedAirRoutes.Add(routeData);
        }

        RW_Airport hubAirport = RW_Main.GetAirport(contract.AirportHubID);

        ZoomToHub(hubAirport);

        if (m_flightManager != null && m_flightManager.mapManager != null){
            m_flightManager.mapManager.BroadcastMessage("MapChanged", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Builds the same routes as the RW_Contract overload, but from a contract the player holds.
    /// </summary>
    private void ShowContractAirRoute(UserContractData contract) {
        RW_Main.SelectedAirRoutes.Clear();


        foreach (string otherAirport in contract.AirportOthersID){
            UserAirRouteData routeData = new UserAirRouteData();
            routeData.AirportHubID = contract.AirportHubID;
            routeData.AirportOtherID = otherAirport;
            
            RW_Main.SelectedAirRoutes.Add(routeData);
        }

        RW_Airport hubAirport = RW_Main.GetAirport(contract.AirportHubID);

        ZoomToHub(hubAirport);

        if (m_flightManager != null && m_flightManager.mapManager != null){
            m_flightManager.mapManager.BroadcastMessage("MapChanged", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Clears every route and notifies the map the same way.
    /// </summary>
    private void HideContractAirRoute() {
        RW_Main.SelectedAirRoutes.Clear();

        if (m_flightManager != null && m_flightManager.mapManager != null){
            m_flightManager.mapManager.BroadcastMessage("MapChanged", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Opens the licenses page for the aircraft of the activity at this row, after converting the
    /// scroller row to an activity index.
    /// </summary>
    private void HandleObtainLicense(int dataIndex) {
        RW_FlightActivity activity = m_flightActivities[FixOffsetDataIndex(dataIndex)];
        uiManager.HideAllContents();

        LicensesContent licensesContent = uiManager.GetContentByName("LicensesContent") as LicensesContent;
        licensesContent.SetData(activity.Flight.AircraftID);
        licensesContent.Show();
    }

    /// <summary>
    /// Rebuilds both backing lists. In single-flight mode, only RW_Main.Flight's activity is kept.
    /// With an airport, a contract in progress hubbed there lists its uncompleted slot activities,
    /// or none once it has expired. Otherwise the hub's contracts are listed, for all airplanes or
    /// only the current one, and grind-only mode lists this airplane's grind activities at the
    /// airport instead. With no airport, both lists stay empty.
    /// </summary>
    private void LoadSelectedAirportActivities() {
        m_flightActivities.Clear();
        m_contracts.Clear();

        if ( m_isSingleFlightSelected && RW_Main.Flight != null && RW_Main.Flight.FlightActivity != null ) {
            m_flightActivities.Add(RW_Main.Flight.FlightActivity);

        }else if (m_selectedAirport != null) {
            RW_Main.Flight = null;
            UserContractData contractInProgress = RW_Main.FlightlistAirplane.GetContractInProgress();
            if(!RW_Main.FlightlistOnlyShowGrinds && contractInProgress != null && contractInProgress.AirportHubID == m_selectedAirport.Ident) {
                if(!contractInProgress.IsExpired) {
                    for(int i = 0; i < contractInProgress.SlotActivities.Count; i++) {
                        UserSlotData aux = contractInProgress.SlotActivities[i];
                        if(aux.Completed == false)
                            m_flightActivities.Add(contractInProgress.SlotActivities[i].Activity);
                    }
                }
            } else {
                if(!RW_Main.FlightlistOnlyShowGrinds && RW_Main.FlightlistAllAirplanes) {
                    // FindAll returns a new list, so m_contracts no longer shares storage with
                    // RW_Main.Contracts.
                    m_contracts = RW_Main.Contracts.FindAll(c => c.AirportHubID == m_selectedAirport.Ident);
                } else if(!RW_Main.FlightlistOnlyShowGrinds) {
                    m_contracts = RW_Main.Contracts.FindAll(c => c.AirportHubID == m_selectedAirport.Ident && c.AirplaneID == RW_Main.FlightlistAirplane.AirplaneID);
                }

                if(RW_Main.FlightlistOnlyShowGrinds) {
//NEW GRIND
                    RW_Main.SelectedActivitiesList = GrindActivitiesManager.Instance.SelectAirplaneAirportsActivities(RW_Main.FlightlistAirplane.AirplaneID, m_selectedAirport.Ident);

                    // The hint system filters by reward type: FP keeps rewards not paid in soft
                    // currency, SOFT keeps soft ones, and any other value keeps them all.
                    switch (HintsManager.instance.GetGrindNeeded())
                    {
                        case HintsManager.GrindNeeded.FP:
                            RW_Main.SelectedActivitiesList = RW_Main.SelectedActivitiesList.FindAll(a => !a.IsRewardInSoft);
                            break;
                        case HintsManager.GrindNeeded.SOFT:
                            RW_Main.SelectedActivitiesList = RW_Main.SelectedActivitiesList.FindAll(a => a.IsRewardInSoft);
                            break;
                    }

                    // Copied, so the next Clear on m_flightActivities does not empty
                    // RW_Main.SelectedActivitiesList.
                    m_flightActivities = new List<RW_FlightActivity>(RW_Main.SelectedActivitiesList);

                    // An owned airport with no grind activities gets one NO_ACTIVITY row, and the
                    // selection is reset so that row shows collapsed.
                    if (m_flightActivities.Count == 0 && appContext.serverPlayFab.playerData.userAirports.Contains(m_selectedAirport)){
                        m_selectedDataIndex = NO_DATA_SELECTED;
                        m_prevSelectedDataIndex = NO_DATA_SELECTED;

                        RW_Flight flight = new RW_Flight(RW_FlightActivityState.NO_ACTIVITY.ToString(), RW_Main.FlightlistAirplane.AirplaneID);
                        RW_FlightActivity activity = new RW_FlightActivity(flight, RW_FlightActivityState.NO_ACTIVITY);

                        m_flightActivities.Add(activity);
                    }
                }
            }
        }
    }

    #region IEnhancedScrollerDelegate

    /// <summary>
    /// Contracts come first, then activities.
    /// </summary>
    public int GetNumberOfCells(EnhancedScroller scroller) {
        return m_contracts.Count + m_flightActivities.Count;
    }

    /// <summary>
    /// Index of the last row, or -1 when the list is empty. Cells compare their row with it to know
    /// whether they are last.
    /// </summary>
    public int EndCellIndex { get { return GetNumberOfCells(m_scroller) - 1; } }

    private bool IsDataIndexContract(int dataIndex) {
        return !IsDataIndexActivity(dataIndex);
    }

    /// <summary>
    /// Any index at or above the contract count is an activity row. Lower values, including
    /// NO_DATA_SELECTED, count as contract rows.
    /// </summary>
    private bool IsDataIndexActivity(int dataIndex) {
        return (dataIndex >= m_contracts.Count);
    }

    /// <summary>
    /// Converts a scroller row to an m_flightActivities index. Example: with 2 contracts, row 4
    /// becomes 2, and contract rows pass through unchanged.
    /// </summary>
    private int FixOffsetDataIndex(int dataIndex) {
        if (dataIndex >= m_contracts.Count) {
            //one contract, index = {...activities...}
            return dataIndex - m_contracts.Count;
        }
        return dataIndex;
    }

    /// <summary>
    /// Detail prefab used as a sizing template when a selected row has no live view.
    /// </summary>
    private EnhancedScrollerCellView GetDefaultDetailPrefab(int dataIndex)  {
        if(IsDataIndexActivity(dataIndex)) {
            return m_flightViewDetailPrefab;
        }

        return m_contractDetailPrefab;
    }

    /// <summary>
    /// Compact prefab used as a sizing template when a row has no live view.
    /// </summary>
    private EnhancedScrollerCellView GetDefaultPrefab(int dataIndex)  {
        if(IsDataIndexActivity(dataIndex)) {
            return m_flightViewPrefab;
        }

        return m_contractViewPrefab;
    }

    /// <summary>
    /// For the selected row, list mode returns the current animated height of its view (or of the
    /// detail prefab), and single mode returns the fixed expanded height. The previous row returns
    /// its current height while it collapses. Every other row returns the compact default height.
    /// Contract rows pass their activity count, so the detail height grows with it.
    /// </summary>
    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex) {
        if(dataIndex == m_selectedDataIndex) {
            EnhancedScrollerCellView currentCell = m_scroller.GetActiveCellView(m_selectedDataIndex);
            if(currentCell == null) {
                currentCell = GetDefaultDetailPrefab(dataIndex);
            }
            if(!m_isSingleFlightSelected) {
                int numBrackets = IsDataIndexContract(dataIndex) ? m_contracts[dataIndex].Activities.Count : 0;
                return currentCell.GetCurrentCellHeight(numBrackets);
            } else {
                return currentCell.expandedCellHeight;
            }
        } else if(dataIndex == m_prevSelectedDataIndex) {
            EnhancedScrollerCellView prevCell = m_scroller.GetActiveCellView(m_prevSelectedDataIndex);
            if(prevCell == null) {
                prevCell = GetDefaultDetailPrefab(dataIndex);
            }
            int numBrackets = IsDataIndexContract(dataIndex) ? m_contracts[dataIndex].Activities.Count : 0;
            return prevCell.GetCurrentCellHeight(numBrackets);
        }

        EnhancedScrollerCellView currentSizeCell = m_scroller.GetActiveCellView(dataIndex);
        if(currentSizeCell == null) {
            currentSizeCell = GetDefaultPrefab(dataIndex);
        }

        return currentSizeCell.cellDefaultHeight;
    }

    /// <summary>
    /// Selected and previous rows both get detail views, so a collapsing cell stays a detail view
    /// until the indices are cleared and the list is reloaded.
    /// </summary>
    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        if (dataIndex == m_selectedDataIndex) {
            if(IsDataIndexActivity(dataIndex)) {
                return GetActivityDetailView(scroller, dataIndex, cellIndex);
            }
            return GetContractDetailView(scroller, dataIndex, cellIndex);

        }

        if (dataIndex == m_prevSelectedDataIndex) {
            if(IsDataIndexActivity(dataIndex)) {
                return GetActivityDetailView(scroller, dataIndex, cellIndex);
            }
            return GetContractDetailView(scroller, dataIndex, cellIndex);
        }
        if(IsDataIndexActivity(dataIndex)) {
            return GetActivityView(scroller, dataIndex, cellIndex);
        }
        return GetContractView(scroller, dataIndex, cellIndex);
    }

    /// <summary>
    /// The scroller recycles cells, so callbacks and data are set again every time. dataIndex is
    /// stored before it is shifted, so the callbacks and the last-row check use the scroller row.
    /// </summary>
    private FlightActivityView GetActivityView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        FlightActivityView cellView = scroller.GetCellView(m_flightViewPrefab) as FlightActivityView;

        cellView.dataIndex = dataIndex;
        cellView.name = "FlightActivityView " + dataIndex;

        cellView.SetCallbacks(
            SelectCellView,
            HandleForceRefreshSlot,
            HandleReduceTimeSlot
        );
        dataIndex = FixOffsetDataIndex(dataIndex);
        cellView.SetData(atlas, m_flightActivities[dataIndex], (cellView.dataIndex == EndCellIndex));

        return cellView;
    }

    /// <summary>
    /// In single-flight mode, the detail view gets no collapse callback.
    /// </summary>
    private FlightActivityDetailView GetActivityDetailView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        FlightActivityDetailView cellView = scroller.GetCellView(m_flightViewDetailPrefab) as FlightActivityDetailView;

        cellView.dataIndex = dataIndex;
        cellView.name = "FlightActivityDetailView" + dataIndex;
        if(!m_isSingleFlightSelected) {
            cellView.SetCallbacks(
                HandleFlightActivityDetailFlyNow,
                HandleFlightActivityDetailCollapse
            );
        } else {
            cellView.SetCallbacks(
                HandleFlightActivityDetailFlyNow,
                null
            );
        }
        dataIndex = FixOffsetDataIndex(dataIndex);
        cellView.SetData(atlas, m_weatherAtlas, m_flightActivities[dataIndex], (cellView.dataIndex == EndCellIndex));

        return cellView;
    }

    /// <summary>
    /// Contract rows need no offset, because contracts occupy the first rows.
    /// </summary>
    private ContractView GetContractView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        ContractView cellView = scroller.GetCellView(m_contractViewPrefab) as ContractView;
        cellView.dataIndex = dataIndex;
        cellView.name = "ContractView" + dataIndex;

        cellView.SetCallbacks(SelectCellView, GotoHangar);
        cellView.SetData(m_contracts[dataIndex]);

        return cellView;
    }

    /// <summary>
    /// Outside single-flight mode, the contract detail also collapses through
    /// HandleFlightActivityDetailCollapse.
    /// </summary>
    private ContractDetailView GetContractDetailView(EnhancedScroller scroller, int dataIndex, int cellIndex) {
        ContractDetailView cellView = scroller.GetCellView(m_contractDetailPrefab) as ContractDetailView;

        cellView.dataIndex = dataIndex;
        cellView.name = "ContractDetailView" + dataIndex;
        if(!m_isSingleFlightSelected) {
            cellView.SetCallbacks(
            HandleActivateContract,
            HandleSkipContract,
            HandleFlightActivityDetailCollapse
            );
        } else {
            cellView.SetCallbacks(
            HandleActivateContract,
            HandleSkipContract,
            null
            );
        }
        cellView.SetData(atlas, m_contracts[dataIndex]);

        return cellView;
    }

    #endregion
    /// <summary>
    /// Updates the state of each listed activity before the cells read it.
    /// </summary>
    private void RefreshActivities(){
        for(int i = 0; i < m_flightActivities.Count; i++) {
            m_flightActivities[i].RefreshState();
        }
    }

    /// <summary>
    /// Refreshes activity states and redraws the existing cells without a full reload, and only
    /// while the content is visible.
    /// </summary>
    private void RefreshCellViews() {
        RefreshActivities();

        if (currentTargetState == TargetState.VISIBLE){
            m_scroller.RefreshActiveCellViews();
        }
    }

    /// <summary>
    /// Tries again every half second through Unity's Invoke until list input is back on, so a
    /// reload never cuts into an expand or collapse animation.
    /// </summary>
    private void ReloadCellViewsSafe(){
        if (listInputEnabled){
            ReloadCellViews();
        }else{
            Invoke("ReloadCellViewsSafe", 0.5f);
        }   
    }

    /// <summary>
    /// Rebuilds every cell while keeping the scroll offset. If the previous row lies entirely above
    /// the viewport, its collapse shrinks the content above the view, so the saved offset drops by
    /// the expanded minus the collapsed height. Example: expanded 400 and collapsed 150 move the
    /// offset up by 250.
    /// </summary>
    private void ReloadCellViews() {
        RefreshActivities();

        m_lastScrollPosition = m_scroller.ScrollPosition;
        if( m_prevSelectedDataIndex != NO_DATA_SELECTED && m_scroller.GetScrollPositionForDataIndex(m_prevSelectedDataIndex, EnhancedScroller.CellViewPositionEnum.After) < m_lastScrollPosition ) {
            // Remove the height difference
            m_lastScrollPosition -= m_flightViewDetailPrefab.expandedCellHeight - m_flightViewDetailPrefab.collapsedCellHeight;
        }

        // ReloadData calls back into GetNumberOfCells, GetCellViewSize and GetCellView, then the
        // saved offset is put back.
        m_scroller.ReloadData();
        m_scroller.ScrollPosition = m_lastScrollPosition;

        // Releases the input block set before the expand and collapse animations.
        listInputEnabled = true;
    }
}
