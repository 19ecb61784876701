/*
 * Shows a technical-spec panel for one airplane with four speeds (Vr, Vref, Vlo, Vs) converted to
 * knots for display. Init must be called first, since appearing and going back both read the
 * airplane it stores. Leaving by the background button, the top-menu back button or system back
 * navigation takes the same path: it logs an exit event, hides this panel and shows
 * LicensesContent immediately.
 */
using UnityEngine;

public class AirplaneInfoContent : UIContent
{
    [SerializeField] UIBaseButton m_backgroundButton;
    [SerializeField] TextLocalized m_titleText;
    [SerializeField] TextLocalized m_descriptionText;

    [SerializeField] TextLocalized m_descriptionVrTitle;
    [SerializeField] TextLocalized m_descriptionVrText;
    [SerializeField] TextLocalized m_VrValue;
    [SerializeField] TextLocalized m_descriptionVrefTitle;
    [SerializeField] TextLocalized m_descriptionVrefText;
    [SerializeField] TextLocalized m_VrefValue;
    [SerializeField] TextLocalized m_descriptionVloTitle;
    [SerializeField] TextLocalized m_descriptionVloText;
    [SerializeField] TextLocalized m_VloValue;
    [SerializeField] TextLocalized m_descriptionVsTitle;
    [SerializeField] TextLocalized m_descriptionVsText;
    [SerializeField] TextLocalized m_VsValue;

    TopMenuContent m_topMenuContent;
    LicensesContent m_licensesContent;    

    AirplaneData m_airplane;

    public override void ContentDidLoad()
    {
        base.ContentDidLoad();
        m_backgroundButton.Init(OnBackButtonPressed);
        m_descriptionVrTitle.SetKey("hangar_techspec_vr_title");        
        m_descriptionVrText.SetKey("hangar_techspec_vr_desc");
        m_descriptionVrefTitle.SetKey("hangar_techspec_vref_title");        
        m_descriptionVrefText.SetKey("hangar_techspec_vref_desc");
        m_descriptionVloTitle.SetKey("hangar_techspec_vlo_title");        
        m_descriptionVloText.SetKey("hangar_techspec_vlo_desc");
        m_descriptionVsTitle.SetKey("hangar_techspec_vs_title");        
        m_descriptionVsText.SetKey("hangar_techspec_vs_desc");

        m_topMenuContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<TopMenuContent>(UIContentName.TopMenuContent, appContext);
        m_licensesContent = uiManager.GetContentByName(UIContentName.LicensesContent) as LicensesContent;
        m_titleText.SetKey("hangar_techspec_title");
        m_descriptionText.SetKey("hangar_techspec_desc");
    }

    protected override void ContentWillAppear()
    {
        base.ContentWillAppear();
        RAnalytics.DesignEvents("HANGARDETAIL", "PlaneSpeedInfo", m_airplane.AirplaneID, GAEvents.PlayerLevel);
    }

    /// <summary>
    /// System back uses the same handler as the buttons and returns true.
    /// </summary>
    public override bool ContentBackNavigation()
    {
        OnBackButtonPressed();
        return true;
    }

    void OnBackButtonPressed()
    {
        RAnalytics.DesignEvents("HANGARDETAIL", "PlaneSpeedInfoExit", m_airplane.AirplaneID, GAEvents.PlayerLevel);
        Hide();
        m_licensesContent.ShowImmediately();
    }

    public void Init(AirplaneData airplane)
    {
        m_airplane = airplane;
        RW_Aircraft aircraft = m_airplane.AircraftData;

        m_topMenuContent.SetBackButton(OnBackButtonPressed);

        // Dividing by 0.514444 converts metres per second to knots, and N0 rounds to a whole
        // number: 70 / 0.514444 ≈ 136.07, shown as "136 kn".
        m_VrValue.SetText(StringExt.Format("{0:N0} kn", aircraft.takeoffSpeed / 0.514444f));
        m_VrefValue.SetText(StringExt.Format("{0:N0} kn", aircraft.landingSpeed / 0.514444f));
        m_VloValue.SetText(StringExt.Format("{0:N0} kn", aircraft.VLO / 0.514444f));
        m_VsValue.SetText(StringExt.Format("{0:N0} kn", aircraft.VSClean / 0.514444f));
    }
}
