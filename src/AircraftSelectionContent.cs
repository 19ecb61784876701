/*
 * Builds a scrollable row of airplane item views from the airplane dataset and lets the player
 * pick the airplane used by the flight list. Picking an airplane that is not purchasable writes it
 * into the static RW_Main selection fields and invokes the selection callback. The panel then
 * hides only when that airplane's current license is neither in progress nor at exam. Picking any
 * other airplane opens LicensesContent for it instead. Init must run before the panel appears,
 * because ContentWillAppear indexes the item list that Init fills. Static fields carry the scroll
 * position across an unload and reload.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

public class AircraftSelectionContent : UIContent
{
    [SerializeField] private UIBaseButton m_ExitButton;
        
    [SerializeField] private UIBaseButton m_hangarButton;
    
    [SerializeField] private GameObject m_aircraftItemContainer;

    [SerializeField] private GameObject m_aircraftMenuItemPrefab;

    [SerializeField] private ScrollRect m_scrollRect;

#pragma warning disable 0649
    [SerializeField] private UIMonoAnimatorScheduler m_AnimatorScheduler;
#pragma warning restore 0649

    private List<AirplaneData> m_airplaneData;
    private List<AirplaneLicensesItemView> m_aircraftItems = null;

    private SelectableItemView m_selectedView;

    private Action SelectionChanged;
    private Action HangarClicked;

    const string NAME_PREFIX = "Selection";
    
    /// <summary>
    /// Scroll state kept across instances. The Setted flag starts true, meaning nothing is pending.
    /// ContentWillUnload saves the position and clears the flag, but only after a show. The next
    /// ContentWillAppear then restores the position once.
    /// </summary>
    private static Vector2 MenuExitScrollPos = Vector2.zero;
    private static bool MenuExitScrollPosSetted = true;
    private static bool HasBeenShown = false;

    public override void ContentDidLoad()
    {        
        m_airplaneData = this.appContext.serverPlayFab.datasets.airplanesData;
        m_ExitButton.Init(Exit);
        m_hangarButton.Init(GoToHangar);

        if (this.appContext.serverPlayFab.isTutorial)
        {
            // Removing before adding keeps a single subscription if ContentDidLoad runs more than
            // once.
            ServerPlayFab.InitializationSuccess -= TutorialEndRefresh;
            ServerPlayFab.InitializationSuccess += TutorialEndRefresh;
        }
    }

    public void Init(Timer timer, Action onSelectionChangeCBK, Action onHangarCBK)
    {
        this.SelectionChanged = onSelectionChangeCBK;
        this.HangarClicked = onHangarCBK;

        m_airplaneData = this.appContext.serverPlayFab.datasets.airplanesData;
        m_aircraftItems = new List<AirplaneLicensesItemView>();

        // Views are created in dataset order, so list position matches dataset position.
        foreach (var data in m_airplaneData)
        {
            var container = Instantiate(m_aircraftMenuItemPrefab, m_aircraftItemContainer.transform, false);
            AirplaneLicensesItemView view = container.GetComponent<AirplaneLicensesItemView>();
            view.Init(NAME_PREFIX, atlas, HandleAircraftItemClick, timer, data.AirplaneID, true, HandleAirplaneStatusClick);
            
            m_aircraftItems.Add(view);
        }       

        // Relies on the flight-list airplane's Index matching its position in airplanesData, since
        // the item list is built in that order.
        m_selectedView = m_aircraftItems[RW_Main.FlightlistAirplane.Index];
        m_selectedView.SetGraphicSelection(true);
        
        m_ExitButton.SetLabelString(GetAirplaneStatusString());       
        
            
    }
    
    private void TutorialEndRefresh(){
        ServerPlayFab.InitializationSuccess -= TutorialEndRefresh;

        // Deactivating and reactivating the scroll view makes its children run their disable and
        // enable handlers again after tutorial initialization succeeds.
        if(m_scrollRect != null){
            m_scrollRect.gameObject.SetActive(false);
            m_scrollRect.gameObject.SetActive(true);            
        }
            
    }

    protected override void ContentWillAppear()
    {
        LicenseAPI.LicenseCompleted -= Refresh;
        LicenseAPI.LicenseCompleted += Refresh;

        HasBeenShown = true;

        if (!MenuExitScrollPosSetted)
        {
            m_scrollRect.content.anchoredPosition = MenuExitScrollPos;
            MenuExitScrollPosSetted = true;
        }
        
        // SelectItem clears the previous highlight before marking the current flight-list
        // airplane.
        SelectItem( m_aircraftItems[RW_Main.FlightlistAirplane.Index] );
        CenterOnItem(m_selectedView.transform);        
        m_ExitButton.SetLabelString(GetAirplaneStatusString());

        Refresh();

        // The first sibling is drawn before, and therefore beneath, later siblings under the same
        // parent.
        this.transform.SetAsFirstSibling();

        m_AnimatorScheduler.StartAnimations();
    }

    protected override void ContentWillDisappear()
    {
        base.ContentWillDisappear();
        // The panel stops refreshing item views on license completion while it is hidden.
        LicenseAPI.LicenseCompleted -= Refresh;
    }

    protected override void ContentWillUnload()
    {
        if (HasBeenShown)
        {
            MenuExitScrollPos = m_scrollRect.content.anchoredPosition;
            MenuExitScrollPosSetted = false;
            HasBeenShown = false;
        }
    }

    void SelectItem(SelectableItemView itemToSelect)
    {
        if(m_selectedView != null){
            m_selectedView.SetGraphicSelection(false);
        }

        m_selectedView = itemToSelect;
        m_selectedView.SetGraphicSelection(true);
    }

    public void CenterOnItem(Transform target)
    {
        // Forces the layout to update so the positions read below reflect the current frame.
        Canvas.ForceUpdateCanvases();
        var viewportLocalPosition = m_scrollRect.transform.InverseTransformPoint(m_scrollRect.content.position);
        var childLocalPosition = m_scrollRect.transform.InverseTransformPoint(target.position);
        // Moves the content horizontally by the target's offset from the content's origin and
        // keeps the vertical scroll. For example, with the content at x 0 and the child at x 300
        // in viewport space, x becomes -300, bringing the child to where the content origin was.
        var result = new Vector2(
            viewportLocalPosition.x - childLocalPosition.x,            
            m_scrollRect.content.anchoredPosition.y                       
            );
        m_scrollRect.content.anchoredPosition = result;
    }

    public void Refresh()
    {
        for (int i = 0; i < m_aircraftItems.Count; i++)            
        {
            var view = m_aircraftItems[i];            
            view.Refresh();
        }
    }

    void Exit()
    {
        // The button does nothing while the license is in progress or at exam. Its label shows
        // that status instead.
        if (AirplaneLicenseCompleted())
        {           
            Hide();
        }            
    }

    void GoToHangar(){        
        Hide();
        HangarClicked.InvokeSafe();        
    }

    public void HandleAircraftItemClick(string aircraftID)
    {
        var item = m_aircraftItems.FirstOrDefault(a => a.m_airplaneID == aircraftID);

        // A non-purchasable airplane counts as already available. It replaces the global selection
        // and clears the airport and the all-airplanes and grinds filters.
        if (item != null && !item.m_airplaneData.IsPurchasable())
        {
            RW_Main.Airport = null;
            RW_Main.FlightlistAirplane = item.m_airplaneData;
            RW_Main.FlightlistAllAirplanes = false;
            RW_Main.FlightlistOnlyShowGrinds = false;

            SelectItem(item);
            SelectionChanged.InvokeSafe();
            m_ExitButton.SetLabelString(GetAirplaneStatusString());         

            if (AirplaneLicenseCompleted())
            {
                Hide();
            }
        }
        else
        {
            HandleObtainAirplane(item.m_airplaneData);
        }

    }

    /// <summary>
    /// Returns an empty string for every status other than EXAM and IN_PROGRESS, which leaves the
    /// exit label blank.
    /// </summary>
    string GetAirplaneStatusString()
    {
        string resultText = string.Empty;
        LicenseData.LicenseStatus licenseStatus = AirplaneLicenseStatus();
        
        if (licenseStatus == LicenseData.LicenseStatus.EXAM)
        {
            resultText = Localization.Get("aircrafts_license_uncompleted");               
        }
        else if (licenseStatus == LicenseData.LicenseStatus.IN_PROGRESS)
        {
            resultText = Localization.Get("aircrafts_license_progress");               
        }

        return resultText;
    }

    void HandleObtainAirplane(AirplaneData airplane)
    {
        // Logs an analytics event before sending the player to the license page for the airplane.
        RAnalytics.DesignEvents("MAP", "HangarNewPlane", airplane.AirplaneID, GAEvents.PlayerLevel, null);
        HandleAirplaneStatusClick(airplane);
    }

    void HandleAirplaneStatusClick(AirplaneData airplane)
    {        
        uiManager.HideAllContents();
        LicensesContent licenseContent = uiManager.GetContentByName(UIContentName.LicensesContent) as LicensesContent;
        // Back from the license page leads to the world map, not to this panel.
        licenseContent.SetPreviousPage(uiManager.GetContentByName(UIContentName.WorldMapContent));
        licenseContent.SetData(airplane.AirplaneID);
        licenseContent.Show();
    }

    private LicenseData.LicenseStatus AirplaneLicenseStatus()
    {
        // Stays LOCKED when no airplane is selected or the airplane has no licenses.
        LicenseData.LicenseStatus licenseStatus = LicenseData.LicenseStatus.LOCKED;

        AirplaneData airplane = RW_Main.FlightlistAirplane;        
        
        if (airplane != null)
        {
            int licenseIndex = appContext.serverPlayFab.playerData.GetLastLicenseCompletedIndex(airplane.AirplaneID);
            var licenses = ApplicationContext.current.serverPlayFab.datasets.GetLicensesOfAirplane(airplane.AirplaneID);                        
            if ( licenses != null && licenses.Count > 0 )
            {
                // Takes the license after the last completed one, clamped to the final license.
                // With 3 licenses: a completed index of 0 gives licenses[1], 2 gives min(3,2)=2,
                // and -1 gives licenses[0].
                LicenseData license = licenses[Mathf.Min(licenseIndex + 1, licenses.Count-1)];
                licenseStatus = license.GetLicenseStatus();
            }
        }

        return licenseStatus;
    }

    /// <summary>
    /// Uses the same next-license lookup as AirplaneLicenseStatus. It returns true for every status
    /// except IN_PROGRESS and EXAM, including LOCKED.
    /// </summary>
    private bool AirplaneLicenseCompleted()
    {
        AirplaneData airplane = RW_Main.FlightlistAirplane;
        int licenseIndex = appContext.serverPlayFab.playerData.GetLastLicenseCompletedIndex(airplane.AirplaneID);
        var licenses = ApplicationContext.current.serverPlayFab.datasets.GetLicensesOfAirplane(airplane.AirplaneID);

        LicenseData license = licenses[Mathf.Min(licenseIndex+1,licenses.Count-1)];
        LicenseData.LicenseStatus licenseStatus = license.GetLicenseStatus();


        return  licenseStatus != LicenseData.LicenseStatus.IN_PROGRESS && licenseStatus != LicenseData.LicenseStatus.EXAM;
    }
}
