/*
 * Dialog for changing the player's display name. The input is prefilled with the current name and
 * capped at MaxPlayerNameChars while typing. Confirm checks length and difference from the current
 * name, shows a blocking activity indicator and sends the update. Success logs an event and
 * unloads the dialog; failure only hides the indicator, so the dialog stays open for another
 * attempt. Cancel, the exit button, the background and back navigation all unload without saving.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EditNameContent : UIContent {
    [SerializeField] private TextLocalized m_title = null;
    [SerializeField] private InputField m_nameEditor = null;
    [SerializeField] private TextLocalized m_message = null;
    [SerializeField] private UIBaseButton m_confirmButton = null;
    [SerializeField] private UIBaseButton m_cancelButton = null;
    [SerializeField] private UIBaseButton m_exitButton = null;
    [SerializeField] private UIBaseButton m_bgButton = null;

    private const int MaxPlayerNameChars = 16;

    // METHODS -------------------------------------------------------------------------

    public override void ContentDidLoad()
    {
        base.ContentDidLoad();

        m_title.SetKey("settings_playername");
        m_message.SetKey("settings_playername_desc");
        m_confirmButton.SetLabelKey("popup_exit_ok");
        m_confirmButton.Init(OnConfirmButtonPressed);
        m_cancelButton.SetLabelKey("popup_exit_cancel");
        m_cancelButton.Init(OnCancelButtonPressed);
        m_exitButton.Init(OnCancelButtonPressed);
        m_bgButton.Init(OnCancelButtonPressed);

        // remove and add listener to avoid noMonoPInvokeCallbackAttribute error
        m_nameEditor.onValueChanged.RemoveListener(OnNameEditorValueChanged);
        m_nameEditor.onValueChanged.AddListener(OnNameEditorValueChanged);
        m_nameEditor.text = appContext.serverPlayFab.playerData.userDisplayName;
    }

    private void OnNameEditorValueChanged(string newString) {
        // Reassigning the text raises this handler again with the shortened string, which passes
        // the check and stops there.
        if (newString.Length > MaxPlayerNameChars)
            m_nameEditor.text = newString.Truncate(MaxPlayerNameChars);
    }

    /// <summary>
    /// Accepts 3 to 16 characters that differ from the current name; "Al" and an unchanged name are
    /// both rejected.
    /// </summary>
    private bool ValidatePlayerName(string newName) {
        return  !string.IsNullOrEmpty(newName) &&
                !newName.Equals( appContext.serverPlayFab.playerData.userDisplayName ) &&
                 newName.Length > 2 &&
                 newName.Length <= MaxPlayerNameChars;
    }

    private void OnConfirmButtonPressed() {
        string newPlayerName = m_nameEditor.text;
        if(!ValidatePlayerName(newPlayerName)) {
            uiManager.ShowOverlayMessageKey(UIOverlayMessage.Layout.FULLSCREEN, "settings_playername_check", 3, null, null);
            return;
        }

        uiManager.ShowFullScreenActivityIndicatorImmediately();

        // The failure callback only hides the indicator, leaving the typed name in place.
        appContext.serverPlayFab.playerUtilsAPI.UpdatePlayerName(newPlayerName, OnPlayerNameChanged, uiManager.HideFullScreenActivityIndicator);
    }

    private void OnPlayerNameChanged() {
        RAnalytics.DesignEvents("PROFILE", "ChangeName", GAEvents.PlayerLevel, null, null);

        uiManager.HideFullScreenActivityIndicator();
        HideAndUnload();
    }

    private void OnCancelButtonPressed() {
        HideAndUnload();
    }

    public override bool ContentBackNavigation() {
        OnCancelButtonPressed();
        return true;
    }
}
