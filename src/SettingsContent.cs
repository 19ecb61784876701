/*
 * Runs the settings screen, in which three tab toggles show or hide the audio, system and account
 * panels. Within the audio and system panels, picking a row shows its description and binds one
 * shared on/off toggle to that setting. Shortcut toggles beside some rows change the same setting
 * directly. Quality and full-resolution changes only take effect on the next run, so they set a
 * flag that shows a restart popup once the screen has gone. The account panel edits the display
 * name, shows support details and links the PlayFab account to Facebook or to the platform's
 * social login.
 */
using PlayFab;
using UnityEngine;
using UnityEngine.UI;

public class SettingsContent : UIContent {

    #region Properties
    [Header("Title bar")]
    [SerializeField] private UIBaseButton m_backgroundBackButton = null;
    [SerializeField] private UIBaseButton m_closeButton = null;
    [SerializeField] private TextLocalized m_titleText = null;

    [Header("Upper toggles")]
    [SerializeField] private UIBaseToggle m_audioToggle = null;
    [SerializeField] private UIBaseToggle m_systemToggle = null;
    [SerializeField] private UIBaseToggle m_accountToggle = null;

    [Header("Audio panel")]
    [SerializeField] private GameObject m_audioPanel = null;
    [SerializeField] private UIBaseToggle m_masterAudioToggle = null;
    [SerializeField] private UIBaseToggle m_masterAudioShortcutToggle = null;
    [SerializeField] private UIBaseToggle m_musicToggle = null;
    [SerializeField] private UIBaseToggle m_musicShortcutToggle = null;
    [SerializeField] private UIBaseToggle m_radioToggle = null;
    [SerializeField] private UIBaseToggle m_radioShortcutToggle = null;
    [SerializeField] private UIBaseToggle m_subtitleToggle = null;
    [SerializeField] private UIBaseToggle m_subtitleShortcutToggle = null;
    [SerializeField] private TextLocalized m_audioDescriptionText = null;
    /// <summary>
    /// Shown only while the music row is selected; its normalized value is the background music
    /// volume.
    /// </summary>
    [SerializeField] private Slider m_selectedMusicSlider = null;
    /// <summary>
    /// One toggle shared by every audio row; each row's select handler rebinds it to that row's
    /// value-change handler and current setting.
    /// </summary>
    [SerializeField] private UIBaseToggle m_selectedAudioState = null;

    [Header("System panel")]
    [SerializeField] private GameObject m_systemPanel = null;
    [SerializeField] private UIBaseToggle m_flightsModeToggle = null;
    [SerializeField] private UIBaseToggle m_qualityToggle = null;
    [SerializeField] private UIBaseToggle m_cheatsToggle = null;
    [SerializeField] private UIBaseToggle m_assistedPathToggle = null;
    [SerializeField] private UIBaseToggle m_assistedPathShortcutToggle = null;
    [SerializeField] private GameObject m_systemDescriptionPanel = null;
    [SerializeField] private TextLocalized m_systemDescriptionText = null;
    [SerializeField] private TextLocalized m_systemSliderTitle = null;
    [SerializeField] private UIBaseToggle m_fullResToggle = null;
    [SerializeField] private GameObject m_systemCheatsPanel = null;
    /// <summary>
    /// Holds the index into the quality level array, not a quality value.
    /// </summary>
    [SerializeField] private Slider m_systemSlider = null;
    /// <summary>
    /// Shared on/off toggle for the system rows, rebound by each row's select handler in the same
    /// way as the audio one.
    /// </summary>
    [SerializeField] private UIBaseToggle m_selectedSystemState = null;
    [SerializeField] private UIBaseButton m_adsTestSuiteButton = null;
    [SerializeField] private UIBaseToggle m_fullControlsToggle = null;
    [SerializeField] private UIBaseButton m_changeLanguageButton = null;

    [Header("Account panel")]
    [SerializeField] private GameObject m_accountPanel = null;
    [SerializeField] private UIBaseToggle m_termsToggle = null;
    [SerializeField] private UIBaseToggle m_playerNameToggle = null;
    [SerializeField] private UIBaseToggle m_socialToggle = null;
    [SerializeField] private UIBaseToggle m_helpToggle = null;
    [SerializeField] private UIBaseToggle m_supportToggle = null;
    [SerializeField] private TextLocalized m_accountDescriptionText = null;
    [SerializeField] private UIBaseButton m_supportButton = null;
    [SerializeField] private Text m_versionText = null;
    [SerializeField] private Text m_playFabIDText = null;
    [SerializeField] private TextLocalized m_playerNameTitleText = null;
    [SerializeField] private InputField m_playerNameInputField = null;
    [SerializeField] private GameObject m_linkButtonsPanel = null;
    [SerializeField] private TextLocalized m_facebookLinkLabel = null;
    [SerializeField] private TextLocalized m_socialLinkLabel = null;
    [SerializeField] private Text m_playFabUserIDText;
    [SerializeField] private UIBaseToggle m_facebookLinkToggle = null;
    [SerializeField] private UIBaseToggle m_socialLinkToggle = null;
    [SerializeField] private UIBaseToggle m_cheat = null;
    [SerializeField] private UIBaseButton m_cheatFullPlayer = null;
    #endregion

    /// <summary>
    /// Set by quality or full-resolution changes and read once in ContentDidDisappear, which clears
    /// it after showing the restart popup.
    /// </summary>
    private bool m_rebootRequired;

    public override void ContentDidLoad() {
        if (!appContext.serverPlayFab.isInitialized) {
            Debug.LogError("SettingsContent error: Trying to open settings while serverPlayFab is not initialized!");
        }

        if (m_audioPanel == null) {
            Debug.LogError("SettingsContent error: content is got after its gameObject has been destroyed!");
        }
        // All three panels start hidden; they appear only when their tab toggle's handler turns
        // them on.
        m_audioPanel.SetActive(false);
        m_accountPanel.SetActive(false);
        m_systemPanel.SetActive(false);
        // The null second argument leaves each tab toggle's initial state to the toggle itself.
        m_audioToggle.Init(OnAudioToggleChanged, null);
        m_accountToggle.Init(OnAccountToggleChanged, null);
        m_systemToggle.Init(OnSystemToggleChanged, null);
        m_systemToggle.gameObject.SetActive(true);

        m_closeButton.Init(OnBackButtonPressed);
        m_backgroundBackButton.Init(OnBackButtonPressed);
        m_titleText.SetKey("settings_title");

        m_playFabUserIDText.text = StringExt.Format("Server ID: {0}", appContext.serverPlayFab.getUserPlayFabId());

        // The link toggles start on to match how the user already logs in: Facebook for the first,
        // Game Center or Google Play Games for the second.
        bool facebookLinkActivated = appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.FACEBOOK;

        bool socialLinkActivated = appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.GAMECENTER ||
            appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.GOOGLEPLAYGAMES;

        m_facebookLinkToggle.Init(OnFacebookToggleChanged, facebookLinkActivated);
        m_socialLinkToggle.Init(OnSocialToggleChanged, socialLinkActivated);

        m_supportButton.Init(MailTo);
        m_supportButton.SetLabelKey("support@flightgame.example");
        m_versionText.text = StringExt.Format("v{0} | {1}", DynamicBuildCode.BuildCode, DynamicBuildCode.NativeBuildCode);
        InitAudioPanel();
        InitSystemPanel();
        InitAccountPanel();
        // Labels are set after the panels are built, overwriting whatever label the toggles had in
        // the scene.
        LocalizeControls();

        // The cheat controls are always hidden on this screen, whatever state the scene saved them
        // in.
        m_cheat.gameObject.SetActive(false);
        m_cheatFullPlayer.gameObject.SetActive(false);
    }

    protected override void ContentWillDisappear() {
        // Writes pending PlayerPrefs changes to disk as the screen starts to leave.
        PlayerPrefs.Save();
    }

    protected override void ContentDidDisappear() {
        // The flag is cleared before the popup is shown, so closing the screen again without a new
        // quality change shows no second popup.
        if (m_rebootRequired) {
            m_rebootRequired = false;
            uiManager.ShowPopupContentKey(UIPopupContent.Layout.INFO,
                                            "settings_popup_rebootreq_title",
                                            "settings_popup_rebootreq_message",
                                            "settings_popup_rebootreq_confirm");
        }
    }

    public override bool ContentBackNavigation() {
        // Back navigation hides the screen just like the close buttons and reports true.
        OnBackButtonPressed();
        return true;
    }

    private void LocalizeControls() {
        // The three tab labels go through Localization.instance.GetText first, while the row
        // labels below are passed as raw keys.
        m_audioToggle.SetLabelKey(Localization.instance.GetText("settings_audio_title"));

        m_masterAudioToggle.SetLabelKey("settings_master");
        m_musicToggle.SetLabelKey("settings_music");
        m_radioToggle.SetLabelKey("settings_radio");
        m_subtitleToggle.SetLabelKey("settings_subtitle");

        m_systemToggle.SetLabelKey(Localization.instance.GetText("settings_system_title"));

        m_qualityToggle.SetLabelKey("settings_quality");
        m_flightsModeToggle.SetLabelKey("settings_flight_mode");
        m_assistedPathToggle.SetLabelKey("settings_assisted_path");

        m_accountToggle.SetLabelKey(Localization.instance.GetText("settings_account_title"));

        m_termsToggle.SetLabelKey("settings_terms");
        m_playerNameToggle.SetLabelKey("settings_playername");
        m_socialToggle.SetLabelKey("settings_login");
        m_helpToggle.SetLabelKey("settings_help");
        m_supportToggle.SetLabelKey("settings_support");
    }

    #region Toggle Tab
    private void OnAudioToggleChanged(bool activated) {
        m_audioPanel.SetActive(activated);
    }

    private void OnSystemToggleChanged(bool activated) {
        m_systemPanel.SetActive(activated);
    }

    private void OnAccountToggleChanged(bool activated) {
        m_accountPanel.SetActive(activated);
    }
    #endregion

    #region Buttons
    private void OnBackButtonPressed() {
        Hide();
    }

    #endregion

    #region AudioPanel
    private void InitAudioPanel() {
        m_masterAudioToggle.Init(OnMasterAudioToggleSelected);
        m_musicToggle.Init(OnMusicToggleSelected);
        m_radioToggle.Init(OnRadioToggleSelected);
        m_subtitleToggle.Init(OnSubtitleToggleSelected);

        // Each shortcut toggle starts from the stored setting, so it shows the live value before
        // any row is picked.
        m_masterAudioShortcutToggle.Init(OnMasterAudioShortCutToggle, RPlayerSettings.MasterAudioEnabled);
        m_musicShortcutToggle.Init(OnMusicShortCutToggle, RPlayerSettings.MusicEnabled);
        m_radioShortcutToggle.Init(OnRadioShortCutToggle, RPlayerSettings.RadioEnabled);
        m_subtitleShortcutToggle.Init(OnSubtitleShortCutToggle, RPlayerSettings.Subtitle);

        // The value is set before the listener is added, so this first assignment does not call
        // OnMusicVolumeChanged.
        m_selectedMusicSlider.normalizedValue = RPlayerSettings.MusicVolume;
        m_selectedMusicSlider.onValueChanged.AddListener(OnMusicVolumeChanged);
        // Hidden until OnMusicToggleSelected shows it when the music row is picked.
        m_selectedMusicSlider.gameObject.SetActive(false);
    }

    private void OnMasterAudioToggleSelected(bool activated) {
        // Only selection rebinds the shared toggle; on deselection it stays bound until another
        // row is picked.
        if (activated) {
            m_audioDescriptionText.SetKey("settings_master_desc");
            m_selectedAudioState.Init(OnMasterAudioValueChange, RPlayerSettings.MasterAudioEnabled);
        }
    }

    private void OnMasterAudioValueChange(bool active) {
        // Comparing with the stored value before applying it means analytics fire only on a real
        // change, not when the same value is sent again.
        if (active != RPlayerSettings.MasterAudioEnabled) {
            RAnalytics.DesignEvents("OPTION", "Audio", "Generic", active.ToString(), GAEvents.PlayerLevel);
        }
        appContext.audioManager.SetMasterAudioActive(active);
        BackgroundMusicManager.SoundOn = active;
        // GraphicToggle only updates the shortcut's look, which keeps both controls showing the
        // same value after a change from either one.
        m_masterAudioShortcutToggle.GraphicToggle(active);
    }

    private void OnMasterAudioShortCutToggle(bool activated) {
        // When the master row is selected, the shared toggle is bound to this setting, so the
        // change goes through it; otherwise the handler is called directly.
        if (m_masterAudioToggle.isSelected) {
            m_selectedAudioState.Toggle(activated);
        } else {
            OnMasterAudioValueChange(activated);
        }
    }

    //--------------Music

    private void OnMusicVolumeChanged(float value) {
        BackgroundMusicManager.MusicVolume = value;
    }

    private void OnMusicToggleSelected(bool activated) {
        if (activated) {
            m_audioDescriptionText.SetKey("settings_music_desc");
            m_selectedAudioState.Init(OnMusicValueChange, RPlayerSettings.MusicEnabled);
        }
        // Runs on both select and deselect, so the volume slider disappears as soon as another row
        // takes over.
        m_selectedMusicSlider.gameObject.SetActive(activated);
    }

    private void OnMusicValueChange(bool active) {
        if (active != RPlayerSettings.MusicEnabled) {
            RAnalytics.DesignEvents("OPTION", "Audio", "Music", active.ToString(), GAEvents.PlayerLevel);
        }
        appContext.audioManager.SetMusicActive(active);
        BackgroundMusicManager.MusicEnabled = active;
        m_musicShortcutToggle.GraphicToggle(active);
    }

    private void OnMusicShortCutToggle(bool activated) {
        if (m_musicToggle.isSelected) {
            m_selectedAudioState.Toggle(activated);
        } else {
            OnMusicValueChange(activated);
        }
    }

    //---------------Radio

    private void OnRadioToggleSelected(bool activated) {
        if (activated) {
            m_audioDescriptionText.SetKey("settings_radio_desc");
            m_selectedAudioState.Init(OnRadioValueChange, RPlayerSettings.RadioEnabled);
        }
    }

    private void OnRadioValueChange(bool active) {
        if (active != RPlayerSettings.RadioEnabled) {
            RAnalytics.DesignEvents("OPTION", "Audio", "Radio", active.ToString(), GAEvents.PlayerLevel);
        }
        // Radio writes its setting here itself, as well as passing it to the music manager.
        RPlayerSettings.RadioEnabled = active;
        BackgroundMusicManager.AudioRadioEnabled = active;
        m_radioShortcutToggle.GraphicToggle(active);
    }

    private void OnRadioShortCutToggle(bool activated) {
        if (m_radioToggle.isSelected) {
            m_selectedAudioState.Toggle(activated);
        } else {
            OnRadioValueChange(activated);
        }
    }

    //---------------Subtitle

    private void OnSubtitleToggleSelected(bool activated) {
        // Runs on both select and deselect and rebinds the shared toggle each time.
        m_audioDescriptionText.SetKey("settings_subtitle_desc");
        m_selectedAudioState.Init(OnSubtitleValueChange, RPlayerSettings.Subtitle);
    }

    private void OnSubtitleValueChange(bool active) {
        // Subtitles send no analytics event and touch no audio manager; only the stored setting
        // and the shortcut change.
        RPlayerSettings.Subtitle = active;
        m_subtitleShortcutToggle.GraphicToggle(active);
    }

    private void OnSubtitleShortCutToggle(bool activated) {
        if (m_subtitleToggle.isSelected) {
            m_selectedAudioState.Toggle(activated);
        } else {
            OnSubtitleValueChange(activated);
        }
    }

    #endregion

    #region SystemPanel
    private void InitSystemPanel() {
        // The quality slider and its title stay hidden until OnQualityToggle shows them.
        m_systemSlider.gameObject.SetActive(false);
        m_systemSliderTitle.gameObject.SetActive(false);

        m_flightsModeToggle.Init(OnFlightModeToggle);
        m_qualityToggle.Init(OnQualityToggle);
        m_assistedPathToggle.Init(OnAssistedPathToggle);
        m_assistedPathShortcutToggle.Init(OnAssistedPathShortCutToggle, RPlayerSettings.AssistedPath);

        var qualityController = QualityController.Instance;

        // When quality can't be changed by hand, the quality row and full-resolution toggle are
        // hidden and the slider never gets a listener.
        if (qualityController.Quality.CanBeChangedManually()) {
            QualityLevel[] qualityLevels = qualityController.Quality.QualityLevels;
            QualityLevel currentQualityLevel = qualityController.Quality.CurrentQualityLevel;

            m_systemSliderTitle.SetText(StringExt.Format("{0} {1}", Localization.instance.GetText("settings_level"), currentQualityLevel.QualityName));
            m_systemSlider.wholeNumbers = true;
            // With whole numbers and a maximum of Length - 1, each slider step is one level; for
            // three levels the slider runs 0, 1, 2.
            m_systemSlider.maxValue = qualityLevels.Length - 1;
            // The slider is set before the listener is added, so showing the current level does
            // not count as a change.
            m_systemSlider.value = System.Array.IndexOf(qualityLevels, currentQualityLevel);
            m_systemSlider.onValueChanged.AddListener(OnQualitySetChanged);

            // Localization.Get resolves the key here, so SetLabelKey receives already-translated
            // text.
            m_fullResToggle.SetLabelKey(Localization.Get("settings_quality_fullres"));
            // The full-resolution toggle starts from the current full-resolution flag.
            m_fullResToggle.InitWithGraphicToggle(OnFullResChanged, qualityController.Quality.FullResolution);
        } else {
            m_qualityToggle.gameObject.SetActive(false);
            m_fullResToggle.gameObject.SetActive(false);
        }
    }

    private void OnQualityToggle(bool activated) {
        if (activated) {
            m_systemDescriptionText.SetKey("settings_quality_desc");
        }
        m_systemSlider.gameObject.SetActive(activated);
        m_systemSliderTitle.gameObject.SetActive(activated);
        // The quality row uses the slider instead of the shared on/off toggle, so that toggle is
        // hidden while quality is selected.
        m_selectedSystemState.gameObject.SetActive(!activated);
    }

    private void OnQualitySetChanged(float qualitySettings) {
        var qualityController = QualityController.Instance;
        QualityLevel[] levels = qualityController.Quality.QualityLevels;
        QualityLevel currentQualityLevel = qualityController.Quality.CurrentQualityLevel;

        // The float is truncated and clamped to a valid index; for example 2.0 with three levels
        // gives index 2, and any value past the end gives the last level.
        int newQualityIndex = Mathf.Clamp((int) qualitySettings, 0, levels.Length - 1);
        QualityLevel newQualityLevel = levels[newQualityIndex];
        if (newQualityLevel != currentQualityLevel) {
            RAnalytics.DesignEvents("OPTION", "System", "Quality", newQualityLevel.ToString(), GAEvents.PlayerLevel);
        }
        // The level only takes effect on the next run, which is why the reboot flag is set below.
        qualityController.Quality.SetQualityLevelForNextExecution(newQualityLevel);

        // The title is refreshed at once so the slider shows the new level's name even though the
        // running game keeps the old one.
        m_systemSliderTitle.SetText(StringExt.Format("{0} {1}", Localization.instance.GetText("settings_level"), newQualityLevel.QualityName));

        // Set on every slider change, even when the chosen level equals the current one.
        m_rebootRequired = true;
    }

    private void OnFullResChanged(bool activated) {
        var qualityController = QualityController.Instance;
        // Analytics fire only when the choice differs from the current full-resolution flag.
        if (activated != qualityController.Quality.FullResolution) {
            RAnalytics.DesignEvents("OPTION", "System", "Resolution", activated.ToString(), GAEvents.PlayerLevel);
        }
        // Like quality, native resolution changes only on the next run, so a restart is flagged.
        qualityController.Quality.SetNativeResolutionForNextExecution(activated);
        m_rebootRequired = true;
    }

    private void OnFlightModeToggle(bool activated) {
        if (activated) {
            m_systemDescriptionText.SetKey("settings_flight_mode_desc");
            m_selectedSystemState.Init(OnFlightModeValueChange, RPlayerSettings.FlightMode);
        }
    }

    private void OnFlightModeValueChange(bool value) {
        RPlayerSettings.FlightMode = value;
    }

    private void OnAssistedPathToggle(bool activated) {
        if (activated) {
            // Picking assisted path turns the flight mode and quality rows off before it takes
            // over the description and shared toggle.
            m_flightsModeToggle.Toggle(false);
            m_qualityToggle.Toggle(false);
            m_systemDescriptionText.SetKey("settings_assisted_path_desc");
            m_selectedSystemState.Init(OnAssistedPathValueChange, RPlayerSettings.AssistedPath);
        }
    }

    private void OnAssistedPathValueChange(bool active) {
        RPlayerSettings.AssistedPath = active;
        m_assistedPathShortcutToggle.GraphicToggle(active);
    }

    private void OnAssistedPathShortCutToggle(bool activated) {
        if (m_assistedPathToggle.isSelected) {
            m_selectedSystemState.Toggle(activated);
        } else {
            // When the row is not selected, the setting is written directly, without going through
            // the shared toggle.
            RPlayerSettings.AssistedPath = activated;
        }
    }
    #endregion

    #region AccountPanel
    private void InitAccountPanel() {
        // The 16 shown in this title must match the input field's characterLimit set below.
        string nameMessageText = StringExt.Format("{0} - {1} {2}",
                Localization.instance.GetText("settings_playername"),
                Localization.instance.GetText("settings_max_chars"),
                16);
        m_playerNameTitleText.SetText(nameMessageText);

        m_socialToggle.Init(OnSocialToggle);
        m_termsToggle.Init(OnTermsToggle);
        m_playerNameToggle.Init(OnPlayerNameToggle);
        m_helpToggle.Init(OnHelpToggle);
        m_supportToggle.Init(OnSupportToggle);

        // The field starts with the display name from the player's PlayFab data.
        m_playerNameInputField.text = appContext.serverPlayFab.playerData.userDisplayName;

        m_playerNameInputField.characterLimit = 16;

        m_playerNameInputField.onEndEdit.AddListener(OnEndEditPlayerNameInputField);

        // The name title and field stay hidden until the player name row is selected.
        m_playerNameTitleText.gameObject.SetActive(false);
        m_playerNameInputField.gameObject.SetActive(false);

        // Each link label is built from the localized platform name followed by the word "Link".
        m_facebookLinkLabel.SetText(StringExt.Format("{0} Link", Localization.Get(LocalizationKeys.PopupSocialLogin.GetKeyFromSocialLogin(AbsPlayFabLogin.SocialLoginType.FACEBOOK))));
        m_socialLinkLabel.SetText(StringExt.Format("{0} Link", Localization.Get(appContext.serverPlayFab.userLogin.SocialPlatformNameKey())));
    }

    private void OnEndEditPlayerNameInputField(string playerName) {
    }

    private void OnTermsToggle(bool activated) {
        if (activated) {
            m_accountDescriptionText.SetKey("settings_terms_desc");
        }
    }

    private void OnPlayerNameToggle(bool activated) {
        if (activated) {
            // Formatting with "{0}" gives back the key unchanged, so this sets the same key as
            // passing it directly.
            m_accountDescriptionText.SetKey(StringExt.Format("{0}", "settings_playername_desc"));
        }
        m_playerNameTitleText.gameObject.SetActive(activated);
        m_playerNameInputField.gameObject.SetActive(activated);
    }

    private void OnSocialToggle(bool activated) {
        // While the social row is on, the link buttons take the place of the description text, and
        // they swap back when it turns off.
        m_accountDescriptionText.gameObject.SetActive(!activated);
        m_linkButtonsPanel.SetActive(activated);
    }

    private void OnHelpToggle(bool activated) {
        if (activated) {
            m_accountDescriptionText.SetKey("settings_help_desc");
        }
    }

    private void OnSupportToggle(bool activated) {
        m_supportButton.gameObject.SetActive(activated);

        if (activated) {
            // The PlayFab ID is shown only while the support row is active and is empty when the
            // server is not yet initialized.
            m_playFabIDText.text = appContext.isServerPlayfabInitialized ? appContext.serverPlayFab.getUserPlayFabId() : string.Empty;
            m_accountDescriptionText.SetKey("settings_support_desc");
        } else {
            m_playFabIDText.text = string.Empty;
        }
    }

    private void OnFacebookToggleChanged(bool activated) {
        // Linking starts only when the toggle is turned on and the account's login type is not
        // NONE.
        if (!activated || appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.NONE) {
            return;
        }

        RAnalytics.DesignEvents("OPTION", "Account", "LoginFB", activated.ToString(), GAEvents.PlayerLevel);

        // The toggle shows as on and a full-screen activity indicator blocks input until a
        // callback answers.
        m_facebookLinkToggle.GraphicToggle(true);
        uiManager.ShowFullScreenActivityIndicatorImmediately();

        // On success the other link toggle is shown off, so at most one link toggle shows as on,
        // and an info popup names the platform.
        appContext.serverPlayFab.userLogin.LinkFacebook(() => {
            uiManager.HideFullScreenActivityIndicator();
            m_socialLinkToggle.GraphicToggle(false);
            RConsole.Log("FACEBOOK LINKED", DebugTags.DEBUG_PLAYFAB);

            ShowPopup(UIPopupContent.Layout.INFO, Localization.Get("popup_playfab_login_social_title"),
                StringExt.Format(Localization.Get("popup_playfab_login_social_link_success"), Localization.Get(LocalizationKeys.PopupSocialLogin.GetKeyFromSocialLogin(AbsPlayFabLogin.SocialLoginType.FACEBOOK))));
        }, (error) => {
            uiManager.HideFullScreenActivityIndicator();
            RConsole.Log("Facebook Link Failed - User cancelled!", DebugTags.DEBUG_PLAYFAB);
            m_facebookLinkToggle.GraphicToggle(false);
            // On failure both toggles go back to match the stored login type, so the social toggle
            // stays on only for Game Center or Google Play Games.
            m_socialLinkToggle.GraphicToggle(appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.GAMECENTER ||
                                          appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.GOOGLEPLAYGAMES);
            // A null error ends the handler after the toggles are reset, with no popup.
            if (error == null) {
                return;
            }

            // Only errors other than FacebookAPIError get an error popup; a FacebookAPIError just
            // resets the toggles.
            if (error.Error != PlayFabErrorCode.FacebookAPIError) {
                RConsole.Log(error.GenerateErrorReport(), DebugTags.DEBUG_PLAYFAB);
                string errorMessage = StringExt.Format(Localization.Get("popup_playfab_login_social_link_fail"), Localization.Get(LocalizationKeys.PopupSocialLogin.GetKeyFromSocialLogin(AbsPlayFabLogin.SocialLoginType.FACEBOOK)));

                ShowPopup(UIPopupContent.Layout.ERROR, Localization.Get("popup_playfab_login_social_title"), errorMessage);
            }
        });
    }

    private void OnSocialToggleChanged(bool activated) {
        // Linking is skipped when the toggle is off or the account already uses Game Center or
        // Google Play Games.
        if (!activated || appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.GAMECENTER ||
            appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.GOOGLEPLAYGAMES) {
            return;
        }

        RAnalytics.DesignEvents("OPTION", "Account", "LoginApp", activated.ToString(), GAEvents.PlayerLevel);

        // Shows the toggle as on and blocks input until LinkSocial calls back.
        m_socialLinkToggle.GraphicToggle(true);
        uiManager.ShowFullScreenActivityIndicatorImmediately();

        appContext.serverPlayFab.userLogin.LinkSocial(() => {
            uiManager.HideFullScreenActivityIndicator();
            // After a successful link the Facebook toggle is shown off, in the same way as the
            // success branch of the Facebook flow.
            m_facebookLinkToggle.GraphicToggle(false);
            RConsole.Log("SOCIAL LINKED", DebugTags.DEBUG_PLAYFAB);
            ShowPopup(UIPopupContent.Layout.INFO, Localization.Get("popup_playfab_login_social_title"),
                StringExt.Format(Localization.Get("popup_playfab_login_social_link_success"), Localization.Get(appContext.serverPlayFab.userLogin.SocialPlatformNameKey())));
        }, (error) => {
            uiManager.HideFullScreenActivityIndicator();
            RConsole.Log(error.GenerateErrorReport(), DebugTags.DEBUG_PLAYFAB);
            string errorMessage = StringExt.Format(Localization.Get("popup_playfab_login_social_link_fail"), Localization.Get(appContext.serverPlayFab.userLogin.SocialPlatformNameKey()));

            m_socialLinkToggle.GraphicToggle(false);
            // On failure the Facebook toggle goes back to match the stored login type before the
            // error popup appears.
            m_facebookLinkToggle.GraphicToggle(appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.FACEBOOK);
            ShowPopup(UIPopupContent.Layout.ERROR, Localization.Get("popup_playfab_login_social_title"), errorMessage);
        });
    }

    private void MailTo() {
        RAnalytics.DesignEvents("OPTION", "Account", "Support", GAEvents.PlayerLevel);

        // The subject holds the native build code and the PlayFab user ID and is escaped before it
        // is added to the mailto link.
        string subject = ReplaceSpace("Airline Commander - v" + DynamicBuildCode.NativeBuildCode + " - id:" + appContext.serverPlayFab.getUserPlayFabId());
        Application.OpenURL("mailto:support@flightgame.example?subject=" + subject);
    }

    private string ReplaceSpace(string url) {
        return WWW.EscapeURL(url).Replace("+",  "%20");
    }

    private void ShowPopup(UIPopupContent.Layout layout, string title, string message) {
        // Every popup from this screen uses the same single OK button label.
        uiManager.ShowPopupContentStrings(layout, title, message, Localization.Get("popup_playfab_init_failed_button_ok"));
    }

    #endregion
}
