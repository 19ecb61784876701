/*
 * Debug screen for configuring and launching a test flight. Settings are restored from a JSON
 * string in PlayerPrefs under "DTF_" on load and written back on start. The test type dropdown
 * decides which inputs are editable. Starting copies every field into the DebugTestFlight, hides
 * and unloads all UI, and loads the game scene when hiding finishes. Any exception while reading
 * the fields shows a "Check Fields!!" overlay and leaves the screen open.
 */
using PlayFab.Json;
using System;
using UnityEngine;
using UnityEngine.UI;

public class DebugTestFlightContent : UIContent {
    [SerializeField] private UIBaseButton m_backButton = null;
    [SerializeField] private UIBaseButton m_startButton = null;
    [SerializeField] private Toggle m_simulationMode = null;
    [SerializeField] private Dropdown m_testType = null;
    [SerializeField] private InputField m_tutorialID = null;
    [SerializeField] private InputField m_realFlightID = null;
    [SerializeField] private Dropdown m_challengeType = null;
    [SerializeField] private InputField m_airportIcao = null;
    [SerializeField] private InputField m_aircraft = null;
    [SerializeField] private InputField m_landingMinutes = null;
    [SerializeField] private InputField m_forceSkillID = null;
    [SerializeField] private InputField m_otherAirportIcao = null;

    private DebugTestFlight m_debugTestFlight;

    public override void ContentDidLoad() {
        base.ContentDidLoad();

        // restore previous test flight if it exists
        string savedContent = PlayerPrefs.GetString("DTF_");
        if (string.IsNullOrEmpty(savedContent)) {
            m_debugTestFlight = new DebugTestFlight();
        } else {
            // Saved JSON replaces the defaults entirely, so every field shown below comes from the
            // last started test.
            m_debugTestFlight = PlayFabSimpleJson.DeserializeObject<DebugTestFlight>(savedContent);
        }

        m_backButton.Init(Hide);
        m_startButton.Init(StartActivity);

        // set involved inputFields to validate just uppercase letter
        m_airportIcao.onValidateInput += (string input, int charIndex, char addedChar) => ValidateToUppercase(addedChar);
        m_aircraft.onValidateInput += (string input, int charIndex, char addedChar) => ValidateToUppercase(addedChar);
        m_otherAirportIcao.onValidateInput += (string input, int charIndex, char addedChar) => ValidateToUppercase(addedChar);

        // setup test type
        m_testType.options.Clear();
        // Options follow enum declaration order. The index-to-enum casts on load and start assume
        // the dropdown index equals the enum's numeric value, which holds when members are
        // numbered consecutively from zero.
        foreach (DebugTestFlight.TestType testType in Enum.GetValues(typeof(DebugTestFlight.TestType))) {
            m_testType.options.Add(new Dropdown.OptionData(testType.ToString()));
        }

        // remove and add listener to avoid noMonoPInvokeCallbackAttribute error
        m_testType.onValueChanged.RemoveListener(OnTestValueChanged);
        m_testType.onValueChanged.AddListener(OnTestValueChanged);

        // setup challenge type
        m_challengeType.options.Clear();
        foreach (RW_ChallengeType challengeType in Enum.GetValues(typeof(RW_ChallengeType))) {
            m_challengeType.options.Add(new Dropdown.OptionData(challengeType.ToString()));
        }

        // initial values
        m_simulationMode.isOn = m_debugTestFlight.simulationMode;
        m_testType.value = (int)m_debugTestFlight.testType;
        m_tutorialID.text = m_debugTestFlight.tutorialID.ToString();
        m_realFlightID.text = m_debugTestFlight.realFlightID;
        m_airportIcao.text = m_debugTestFlight.activityAirport;
        m_otherAirportIcao.text = m_debugTestFlight.otherAirport;
        m_aircraft.text = m_debugTestFlight.forceAircraft;
        m_landingMinutes.text = m_debugTestFlight.minutes.ToString();
        m_forceSkillID.text = m_debugTestFlight.forceSkill;
        m_challengeType.value = (int)m_debugTestFlight.challengeType;
    }

    protected override void ContentWillAppear() {
        base.ContentDidAppear();
        m_testType.RefreshShownValue();
        m_challengeType.RefreshShownValue();

        // ensure field is interactable according to test type
        OnTestValueChanged(m_testType.value);
    }

    /// <summary>
    /// Parses the option text rather than casting the index, then enables fields per type. For
    /// example, LANDING enables the skill and minutes fields, while RANDOM leaves all five
    /// disabled. Airport and aircraft inputs are never touched and stay editable.
    /// </summary>
    private void OnTestValueChanged(int i) {
        // disable all
        m_tutorialID.interactable = false;
        m_realFlightID.interactable = false;
        m_forceSkillID.interactable = false;
        m_challengeType.interactable = false;
        m_landingMinutes.interactable = false;

        string optionText = m_testType.options.GetAt(i).text;
        DebugTestFlight.TestType testType = (DebugTestFlight.TestType)Enum.Parse(typeof(DebugTestFlight.TestType), optionText);
        switch (testType) {
            case DebugTestFlight.TestType.TUTORIAL:
                m_tutorialID.interactable = true;
                break;

            case DebugTestFlight.TestType.REAL:
                m_realFlightID.interactable = true;
                break;

            case DebugTestFlight.TestType.TAKEOFF:
            case DebugTestFlight.TestType.TAKEOFF_COMPLETE:
            case DebugTestFlight.TestType.LANDING:
            case DebugTestFlight.TestType.LANDING_COMPLETE:
            case DebugTestFlight.TestType.FLIGHT_COMPLETE:
                m_forceSkillID.interactable = true;
                break;

            case DebugTestFlight.TestType.CHALLENGE:
                m_challengeType.interactable = true;
                break;

            case DebugTestFlight.TestType.RANDOM:
                // no options
                break;
        }

        // additional fields when necessary
        switch (testType) {
            case DebugTestFlight.TestType.LANDING:
            case DebugTestFlight.TestType.LANDING_COMPLETE:
                m_landingMinutes.interactable = true;
                break;
        }
    }

    private void StartActivity() {
        try {
            m_debugTestFlight.simulationMode = m_simulationMode.isOn;
            m_debugTestFlight.testType = (DebugTestFlight.TestType)m_testType.value;

            int licenseTutorialId = -1;
            // The field accepts a numeric tutorial id or a license name; a name is resolved
            // through the license data to its tutorial id.
            if (!int.TryParse(m_tutorialID.text, out licenseTutorialId)) {
                string licenseName = m_tutorialID.text;

                // airline licenses and admin license has different ids in each and our server.
                LicenseData licenseData = appContext.serverPlayFab.datasets.GetLicenseData(licenseName);
                licenseTutorialId = licenseData.GetLicenseTutorialID();
            }

            m_debugTestFlight.tutorialID = licenseTutorialId;
            m_debugTestFlight.realFlightID = m_realFlightID.text;
            m_debugTestFlight.activityAirport = m_airportIcao.text;
            m_debugTestFlight.otherAirport = m_otherAirportIcao.text;
            m_debugTestFlight.forceAircraft = m_aircraft.text;
            // An empty minutes field becomes 0; non-numeric text throws and ends in the catch
            // below.
            m_debugTestFlight.minutes = !string.IsNullOrEmpty(m_landingMinutes.text) ? float.Parse(m_landingMinutes.text) : 0;
            // Skill ids are lower-cased before lookup, and the skill's class is stored only when
            // an id was given.
            m_debugTestFlight.forceSkill = m_forceSkillID.text.ToLower();
            if (!string.IsNullOrEmpty(m_debugTestFlight.forceSkill)) {
                SkillData skillData = appContext.serverPlayFab.datasets.GetSkill(m_debugTestFlight.forceSkill);
                m_debugTestFlight.forceSkillClass = skillData.ClassEnum;
            }

            m_debugTestFlight.challengeType = (RW_ChallengeType)m_challengeType.value;

            // The callback is registered before the hide starts so completion is not missed.
            uiManager.RegisterToHideAllCompleted(GoToGameScene);
            uiManager.HideAndUnloadAllContents();

            // The flight scene builds the test flight from the saved config when no activity is set.
            RW_Main.Activity = null;

            // saving config
            string valueToSave = PlayFabSimpleJson.SerializeObject(m_debugTestFlight);
            PlayerPrefs.SetString("DTF_", valueToSave);
        } catch (Exception e) {
            Debug.Log(e.ToString());
            uiManager.ShowOverlayMessageKey(UIOverlayMessage.Layout.FULLSCREEN, "Check Fields!!", 2, null, null);
        }
    }

    private void GoToGameScene() {
        // Unregistering first makes the scene load run once per start.
        uiManager.UnregisterFromHideAllCompleted(GoToGameScene);

        Master.PlaySceneLevel("level1", true, false);
    }

    private char ValidateToUppercase(char charToValidate) {
        // Only lowercase letters change, e.g. 'k' becomes 'K', while digits and uppercase letters
        // pass through.
        if (char.IsLetter(charToValidate) && char.IsLower(charToValidate)) {
            charToValidate = char.ToUpper(charToValidate);
        }

        return charToValidate;
    }
}
