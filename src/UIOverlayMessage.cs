/*
 * Shows a short overlay message from a localization key or raw text, styled by a layout, with a
 * select button, a dismiss button and an optional auto-close timer. The Init methods set text,
 * layout and callbacks before the overlay appears. The callback picked by a button or by the timer
 * runs only after the hide has completed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIOverlayMessage : UIContent {
    public enum Layout { CUSTOM = -1, INFO, ERROR, FULLSCREEN }

    [Header("Overlay message fields")]
    [SerializeField] private TextLocalized m_messageText = null;
    [SerializeField] private RectTransform m_maxMessageSizeRect = null;
    [SerializeField] private LayoutElement m_currentTextLayout = null;

    [SerializeField] private Image m_fullScreenBackground = null;

    [SerializeField] private Button m_selectButton = null;
    [SerializeField] private Button m_dismissButton = null;

    [SerializeField] private Image m_image;
    [SerializeField]
    private string[] m_popupImagesName;

    public override void ContentDidLoad() {
        base.ContentDidLoad();

        // Stores the inspector value as the default, so overloads without a time still use it
        // after an earlier Init changed m_autoCloseAfter.
        m_autoCloseDefaultTime = m_autoCloseAfter;
    }

    private Action m_dismissCallback = null;
    private Action m_selectCallback = null;
    private float m_autoCloseDefaultTime;
    [SerializeField] private float m_autoCloseAfter = 4;

    protected override void ContentDidAppear() {
        m_selectButton.onClick.AddListener(SelectButtonPressed);
        m_dismissButton.onClick.AddListener(DismissButtonPressed);

        // A negative time disables auto-close. Invoke calls the method by its name, so renaming
        // DismissButtonPressed breaks the timer without a compile error.
        if(m_autoCloseAfter >= 0)
            Invoke("DismissButtonPressed", m_autoCloseAfter);
    }

    protected override void ContentWillDisappear() {
        // Cancels the timer so it cannot fire after a button has closed the overlay;
        // RemoveAllListeners also drops any listeners others put on these buttons.
        CancelInvoke("DismissButtonPressed");

        m_selectButton.onClick.RemoveAllListeners();
        m_dismissButton.onClick.RemoveAllListeners();
    }

    public void InitWithParamsKey(Layout layout, string message, Action selectCallback, Action dismissCallback) {
        InitWithParamsKey(layout, message, m_autoCloseDefaultTime, selectCallback, dismissCallback);
    }

    public void InitWithParamsKey(Layout layout, string message, float autoCloseTime, Action selectCallback, Action dismissCallback) {
        InitWithParamsString(layout, Localization.instance.GetText(message), autoCloseTime, selectCallback, dismissCallback);
    }

    public void InitWithParamsString(Layout layout, string message, Action selectCallback, Action dismissCallback) {
        InitWithParamsString(layout, message, m_autoCloseDefaultTime, selectCallback, dismissCallback);
    }

    public void InitWithParamsString(Layout layout, string message, float autoCloseTime, Action selectCallback, Action dismissCallback) {
        m_autoCloseAfter = autoCloseTime;
        m_messageText.SetText(message);

        SetLayout(layout);

        m_selectCallback = selectCallback;
        m_dismissCallback = dismissCallback;

        ClampToMaxWidth();
    }

    private void ClampToMaxWidth() {
        // Caps the layout width at the maximum only when the text would be wider: text preferring
        // 800 with a 600 limit gets a width of 600.
        if(m_messageText.textComponent.preferredWidth > m_maxMessageSizeRect.rect.width) {
            m_currentTextLayout.preferredWidth = m_maxMessageSizeRect.rect.width;
        }
    }

    private void SetLayout(Layout layout) {
        // Resets to the plain look first: CUSTOM and INFO keep white text and a background that
        // lets clicks through, ERROR turns the text red, and FULLSCREEN makes the background block
        // clicks.
        m_messageText.textComponent.color = Color.white;
        m_fullScreenBackground.raycastTarget = false;
        switch (layout) {
            case Layout.ERROR: m_messageText.textComponent.color = Color.red; break;
            case Layout.FULLSCREEN: m_fullScreenBackground.raycastTarget = true; break;
        }
    }

    public void SelectButtonPressed() {
        Hide();
        // The handler unsubscribes itself on its first call, so the callback is raised once per
        // press.
        OnHideCompleted += RaiseSelect;
    }

    public void DismissButtonPressed() {
        Hide();
        OnHideCompleted += RaiseDismiss;
    }

    private void RaiseSelect(UIContent overlayContent) {
        OnHideCompleted -= RaiseSelect;
        AppUtils.Raise(m_selectCallback);
    }

    private void RaiseDismiss(UIContent overlayContent) {
        OnHideCompleted -= RaiseDismiss;
        AppUtils.Raise(m_dismissCallback);
    }
}
