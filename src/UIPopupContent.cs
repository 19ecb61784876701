/*
 * Drives a generic popup with a title, a message and up to two buttons, optional dismissal by
 * background tap or a close button, and an info or error layout. Callers fill it through
 * InitWithParamsKey, which translates keys, or through InitWithParamsStrings directly.
 * InitWithParamsStrings stores the callbacks, decides which buttons show and where, and applies
 * the layout. Any button press hides the popup first. The stored callback runs only after the hide
 * completes, through a handler that removes itself. The device Back button is treated like the
 * negative button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class UIPopupContent : UIContent
{
    private const int TEXT_LENGTH_TRESHOLD = 200;
    #region Inspector data
    [Header ("popup view references")]
    #region Page Reference Holders
        [SerializeField] private TextLocalized m_titleText;
        [SerializeField] private TextLocalized m_messageText;
        [SerializeField] private TextLocalized m_scrollableMessageText;
        [SerializeField] private UIBaseButton m_positiveButton;
        [SerializeField] private UIBaseButton m_negativeButton;
        [SerializeField] private UIBaseButton m_bgButton;
        [SerializeField] private UIBaseButton m_closeButton;
        [SerializeField] private RectTransform m_containerTransf;
        [SerializeField] private UIMonoAnimator[] m_animatorsWillAppear;
        [SerializeField] private GameObject[] m_infoLayoutObjs;
        [SerializeField] private GameObject[] m_errorLayoutObjs;
        [SerializeField] private Image m_mainImage;
        [SerializeField] private string[] m_popupImagesName;
    #endregion
    #endregion

    private Action PositiveCallback; 
    private Action NegativeCallback;
    private Canvas m_canvasForSorting;
    #region Init
    private void Awake()
    {

        // Positive and negative buttons are bound once here. Background and close buttons are
        // rebound on every init, because their target depends on whether a negative button is
        // shown.
        m_positiveButton.Init(OnPositiveButtonPressed);
        m_negativeButton.Init(OnNegativeButtonPressed);
    }

    /// <summary>
    /// Inits the with parameters. Method translates the given keys
    /// </summary>
    public void InitWithParamsKey(Layout layout, string titleKey, string messageKey, string positiveKey = null, string negativeKey = null, Action positiveCallback = null, Action negativeCallback = null, bool autoPositionButtons = true, bool clickableOnBG = true)
    {
        var title = Localization.instance.GetText(titleKey);
        var message = Localization.instance.GetText(messageKey);

        // Button keys are passed on even when left null; an empty translated label later hides the
        // matching button.
        var positive = Localization.instance.GetText(positiveKey);
        var negative = Localization.instance.GetText(negativeKey);

        InitWithParamsStrings(layout, title, message, positive, negative, positiveCallback, negativeCallback, autoPositionButtons, clickableOnBG);
    }

    /// <summary>
    /// Inits the with parameters. Method supposes all params are already translated
    /// </summary>
    public void InitWithParamsStrings(Layout layout, string translatedTitle, string translatedMessage, string translatedPositive = null, string translatedNegative = null, Action positiveCallback = null, Action negativeCallback = null, bool autoPositionButtons = true, bool clickableOnBG = true)
    {
        // initialize data
        m_titleText.SetText(translatedTitle);

        // An empty message leaves whatever text the message component already holds.
        if (!string.IsNullOrEmpty(translatedMessage))
        {
            m_messageText.SetText (translatedMessage);
        }

        PositiveCallback = positiveCallback;
        NegativeCallback = negativeCallback;

        // initialize buttons
        m_positiveButton.SetLabelString(translatedPositive);


        // set buttons position
        var positiveRectTransf = m_positiveButton.GetComponent<RectTransform>();
        var negativeRectTransf = m_negativeButton.GetComponent<RectTransform>();
       

        // With no negative label the popup has one button, and background and close both act as
        // the positive answer. Otherwise they act as the negative answer.
        if (string.IsNullOrEmpty(translatedNegative))
        {
            m_negativeButton.gameObject.SetActive(false);

            if (autoPositionButtons)
            {
                // Sets x to the negative of half the container width plus half the button width. A
                // 600-wide container and a 200-wide button give x = -300 + 100 = -200; y is kept.
                positiveRectTransf.anchoredPosition = new Vector2(-(m_containerTransf.sizeDelta.x * 0.5f) + positiveRectTransf.rect.width / 2, positiveRectTransf.anchoredPosition.y);
            }
            if (clickableOnBG)
            {
                m_bgButton.Init(OnPositiveButtonPressed);
                m_closeButton.Init(OnPositiveButtonPressed);
                m_closeButton.gameObject.SetActive(true);
            }
            else
            {
                // With background dismissal off, both buttons get a null handler and the close
                // button is hidden.
                m_bgButton.Init(null);
                m_closeButton.Init(null);
                m_closeButton.gameObject.SetActive(false);
            }
        }
        else
        {
            m_negativeButton.gameObject.SetActive(true);

            if (autoPositionButtons)
            {
                // Places the positive button at -1.5 times the negative button's x and on its y,
                // so a negative button at x = 100 puts it at -150.
                positiveRectTransf.anchoredPosition = new Vector2(-(negativeRectTransf.anchoredPosition.x + (negativeRectTransf.anchoredPosition.x / 2)), negativeRectTransf.anchoredPosition.y);
            }

            m_negativeButton.SetLabelString(translatedNegative);

            if (clickableOnBG)
            {
                m_bgButton.Init(OnNegativeButtonPressed);
                m_closeButton.Init(OnNegativeButtonPressed);
                m_closeButton.gameObject.SetActive(true);
            }
            else
            {
                m_bgButton.Init(null);
                m_closeButton.Init(null);
                m_closeButton.gameObject.SetActive(false);
            }
        }

        // The positive label was set above in every case, but the button only shows for a
        // non-empty label.
        m_positiveButton.gameObject.SetActive (!string.IsNullOrEmpty(translatedPositive));

        SetLayout(layout);
    }

    /// <summary>
    ///  When this method is called the content isn't visible yet. Its transitions happen orthogonally.
    /// </summary>
    protected override void ContentWillAppear()
    {
        for (int i = 0; i < m_animatorsWillAppear.Length; ++i)
        {
            m_animatorsWillAppear[i].StartAnimation();
        }
        // Runs only on the first appearance. The added Canvas overrides sorting with orderInLayer
        // so the popup draws in its own order. A nested Canvas needs its own GraphicRaycaster for
        // its buttons to receive clicks.
        if(m_canvasForSorting == null)
        {
            m_canvasForSorting = gameObject.AddComponent<Canvas>();
            m_canvasForSorting.overrideSorting = true;
            m_canvasForSorting.sortingOrder = orderInLayer;
            gameObject.AddComponent<GraphicRaycaster>();
        }
    }

    /// <summary>
    ///  When this method is called the content is visible it's transition completed.
    /// </summary>
    protected override void ContentDidAppear(){}

    /// <summary>
    /// When this method is called the content is visible and has just started to play its out transition animation.
    /// </summary>
    protected override void ContentWillDisappear()
    {
        // The same animators that start on appearing are restarted with the flag set when hiding
        // begins.
        for (int i = 0; i < m_animatorsWillAppear.Length; ++i)
        {
            m_animatorsWillAppear[i].StartAnimation (true);
        }
    }

    /// <summary>
    /// When this method is called the content is not visible anymore and it's transition has been completed.
    /// </summary>
    protected override void ContentDidDisappear(){}

    /// <summary>
    /// When this method is called, the content is not visible anymore and it's been cleaned from the system. Its children and data have been Disposed
    /// </summary>
    protected override void ContentWillUnload(){}

    /// <summary>
    /// Raised by the device's Back button.
    /// Override this method to ignore or provide custom support for the back button.
    /// </summary>
    /// <returns><c>true</c>, if the event has been handled, <c>false</c> otherwise.</returns>
    public override bool ContentBackNavigation()
    {
        // Back acts as a negative press and returns true so the event counts as handled.
        OnNegativeButtonPressed();

        return true;
    }
    #endregion

    /// <summary>
    /// CUSTOM is -1, so INFO is 0 and ERROR is 1. SetLayout uses these values directly as indexes
    /// into m_popupImagesName.
    /// </summary>
    public enum Layout
    {
        CUSTOM = -1,
        INFO,
        ERROR
    }
    public void SetLayout(Layout layout)
    {
        bool isErrorLayout = layout == Layout.ERROR;
        bool isInfoLayout = layout != Layout.ERROR && layout != Layout.CUSTOM;

        if((int)layout > (int)Layout.CUSTOM)
        {
            // INFO loads PopupImages/ plus the name at index 0, and ERROR the name at index 1. A
            // shorter names array leaves the current sprite in place.
            if((int)layout < m_popupImagesName.Length)
            {
                Debug.Log("PopupImages/" + m_popupImagesName[(int)layout]);
                Sprite actSprite = UnityEngine.Resources.Load<Sprite>("PopupImages/" + m_popupImagesName[(int)layout]) as Sprite;
                m_mainImage.sprite = actSprite;
            }
        }
        else
        {
            // CUSTOM hides the main image, if one is assigned.
            if(m_mainImage)
                m_mainImage.enabled = false;
        }

        for (int i = 0; i < m_infoLayoutObjs.Length; i++)
        {
            m_infoLayoutObjs[i].SetActive(isInfoLayout);
        }

        for (int i = 0; i < m_errorLayoutObjs.Length; i++)
        {
            m_errorLayoutObjs[i].SetActive(isErrorLayout);
        }
    }

    public void SetPositiveIcon(SpriteAtlas spriteAtlas, string spriteName)
    {
        m_positiveButton.SetImage(spriteAtlas, spriteName);
    }

    public void SetNegativeIcon(SpriteAtlas spriteAtlas, string spriteName)
    {
        m_negativeButton.SetImage(spriteAtlas, spriteName);
    }

    public void OnPositiveButtonPressed()
    {
        this.Hide();

        // The callback waits for OnHideCompleted, so it runs after the popup has finished hiding
        // rather than at the press.
        OnHideCompleted += RaisePositive;
    }

    public void OnNegativeButtonPressed()
    {
        this.Hide();

        OnHideCompleted += RaiseNegative;
    }

    private void RaiseNegative(UIContent popupContent)
    {
        // Unsubscribes first so this handler runs only once per press, even if the popup hides
        // again later.
        OnHideCompleted -= RaiseNegative;

        if (NegativeCallback != null)
        {
            NegativeCallback();
        }
    }

    private void RaisePositive(UIContent popupContent)
    {
        OnHideCompleted -= RaisePositive;

        if (PositiveCallback != null)
        {
            PositiveCallback();
        }
    }

}
