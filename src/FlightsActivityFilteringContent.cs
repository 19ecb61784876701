/*
 * Drives a three-panel filter screen (activities, filters, sorting) that edits one
 * FlightActivityFilterData in place and hands it to a caller-supplied callback on Confirm.
 * ContentDidLoad wires every toggle and button and builds the panels from default data. Init later
 * swaps in the caller's data and callback and rebuilds the panels from it, and Reset restores the
 * defaults the same way. Most activities and filters have two toggles: a main one that only picks
 * which description, and for activities which duration, the panel shows, and a shortcut one that
 * writes its boolean into the data. The three custom activities share one duration slider that is
 * rebound to whichever of them is shown, and most data changes re-run the same validity check that
 * gates Confirm.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FlightsActivityFilteringContent : UIContent
{
    // Upper toggles
    [Header("Upper toggles")]
    [SerializeField]
    private UIBaseToggle m_activitiesToggle;
    [SerializeField]
    private UIBaseToggle m_filtersToggle;
    [SerializeField]
    private UIBaseToggle m_sortingToggle;

    // Activities panel
    [Header("Activities panel")]
    [SerializeField]
    private GameObject m_activitiesPanel;
    [SerializeField]
    private TextLocalized m_activitiesPanelTitleText;
    /// <summary>
    /// Main toggles like this one only choose which activity's description and duration are
    /// displayed; the matching Shortcut toggle decides whether that activity is included in the
    /// filter data.
    /// </summary>
    [SerializeField]
    private UIBaseToggle m_landingToggle;
    [SerializeField]
    private UIBaseToggle m_landingShortcutToggle;
    [SerializeField]
    private UIBaseToggle m_complLandingToggle;
    [SerializeField]
    private UIBaseToggle m_complLandingShortcutToggle;
    [SerializeField]
    private UIBaseToggle m_customLandingToggle;
    [SerializeField]
    private UIBaseToggle m_customLandingShortcutToggle;
    [SerializeField]
    private UIBaseToggle m_takeOffToggle;
    [SerializeField]
    private UIBaseToggle m_takeOffShortcutToggle;
    [SerializeField]
    private UIBaseToggle m_completeTakeOffToggle;
    [SerializeField]
    private UIBaseToggle m_completeTakeOffShortcutToggle;
    [SerializeField]
    private UIBaseToggle m_customTakeOffToggle;
    [SerializeField]
    private UIBaseToggle m_customTakeOffShortcutToggle;
    [SerializeField]
    private UIBaseToggle m_customFlightToggle;
    [SerializeField]
    private UIBaseToggle m_customFlightShortcutToggle;
    [SerializeField]
    private TextLocalized m_activityDescriptionText;
    [SerializeField]
    private TextLocalized m_durationText;
    /// <summary>
    /// One slider serves all three custom activities; the selected custom toggle rebinds its
    /// listener and restores that activity's own position.
    /// </summary>
    [SerializeField]
    private Slider m_durationSlider;
    /// <summary>
    /// Maps the slider value to a fraction of the current min..max duration range in the three
    /// SliderChanged helpers.
    /// </summary>
    [SerializeField]
    private AnimationCurve m_durationCurve;
    /// <summary>
    /// Last slider position per custom activity, so switching between them restores each one's
    /// setting; each starts at 0 until its helper first runs.
    /// </summary>
    private float m_customLandingSliderValue;
    private float m_customTakeOffSliderValue;
    private float m_customFlightSliderValue;

    // Filters panel
    [Header("Filters panel")]
    [SerializeField]
    private GameObject m_filtersPanel;
    [SerializeField]
    private TextLocalized m_filterPanelTitleText;
    [SerializeField]
    private UIBaseToggle m_availableFlightsToggle;
    [SerializeField]
    private UIBaseToggle m_availableFlightsShortcutToggle;
    [SerializeField]
    private UIBaseToggle m_bookableFlightsToggle;
    [SerializeField]
    private UIBaseToggle m_bookableFlightsShortcutToggle;
    [SerializeField]
    private GameObject m_airplaneLicensesPrefab;
    [SerializeField]
    private HorizontalLayoutGroup m_airplaneLicensesContainer;
    [SerializeField]
    private ScrollRectScroller m_airplaneLicensesScroller;
    [SerializeField]
    private TextLocalized m_selectionText;
    [SerializeField]
    private TextLocalized m_filterDescriptionText;
    [SerializeField]
    private UIBaseButton m_selectAllButton;

    private int m_airplaneNumber;
    /// <summary>
    /// Indexed by airplane index: select-all, deselect-all and OnAirplaneClick all address a view
    /// by the same index they store in filtersSelectedAirplanesIdxs.
    /// </summary>
    private AirplaneLicensesItemView[] m_airplaneLicensesViews;

    // Sorting panel
    [Header("Sorting panel")]
    [SerializeField]
    private GameObject m_sortingPanel;
    [SerializeField]
    private TextLocalized m_sortingPanelTitleText;
    [SerializeField]
    private TextLocalized m_sortingDescriptionText;
    [SerializeField]
    private UIBaseToggle m_byRewardToggle;
    [SerializeField]
    private UIBaseToggle m_byDateToggle;

    // Lower buttons
    [Header("Lower buttons")]
    [SerializeField]
    private UIBaseButton m_backgroundBackButton;
    [SerializeField]
    private UIBaseButton m_backButton;
    [SerializeField]
    private UIBaseButton m_resetButton;
    [SerializeField]
    private UIBaseButton m_confirmButton;

    // Misc
    private const string NAME_PREFIX  = "Filtering";

    /// <summary>
    /// Every shortcut, sorting and airplane handler writes straight into this object, and Confirm
    /// passes this same object to the callback.
    /// </summary>
    private FlightActivityFilterData m_flightActivityFilterData;
    /// <summary>
    /// Set by Init and raised only from OnConfirmButtonPressed once all three checks pass.
    /// </summary>
    private Action<FlightActivityFilterData> FilteringDataConfirmedCbk;

    /// <summary>
    /// Range read by the SliderChanged helpers; each custom toggle overwrites it before binding its
    /// helper (30–600 for landing and flight, 10–30 for take-off), so these starting values are
    /// replaced before any slider handler runs.
    /// </summary>
    private int m_minDurationMins= 5;
    private int m_maxDurationMins = 240;



    // ----------------------------
    #region Content methods
    // ----------------------------

    public override void ContentDidLoad()
    {
        // Data must hold defaults before the Init*Panel calls below, since they seed toggle states
        // and the selection count from it.
        m_flightActivityFilterData.InitWithDefaults();

        // TURN OFF THE CONFIGURED PANELS WE SEE BEFORE ANY INITIALIZATION IS DONE!!!
        m_activitiesPanel.SetActive(false);
        m_filtersPanel.SetActive(false);
        m_sortingPanel.SetActive(false);

        // Initializing the principal 3 toggles
        m_activitiesToggle.Init(OnActivitiesToggleChanged);
        m_filtersToggle.Init(OnFiltersToggleChanged);
        m_sortingToggle.Init(OnSortingToggleChanged);

        // Setting default shown panel
        m_activitiesToggle.Toggle(true);

        // Initializing the cross-panel buttons
        m_backButton.Init(OnBackButtonPressed);
        // Tapping the background behaves exactly like the Back button.
        m_backgroundBackButton.Init(OnBackButtonPressed);
        m_resetButton.Init(OnResetButtonPressed);
        m_confirmButton.Init(OnConfirmButtonPressed);


        // Initializing the Activities panel
        m_landingToggle.Init(OnLandingToggle);
        m_complLandingToggle.Init(OnCompleteLandingToggle);
        m_customLandingToggle.Init(OnCustomLandingToggle);
        m_takeOffToggle.Init(OnTakeOffToggle);
        m_completeTakeOffToggle.Init(OnCompleteTakeOffToggle);
        m_customTakeOffToggle.Init(OnCustomTakeOffToggle);
        m_customFlightToggle.Init(OnCustomFlightToggle);

        //Initializing the Filters panel
        m_bookableFlightsToggle.Init(OnBookableFlightsToggle);
        m_availableFlightsToggle.Init(OnAvailableFlightsToggle);

        // Initializing all panels and data outputs
        InitActivitiesPanel();
        // InitActivitiesPanel, InitFilteringPanel and InitSortingPanel only read the data into
        // controls, so they are reused by RefreshPanels after Init and Reset.
        InitFilteringPanel();
        InitSortingPanel();

        LocalizeControls();
    }

    /// <summary>
    /// Only assigns localization keys; the texts themselves are resolved by the TextLocalized,
    /// toggle and button components.
    /// </summary>
    private void LocalizeControls()
    {
        m_activitiesPanelTitleText.SetKey("filter_activities_title");
        m_filterPanelTitleText.SetKey("filter_filter_title");
        m_sortingPanelTitleText.SetKey("filter_sorting_title");

        m_activitiesToggle.SetLabelKey("filter_activities");
        m_filtersToggle.SetLabelKey("filter_filters");
        m_sortingToggle.SetLabelKey("filter_sorting");

        m_backButton.SetLabelKey("filter_back");
        m_resetButton.SetLabelKey("filter_reset");
        m_confirmButton.SetLabelKey("filter_confirm");

        m_landingToggle.SetLabelKey("filter_landing");
        m_complLandingToggle.SetLabelKey("filter_completelanding");
        m_customLandingToggle.SetLabelKey("filter_customlanding");
        m_takeOffToggle.SetLabelKey("filter_takeoff");
        m_completeTakeOffToggle.SetLabelKey("filter_completetakeoff");
        m_customTakeOffToggle.SetLabelKey("filter_customtakeoff");
        m_customFlightToggle.SetLabelKey("filter_customflight");

        m_availableFlightsToggle.SetLabelKey("filter_availableflights");
        m_bookableFlightsToggle.SetLabelKey("filter_bookableflights");

        m_byRewardToggle.SetLabelKey("filter_reward");
        m_byDateToggle.SetLabelKey("filter_date");
    }

    protected override void ContentWillAppear()
    {
        // Each airplane license view is refreshed on every appearance, not just on first load.
        for (int i = 0; i < m_airplaneLicensesViews.Length; i++)
        {
            m_airplaneLicensesViews[i].Refresh();
        }
    }

    /// <summary>
    /// Call after loading to edit a specific filter set; the panels are rebuilt so the toggles show
    /// the passed data rather than the defaults.
    /// </summary>
    public void Init(FlightActivityFilterData filterData, Action<FlightActivityFilterData> OnFilteringDataConfirmed)
    {
        m_flightActivityFilterData = filterData;
        FilteringDataConfirmedCbk  = OnFilteringDataConfirmed;

        RefreshPanels();
    }

    #endregion





    // ----------------------------
    #region Callbacks
    // ----------------------------

    private void OnActivitiesToggleChanged(bool activated)
    {
        // Each upper toggle simply shows or hides its panel, so panel visibility always mirrors
        // that toggle's state.
        m_activitiesPanel.SetActive(activated);
    }

    private void OnFiltersToggleChanged(bool activated)
    {
        m_filtersPanel.SetActive(activated);
    }

    private void OnSortingToggleChanged(bool activated)
    {
        m_sortingPanel.SetActive(activated);
    }

    private void OnBackButtonPressed()
    {
        // Back hides the content without raising the confirm callback.
        Hide();
    }

    private void OnResetButtonPressed()
    {
        // Reset restores the data to defaults and then redraws every panel so the toggles match.
        m_flightActivityFilterData.InitWithDefaults();
        RefreshPanels();
    }

    private void RefreshPanels()
    {
        InitActivitiesPanel();
        InitFilteringPanel();
        InitSortingPanel();
    }

    private void OnConfirmButtonPressed()
    {
        // Checks run in a fixed order (airplanes, then activities, then filters) and only the
        // first failing one shows its popup; the callback fires only when all three pass.
        if (m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Count == 0)
        {
            uiManager.ShowPopupContentKey
            (
                UIPopupContent.Layout.INFO, "filter_popup_selectairplanetitle", "filter_popup_selectairplanemessage", "filter_popup_okbutton", null, null, null, true, true
            );
        }
        else if (AreSomeActivitiesSelected() == false)
        {
            uiManager.ShowPopupContentKey
            (
                UIPopupContent.Layout.INFO, "filter_popup_selectactivitytitle", "filter_popup_selectactivitymessage", "filter_popup_okbutton", null, null, null, true, true
            );
        }
        else if (AreSomeFilterSelected() == false)
        {
            uiManager.ShowPopupContentKey
            (
                UIPopupContent.Layout.INFO, "filter_popup_selectfiltertitle", "filter_popup_selectfilteremessage", "filter_popup_okbutton", null, null, null, true, true
            );
        }
        else
        {
            // The same data object edited by the handlers is passed to the callback given to Init.
            AppUtils.Raise(FilteringDataConfirmedCbk, m_flightActivityFilterData);
        }
    }

    private bool AreSomeActivitiesSelected()
    {
        // True when at least one of the seven activity flags is on.
        return ( m_flightActivityFilterData.activityCompleteLanding
                 || m_flightActivityFilterData.activityCompleteTakeOff
                 || m_flightActivityFilterData.activityCustomFlight
                 || m_flightActivityFilterData.activityCustomLanding
                 || m_flightActivityFilterData.activityCustomTakeOff
                 || m_flightActivityFilterData.activityLanding
                 || m_flightActivityFilterData.activityTakeOff );
    }

    private bool AreSomeFilterSelected()
    {
        // True when at least one of the two flight filters is on.
        return m_flightActivityFilterData.filtersAvailableFlights
                 || m_flightActivityFilterData.filtersBookableFlights;
    }

    private void CheckConfirmButtonValid()
    {
        // Uses the same three conditions as OnConfirmButtonPressed, so Confirm is interactable
        // exactly when pressing it would raise the callback.
        if (m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Count == 0 || AreSomeActivitiesSelected() == false || AreSomeFilterSelected() == false)
        {
            m_confirmButton.SetInteractable(false);
        }
        else
        {
            m_confirmButton.SetInteractable(true);
        }
    }

    #endregion





    // ----------------------------
    #region Activities panel
    // ----------------------------

    private void InitActivitiesPanel()
    {
        // Shortcuts
        m_customFlightShortcutToggle.Init(OnCustomFlightShortcutToggle, m_flightActivityFilterData.activityCustomFlight);
        // Each shortcut toggle is seeded with the current data value and given a handler that
        // writes changes back, keeping the toggle and the data in step after Init or Reset.
        m_customTakeOffShortcutToggle.Init(OnCustomTakeOffShortcutToggle, m_flightActivityFilterData.activityCustomTakeOff);
        m_completeTakeOffShortcutToggle.Init(OnCompleteTakeOffShortcutToggle, m_flightActivityFilterData.activityCompleteTakeOff);
        m_takeOffShortcutToggle.Init(OnTakeOffShortcutToggle, m_flightActivityFilterData.activityTakeOff);
        m_customLandingShortcutToggle.Init(OnCustomLandingShortcutToggle, m_flightActivityFilterData.activityCustomLanding);
        m_complLandingShortcutToggle.Init(OnCompleteLandingShortuctToggle, m_flightActivityFilterData.activityCompleteLanding);
        m_landingShortcutToggle.Init(OnLandingShortcutToggle, m_flightActivityFilterData.activityLanding);

    }

    private void OnLandingToggle(bool activated)
    {
        if (activated)
        {
            m_activityDescriptionText.SetKey("filter_landing_desc");
            // Fixed-length activities hide the slider and show a single duration from
            // FlightActivityUtils instead of a range.
            m_durationSlider.gameObject.SetActive(false);
            int duration = FlightActivityUtils.GetActivityTimePlayableMinute();
            m_durationText.SetText( StringExt.Format(Localization.instance.GetText("filter_activity_duration"), duration) );
        }

        CheckConfirmButtonValid();
    }

    private void OnLandingShortcutToggle(bool activated)
    {
        // The shortcut is what actually includes or excludes the activity; the main toggle handler
        // above changes no data.
        m_flightActivityFilterData.activityLanding = activated;

        CheckConfirmButtonValid();
    }

    private void OnCompleteLandingToggle(bool activated)
    {
        if (activated)
        {
            m_activityDescriptionText.SetKey("filter_completelanding_desc");
            m_durationSlider.gameObject.SetActive(false);
            int duration = FlightActivityUtils.GetActivityTimePlayableMinute();
            m_durationText.SetText( StringExt.Format(Localization.instance.GetText("filter_activity_duration"), duration) );
        }

        CheckConfirmButtonValid();
    }

    private void OnCompleteLandingShortuctToggle(bool activated)
    {
        m_flightActivityFilterData.activityCompleteLanding = activated;

        CheckConfirmButtonValid();
    }

    private void OnCustomLandingToggle(bool activated)
    {
        if (activated)
        {
            m_activityDescriptionText.SetKey("filter_customlanding_desc");
            m_durationSlider.gameObject.SetActive(true);

            // The range must be set before the listener is bound and called, because the helper
            // reads these shared fields to compute the maximum.
            m_minDurationMins = 30;
            m_maxDurationMins = 600;

            // Clearing listeners first ensures only this activity's helper writes to the data;
            // otherwise moving the slider would also update a previously shown custom activity.
            m_durationSlider.onValueChanged.RemoveAllListeners();
            m_durationSlider.onValueChanged.AddListener(CustomLandingMaxDurationSliderChanged);
            // Setting value fires onValueChanged only when it actually changes, so the explicit
            // call below still refreshes the text and data when the stored position equals the
            // current one.
            m_durationSlider.value = m_customLandingSliderValue;

            CustomLandingMaxDurationSliderChanged( m_customLandingSliderValue );

            // MAKE THE SLIDER INTERACTABLE ONLY IF THE LANDING SHORTCUT IS SET TO ON!!!!!!
            m_durationSlider.interactable = m_flightActivityFilterData.activityCustomLanding;
        }

        CheckConfirmButtonValid();
    }

    private void OnCustomLandingShortcutToggle(bool activated)
    {
        m_flightActivityFilterData.activityCustomLanding = activated;

        // The slider belongs to this activity only while its main toggle is selected; otherwise
        // another activity (or none) owns it and its interactable state is left alone.
        if (m_customLandingToggle.isSelected)
        {
            // MAKE THE SLIDER INTERACTABLE ONLY IF THE LANDING SHORTCUT IS SET TO ON!!!!!!
            m_durationSlider.interactable = m_flightActivityFilterData.activityCustomLanding;
        }

        CheckConfirmButtonValid();
    }

    private void OnTakeOffToggle(bool activated)
    {
        if (activated)
        {
            m_activityDescriptionText.SetKey("filter_takeoff_desc");
            m_durationSlider.gameObject.SetActive(false);
            int duration = FlightActivityUtils.GetActivityTimePlayableMinute();
            m_durationText.SetText( StringExt.Format(Localization.instance.GetText("filter_activity_duration"), duration) );
        }

        CheckConfirmButtonValid();
    }

    private void OnTakeOffShortcutToggle(bool activated)
    {
        m_flightActivityFilterData.activityTakeOff = activated;

        CheckConfirmButtonValid();
    }

    private void OnCompleteTakeOffToggle(bool activated)
    {
        if (activated)
        {
            m_activityDescriptionText.SetKey("filter_completetakeoff_desc");
            m_durationSlider.gameObject.SetActive(false);
            int duration = FlightActivityUtils.GetActivityTimePlayableMinute();
            m_durationText.SetText( StringExt.Format(Localization.instance.GetText("filter_activity_duration"), duration) );
        }

        CheckConfirmButtonValid();
    }

    private void OnCompleteTakeOffShortcutToggle(bool activated)
    {
        m_flightActivityFilterData.activityCompleteTakeOff = activated;

        CheckConfirmButtonValid();
    }

    private void OnCustomTakeOffToggle(bool activated)
    {
        if (activated)
        {
            m_activityDescriptionText.SetKey("filter_customtakeoff_desc");
            m_durationSlider.gameObject.SetActive(true);

            // Take-off uses a much shorter range: with a curve value of 0.5 the maximum is 10 +
            // (int)(0.5 * 20) = 20 minutes.
            m_minDurationMins = 10;
            m_maxDurationMins = 30;

            m_durationSlider.onValueChanged.RemoveAllListeners();
            m_durationSlider.onValueChanged.AddListener(CustomTakeOffMaxDurationSliderChanged);
            m_durationSlider.value = m_customTakeOffSliderValue;

            CustomTakeOffMaxDurationSliderChanged( m_customTakeOffSliderValue );

            // MAKE THE SLIDER INTERACTABLE ONLY IF THE TAKEOFF SHORTCUT IS SET TO ON!!!!!!
            m_durationSlider.interactable = m_flightActivityFilterData.activityCustomTakeOff;
        }

        CheckConfirmButtonValid();
    }

    private void OnCustomTakeOffShortcutToggle(bool activated)
    {
        m_flightActivityFilterData.activityCustomTakeOff = activated;

        if (m_customTakeOffToggle.isSelected)
        {
            // MAKE THE SLIDER INTERACTABLE ONLY IF THE TAKEOFF SHORTCUT IS SET TO ON!!!!!!
            m_durationSlider.interactable = m_flightActivityFilterData.activityCustomTakeOff;
        }

        CheckConfirmButtonValid();
    }

    private void OnCustomFlightToggle(bool activated)
    {
        if (activated)
        {
            m_activityDescriptionText.SetKey("filter_customflight_desc");
            m_durationSlider.gameObject.SetActive(true);

            m_minDurationMins = 30;
            m_maxDurationMins = 600;

            m_durationSlider.onValueChanged.RemoveAllListeners();
            m_durationSlider.onValueChanged.AddListener(CustomFlightMaxDurationSliderChanged);
            m_durationSlider.value = m_customFlightSliderValue;

            CustomFlightMaxDurationSliderChanged( m_customFlightSliderValue );

            // MAKE THE SLIDER INTERACTABLE ONLY IF THE FLIGHT SHORTCUT IS SET TO ON!!!!!!
            m_durationSlider.interactable = m_flightActivityFilterData.activityCustomFlight;
        }

        CheckConfirmButtonValid();
    }

    private void OnCustomFlightShortcutToggle(bool activated)
    {
        m_flightActivityFilterData.activityCustomFlight = activated;

        if (m_customFlightToggle.isSelected)
        {
            // MAKE THE SLIDER INTERACTABLE ONLY IF THE FLIGHT SHORTCUT IS SET TO ON!!!!!!
            m_durationSlider.interactable = m_flightActivityFilterData.activityCustomFlight;
        }

        CheckConfirmButtonValid();
    }

    #endregion





    // ----------------------------
    #region Filtering panel
    // ----------------------------

    private void InitFilteringPanel()
    {
        // Select all button
        m_selectAllButton.Init(OnSelectAllClick);
        // Initialising always shows the select-all mode, even if airplanes are already selected.
        m_selectAllButton.SetLabelKey("filter_selectall");
        // The count text gets two arguments: the number of selected airplanes and the total number
        // of airplanes in the dataset.
        m_selectionText.SetText( StringExt.Format(Localization.instance.GetText("filter_airplane_selection_count"), m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Count, appContext.serverPlayFab.datasets.airplanesData.Count) );

        // Shortcuts
        m_bookableFlightsShortcutToggle.Init(OnBookableFlightsShortcutToggle, m_flightActivityFilterData.filtersBookableFlights);
        m_availableFlightsShortcutToggle.Init(OnAvailableFlightsShortcutToggle, m_flightActivityFilterData.filtersAvailableFlights);
    }

    private void OnSelectAllClick()
    {
        // Clearing first stops indexes that were already selected from being added twice.
        m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Clear();

        // Only the player's available airplanes are selected, so the count can be below the
        // dataset total shown next to it.
        List<int> idxs = appContext.serverPlayFab.playerData.GetAvailableAirplaneIndexes();
        for (int i = 0; i < idxs.Count; i++)
        {
            int airplaneIdx = idxs[i];
            m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Add(airplaneIdx);
            // The airplane index doubles as the index into m_airplaneLicensesViews.
            m_airplaneLicensesViews[airplaneIdx].SetGraphicSelection(true);
        }

        m_selectionText.SetText( StringExt.Format(Localization.instance.GetText("filter_airplane_selection_count"), m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Count, appContext.serverPlayFab.datasets.airplanesData.Count) );
        // The same button is reinitialised as deselect-all with a matching label;
        // OnDelesectAllClick switches it back.
        m_selectAllButton.Init(OnDelesectAllClick);
        m_selectAllButton.SetLabelKey("filter_deselectall");

        CheckConfirmButtonValid();
    }

    private void OnDelesectAllClick()
    {
        m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Clear();

        // Every view is unmarked, including airplanes that select-all never touched.
        for (int i = 0; i < m_airplaneLicensesViews.Length; i++)
        {
            m_airplaneLicensesViews[i].SetGraphicSelection(false);
        }

        m_selectionText.SetText( StringExt.Format(Localization.instance.GetText("filter_airplane_selection_count"), m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Count, appContext.serverPlayFab.datasets.airplanesData.Count) );
        m_selectAllButton.Init(OnSelectAllClick);
        m_selectAllButton.SetLabelKey("filter_selectall");

        CheckConfirmButtonValid();
    }

    private void OnAirplaneClick(int airplaneIdx)
    {
        // Toggles membership: an index is added only when absent, so this path never creates
        // duplicates, and the view's graphic follows the list.
        if (m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Contains(airplaneIdx))
        {
            m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Remove(airplaneIdx);
            m_airplaneLicensesViews[airplaneIdx].SetGraphicSelection(false);
        }
        else
        {
            m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Add(airplaneIdx);
            m_airplaneLicensesViews[airplaneIdx].SetGraphicSelection(true);
        }

        m_selectionText.SetText( StringExt.Format(Localization.instance.GetText("filter_airplane_selection_count"), m_flightActivityFilterData.filtersSelectedAirplanesIdxs.Count, appContext.serverPlayFab.datasets.airplanesData.Count) );

        CheckConfirmButtonValid();
    }

    private void OnAvailableFlightsToggle(bool activated)
    {
        // Only updates the description; inclusion of the filter is set by the shortcut toggle.
        if (activated)
        {
            m_filterDescriptionText.SetKey("filter_availableflights_desc");
        }
    }

    private void OnAvailableFlightsShortcutToggle(bool activated)
    {
        m_flightActivityFilterData.filtersAvailableFlights = activated;

        CheckConfirmButtonValid();
    }

    private void OnBookableFlightsToggle(bool activated)
    {
        if (activated)
        {
            m_filterDescriptionText.SetKey("filter_bookableflights_desc");
        }

        CheckConfirmButtonValid();
    }

    private void OnBookableFlightsShortcutToggle(bool activated)
    {
        m_flightActivityFilterData.filtersBookableFlights = activated;

        CheckConfirmButtonValid();
    }

    #endregion






    // ----------------------------
    #region Sorting panel
    // ----------------------------

    private void InitSortingPanel()
    {
        // Each sorting toggle starts on only if the data's sorting matches it; with any other
        // value both start off.
        m_byRewardToggle.Init(OnByRewardToggle, m_flightActivityFilterData.sorting == FlightActivityFilterDataSorting.REWARD);
        m_byDateToggle.Init(OnByDateToggle, m_flightActivityFilterData.sorting == FlightActivityFilterDataSorting.DATE);
    }

    private void OnByRewardToggle(bool activated)
    {
        // Only activation writes, so switching to Date leaves the Reward toggle's deactivation
        // with no effect and the Date handler sets DATE.
        if (activated)
        {
            m_sortingDescriptionText.SetKey("filter_rewarddescription");
            m_flightActivityFilterData.sorting = FlightActivityFilterDataSorting.REWARD;
        }
    }

    private void OnByDateToggle(bool activated)
    {
        if (activated)
        {
            m_sortingDescriptionText.SetKey("filter_datedescription");
            m_flightActivityFilterData.sorting = FlightActivityFilterDataSorting.DATE;
        }
    }

    #endregion





    // ----------------------------
    #region Helpers
    // ----------------------------

    private void CustomLandingMaxDurationSliderChanged(float normalizedVal)
    {
        // Maximum = min + curve(value) × (max − min), truncated to whole minutes; with the landing
        // range 30–600 and a curve value of 0.5 that is 30 + (int)(0.5 * 570) = 315, and 0.999
        // gives 30 + 569 = 599.
        int maxValMins = m_minDurationMins + (int) (m_durationCurve.Evaluate( normalizedVal ) * (m_maxDurationMins - m_minDurationMins));
        m_durationText.SetText( StringExt.Format(Localization.instance.GetText("filter_activity_duration_range"), m_minDurationMins, maxValMins) );
        m_flightActivityFilterData.activityCustomLandingMaxDurationMins = maxValMins;
        // Storing the raw slider value lets OnCustomLandingToggle restore this position when the
        // activity is shown again.
        m_customLandingSliderValue = normalizedVal;
    }

    private void CustomTakeOffMaxDurationSliderChanged(float normalizedVal)
    {
        // Same mapping as the landing helper, but it reads whatever range OnCustomTakeOffToggle
        // last set and writes only the take-off maximum.
        int maxValMins = m_minDurationMins + (int) (m_durationCurve.Evaluate( normalizedVal ) * (m_maxDurationMins - m_minDurationMins));
        m_durationText.SetText( StringExt.Format(Localization.instance.GetText("filter_activity_duration_range"), m_minDurationMins, maxValMins) );
        m_flightActivityFilterData.activityCustomTakeOffMaxDurationMins = maxValMins;
        m_customTakeOffSliderValue = normalizedVal;
    }

    private void CustomFlightMaxDurationSliderChanged(float normalizedVal)
    {
        // Same mapping again, writing only the custom flight maximum and remembering its own
        // slider position.
        int maxValMins = m_minDurationMins + (int) (m_durationCurve.Evaluate( normalizedVal ) * (m_maxDurationMins - m_minDurationMins));
        m_durationText.SetText( StringExt.Format(Localization.instance.GetText("filter_activity_duration_range"), m_minDurationMins, maxValMins) );
        m_flightActivityFilterData.activityCustomFlightMaxDurationMins = maxValMins;
        m_customFlightSliderValue = normalizedVal;
    }

    #endregion
}
