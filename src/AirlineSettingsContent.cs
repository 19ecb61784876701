/*
 * Lets the player edit the airline's name and the colours of three aircraft parts while the hangar
 * scene shows an aircraft. Red, green and blue sliders, each with ±1 buttons, edit whichever part
 * m_partIndex points at. Each change is written straight into m_userAirlineData, and the hangar
 * manager is asked to recolour the aircraft. A copy taken at load serves as the baseline. On back,
 * the colours are compared with it, and only a difference triggers the upload and the write into
 * player data. Name edits arrive through the PlayerNameChanged event, and leaving the page hides
 * the hangar and shows the previous page, or Home.
 */
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AirlineSettingsContent : UIContent 
{
    const string NAME_PREFIX = "Airline";
    
    [SerializeField] TextLocalized m_airlineName;
    [SerializeField] private UIBaseButton m_airlineNameEdit;

    private TopMenuContent m_topMenuContent;

    [SerializeField] private UIToggleGroup m_aircraftPartToggleGroup;
    [SerializeField] private UIBaseToggle m_part1Toggle;
    [SerializeField] private UIBaseToggle m_part2Toggle;
    [SerializeField] private UIBaseToggle m_part3Toggle;
    [SerializeField] TextLocalized m_aircraftPartSelectionTextLocalized;
    [SerializeField] private Slider m_redColorSlider;
    [SerializeField] private Text m_redColorText;
    [SerializeField] private UIBaseButton m_redMinusButton;
    [SerializeField] private UIBaseButton m_redPlusButton;
    [SerializeField] private Slider m_greenColorSlider;
    [SerializeField] private Text m_greenColorText;
    [SerializeField] private UIBaseButton m_greenMinusButton;
    [SerializeField] private UIBaseButton m_greenPlusButton;
    [SerializeField] private Slider m_blueColorSlider;
    [SerializeField] private Text m_blueColorText;
    [SerializeField] private UIBaseButton m_blueMinusButton;
    [SerializeField] private UIBaseButton m_bluePlusButton;

    private HangarManager m_hangarManager = null;
    /// <summary>
    /// Selects which colour (1, 2 or 3) the slider handlers write into. The three part toggles set
    /// it.
    /// </summary>
    private int m_partIndex = 1;
    private UserAirlineData m_userAirlineData = null;
    /// <summary>
    /// Baseline used by OnBackButtonPressed to detect colour edits. It is replaced after every
    /// detected change.
    /// </summary>
    private UserAirlineData m_airlineBackup = null;
    private bool m_airlineChanged = false;

    private UIContent m_previousPage = null;

    public override void ContentDidLoad()
    {
        base.ContentDidLoad();

        // A path lookup finds only active objects. The root-object scan by name also finds a
        // hangar that starts inactive.
        GameObject hangarObj = GameObject.Find("/Hangar");
        if (hangarObj == null)
        {
            var rootGOs = SceneManager.GetActiveScene().GetRootGameObjects().ToList();
            hangarObj = rootGOs.Find(g => g.name == "Hangar");
        }
        hangarObj.SetActive(false);

        m_hangarManager = hangarObj.GetComponent<HangarManager>();
        m_hangarManager.Hide();

        m_topMenuContent = uiManager.GetContentByName(UIContentName.TopMenuContent) as TopMenuContent;

        m_userAirlineData = appContext.serverPlayFab.playerData.userAirlineData;
        if (m_userAirlineData == null) 
        {
            // Gives the page a fresh object to edit when the player has no airline data yet.
            m_userAirlineData = new UserAirlineData();
        }
        m_airlineBackup = new UserAirlineData(m_userAirlineData);

        // Each toggle sets m_partIndex before SetPartColor. Setting the sliders fires their change
        // handlers, which write into the part m_partIndex names.
        m_part1Toggle.Init((bool selected) =>
        {
            m_partIndex = 1;
            SetPartColor(m_userAirlineData.Color1);
        }, true, null);
        m_part2Toggle.Init((bool selected) =>
        {
            m_partIndex = 2;
            SetPartColor(m_userAirlineData.Color2);
        }, false, null);
        m_part3Toggle.Init((bool selected) =>
        {
            m_partIndex = 3;
            SetPartColor(m_userAirlineData.Color3);
        }, false, null);

        m_aircraftPartSelectionTextLocalized.SetKey("airline_settings_select_part");

        m_redColorSlider.onValueChanged.AddListener(OnRedColorChanged);
        m_greenColorSlider.onValueChanged.AddListener(OnGreenColorChanged);
        m_blueColorSlider.onValueChanged.AddListener(OnBlueColorChanged);

        // Steps one unit and clamps to the slider range, so minus at the minimum leaves the value
        // unchanged. Setting value fires the same handler as dragging.
        m_redMinusButton.onClick.AddListener(() => { m_redColorSlider.value = Mathf.Clamp(m_redColorSlider.value - 1f, m_redColorSlider.minValue, m_redColorSlider.maxValue); });
        m_redPlusButton.onClick.AddListener(() => { m_redColorSlider.value = Mathf.Clamp(m_redColorSlider.value + 1f, m_redColorSlider.minValue, m_redColorSlider.maxValue); });
        m_greenMinusButton.onClick.AddListener(() => { m_greenColorSlider.value = Mathf.Clamp(m_greenColorSlider.value - 1f, m_greenColorSlider.minValue, m_greenColorSlider.maxValue); });
        m_greenPlusButton.onClick.AddListener(() => { m_greenColorSlider.value = Mathf.Clamp(m_greenColorSlider.value + 1f, m_greenColorSlider.minValue, m_greenColorSlider.maxValue); });
        m_blueMinusButton.onClick.AddListener(() => { m_blueColorSlider.value = Mathf.Clamp(m_blueColorSlider.value - 1f, m_blueColorSlider.minValue, m_blueColorSlider.maxValue); });
        m_bluePlusButton.onClick.AddListener(() => { m_blueColorSlider.value = Mathf.Clamp(m_blueColorSlider.value + 1f, m_blueColorSlider.minValue, m_blueColorSlider.maxValue); });

        PlayerUtilsAPI.PlayerNameChanged -= OnNameEdited;
        PlayerUtilsAPI.PlayerNameChanged += OnNameEdited;

        // The edit button is shown and wired only while the player data allows a display-name
        // change.
        m_airlineNameEdit.gameObject.SetActive(appContext.serverPlayFab.playerData.CanChangeDisplayName);
        if (appContext.serverPlayFab.playerData.CanChangeDisplayName)
        {
            m_airlineNameEdit.Init(OnEditNameButtonPressed);
        }

        m_partIndex = 1;
        SetPartColor(m_userAirlineData.Color1);        
    }

    public void SetPreviousPage(UIContent pageForBack) 
    {
        m_previousPage = pageForBack; 
    }

    protected override void ContentWillUnload()
    {
        PlayerUtilsAPI.PlayerNameChanged -= OnNameEdited;
        m_hangarManager.Dispose();
    }

    protected override void ContentWillAppear()
    {
        base.ContentWillAppear();

        // The analytics source is "Home" unless SetPreviousPage supplied a page, because
        // ReturnToPreviousPage clears m_previousPage after each use.
        var from = m_previousPage == null ? "Home" : "Profile";
        RAnalytics.DesignEvents("PROFILE", "CustomizeFrom", from, GAEvents.PlayerLevel);

        m_topMenuContent.SetPageInfoKey("hangar_title_airline_settings");
        m_topMenuContent.SetBackButton(OnBackButtonPressed);
        m_topMenuContent.Show();

        m_hangarManager.Init(this.appContext.serverPlayFab.datasets.airplanesData, true);
        m_hangarManager.Show();

        // Clamps to 0 so a negative last-available index still shows the first aircraft.
        int lastAvailableAirplaneIndex = Mathf.Max(0, appContext.serverPlayFab.playerData.GetLastAvailableAirplaneIndex());
        m_hangarManager.ShowAircraft(lastAvailableAirplaneIndex);

        m_airlineName.text = m_userAirlineData.DisplayName;
        // Reset on each appearance. OnBackButtonPressed only sets it after finding a colour
        // difference.
        m_airlineChanged = false;
    }

    void OnEditNameButtonPressed()
    {
        EditNameContent editNameContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<EditNameContent>(UIContentName.EditNameContent);
        editNameContent.Show();   
    }

    private void OnNameEdited(string newName)
    {
        // Re-evaluated after an edit, since permission to change the name may differ once a name
        // is set.
        m_airlineNameEdit.gameObject.SetActive(appContext.serverPlayFab.playerData.CanChangeDisplayName);
        m_userAirlineData.Name = newName;
        m_airlineName.text = m_userAirlineData.DisplayName;

    }

    void OnBackButtonPressed() 
    {
        // Colour edits are detected by comparing with the baseline, not by tracking slider events.
        // Name changes alone do not set m_airlineChanged here.
        if (!m_userAirlineData.CompareColors(m_airlineBackup))
        {
            m_airlineBackup = new UserAirlineData(m_userAirlineData);
            m_airlineChanged = true;
        }

        if (m_airlineChanged)
        {
            RAnalytics.DesignEvents("PROFILE", "Change", GAEvents.PlayerLevel);
            // Sends the edited data to the server with no callback and stores it in the player
            // data right away.
            appContext.serverPlayFab.playerUtilsAPI.UpdateUserAirline(m_userAirlineData, null);
            ApplicationContext.current.serverPlayFab.playerData.userAirlineData = m_userAirlineData;
        }

        ReturnToPreviousPage();
    }

    void ReturnToPreviousPage() 
    {
        if (m_previousPage == null) 
        {
            // Falls back to Home when no page was supplied.
            m_previousPage = appContext.ui.GetContentByName(UIContentName.HomeContent) as HomeContent;
        }

        Hide();
        m_hangarManager.HideCurrentAircraft();
        m_hangarManager.Hide();
        m_previousPage.Show();
        // Cleared so the next opening defaults to Home unless SetPreviousPage is called again.
        m_previousPage = null;
    }

    /// <summary>
    /// Assigning each slider value fires its change handler. That handler rewrites the same channel
    /// into the current part and updates the label, so the stored colour is unchanged.
    /// </summary>
    private void SetPartColor(Color color)
    {
        int valueRed = color.Red();
        m_redColorText.text = valueRed.ToString();
        m_redColorSlider.value = (float)valueRed;
        int valueGreen = color.Green();
        m_greenColorText.text = valueGreen.ToString();
        m_greenColorSlider.value = (float)valueGreen;
        int valueBlue = color.Blue();
        m_blueColorText.text = valueBlue.ToString();
        m_blueColorSlider.value = (float)valueBlue;
    }

    private void OnRedColorChanged(float value)
    {
        m_redColorText.text = value.ToString();
        // The slider float is truncated to int. For example, 128 on part 2 sets Color2's red to
        // 128 and keeps its green and blue. Any index outside 1 to 3 edits nothing but still
        // recolours.
        switch (m_partIndex)
        {
            case 1:
                Color color1 = m_userAirlineData.Color1;
                m_userAirlineData.Color1 = color1.Set((int)value, color1.Green(), color1.Blue());
                break;
            case 2:
                Color color2 = m_userAirlineData.Color2;
                m_userAirlineData.Color2 = color2.Set((int)value, color2.Green(), color2.Blue());
                break;
            case 3:
                Color color3 = m_userAirlineData.Color3;
                m_userAirlineData.Color3 = color3.Set((int)value, color3.Green(), color3.Blue());
                break;
        }
        m_hangarManager.UpdateAircraftAirlineColors();
    }

    private void OnGreenColorChanged(float value)
    {
        m_greenColorText.text = value.ToString();
        switch (m_partIndex)
        {
            case 1:
                Color color1 = m_userAirlineData.Color1;
                m_userAirlineData.Color1 = color1.Set(color1.Red(), (int)value, color1.Blue());
                break;
            case 2:
                Color color2 = m_userAirlineData.Color2;
                m_userAirlineData.Color2 = color2.Set(color2.Red(), (int)value, color2.Blue());
                break;
            case 3:
                Color color3 = m_userAirlineData.Color3;
                m_userAirlineData.Color3 = color3.Set(color3.Red(), (int)value, color3.Blue());
                break;
        }
        m_hangarManager.UpdateAircraftAirlineColors();
    }

    private void OnBlueColorChanged(float value)
    {
        m_blueColorText.text = value.ToString();
        switch (m_partIndex)
        {
            case 1:
                Color color1 = m_userAirlineData.Color1;
                m_userAirlineData.Color1 = color1.Set(color1.Red(), color1.Green(), (int)value);
                break;
            case 2:
                Color color2 = m_userAirlineData.Color2;
                m_userAirlineData.Color2 = color2.Set(color2.Red(), color2.Green(), (int)value);
                break;
            case 3:
                Color color3 = m_userAirlineData.Color3;
                m_userAirlineData.Color3 = color3.Set(color3.Red(), color3.Green(), (int)value);
                break;
        }
        m_hangarManager.UpdateAircraftAirlineColors();
    }
}
