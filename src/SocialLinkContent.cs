/*
 * A popup that offers to link the account to Facebook or to a platform social login, or to simply
 * continue. A caller configures it through InitWithParamsKey or InitWithParamsStrings, which set
 * the texts, store the two callbacks and choose which buttons are clickable from the current login
 * type, while Awake binds the buttons once. ShowIfRespawnTimeElapsed limits how often the popup
 * reappears. Every button path hides the popup, and the Facebook and social paths then run their
 * stored callback.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SocialLinkContent : UIContent
{
    #region exposed to editor

    #region popup view references

    [Header("popup view references")]

    [SerializeField]
    private TextLocalized m_titleText;

    [SerializeField]
    private TextLocalized m_messageText;

    [SerializeField]
    private UIBaseButton m_facebookButton;

    [SerializeField]
    private UIBaseButton m_socialButton;

    [SerializeField]
    private UIBaseButton m_continueButton;

    [SerializeField]
    private UIBaseButton m_bgButton;

    [SerializeField]
    private UIBaseButton m_exitButton;

    #endregion popup view references

    #endregion

    #region fields
    /// <summary>
    /// Both callbacks are replaced on each InitWithParamsStrings call, so only the most recent
    /// configuration's callbacks run.
    /// </summary>
    private Action FacebookCallback;
    private Action SocialCallback;
    /// <summary>
    /// Gap, in ServerTimeStamp units, that must be strictly exceeded before
    /// ShowIfRespawnTimeElapsed shows the popup again.
    /// </summary>
    private const int TIME_TO_RESPAWN = 30;
    /// <summary>
    /// Starts at 0, so the first ShowIfRespawnTimeElapsed call shows the popup as soon as the
    /// server timestamp is above TIME_TO_RESPAWN.
    /// </summary>
    private int m_lastShowTime = 0;
    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="T:SocialLinkContent"/> class. 
    /// </summary>
    public SocialLinkContent()
    {
    }

    #region overridden from UIContent
    private void Awake()
    {
        m_facebookButton.Init(OnFacebookButtonPressed);
        m_socialButton.Init(OnSocialButtonPressed);
        m_continueButton.Init(OnContinueButtonPressed);
        // The exit button shares the continue handler, so closing either way only hides the popup
        // and runs no callback.
        m_exitButton.Init(OnContinueButtonPressed);
    }


    /// <summary>
    /// Back navigation behaves like Continue and reports the event as handled.
    /// </summary>
    public override bool ContentBackNavigation()
    {        
        OnContinueButtonPressed();
        return true;
    }

    #endregion

    /// <summary>
    /// Resolves the three keys through Localization and forwards the translated text to
    /// InitWithParamsStrings.
    /// </summary>
    public void InitWithParamsKey(string titleKey, string messageKey, string socialLoginKey, AbsPlayFabLogin.SocialLoginType socialLoginType, Action facebookCallback, Action socialCallback, bool clickableOnBG = true)
    {
        string translatedTitle = Localization.instance.GetText(titleKey);
        string translatedMessage = Localization.instance.GetText(messageKey);
        string translatedSocial = Localization.instance.GetText(socialLoginKey);
        InitWithParamsStrings(translatedTitle, translatedMessage, translatedSocial, socialLoginType, facebookCallback, socialCallback, clickableOnBG);
    }
    public void InitWithParamsStrings(string translatedTitle, string translatedMessage, string translatedSocial, AbsPlayFabLogin.SocialLoginType socialLoginType,  Action facebookCallback, Action socialCallback, bool clickableOnBG = true)
    {
        m_titleText.SetText(translatedTitle);
        // A null or empty message leaves the label's existing text in place.
        if (!string.IsNullOrEmpty(translatedMessage))
        {
            m_messageText.SetText(translatedMessage);
        }

        FacebookCallback = facebookCallback;
        SocialCallback = socialCallback;
		
        // The Facebook button is disabled when the current login type is already FACEBOOK.
        bool isFacebook = (socialLoginType == AbsPlayFabLogin.SocialLoginType.FACEBOOK);
        m_facebookButton.SetLabelKey("popup_playfab_login_social_fb");
        m_facebookButton.SetInteractable(!isFacebook);

        // For GAMECENTER or GOOGLEPLAYGAMES, the social button gets a label key derived from the
        // login type and is made non-interactable. For any other type, it shows translatedSocial
        // and stays clickable.
        bool clickableSocial = (socialLoginType == AbsPlayFabLogin.SocialLoginType.GAMECENTER || socialLoginType == AbsPlayFabLogin.SocialLoginType.GOOGLEPLAYGAMES);
        if (clickableSocial)
        {
            m_socialButton.SetLabelKey(LocalizationKeys.PopupSocialLogin.GetKeyFromSocialLogin(socialLoginType));
        }
        else
        {
            m_socialButton.SetLabelString(translatedSocial);
        }
        m_socialButton.SetInteractable(!clickableSocial);
        // When clickableOnBG is false, Init receives null, so a background tap is not routed to
        // OnContinueButtonPressed.
        if (clickableOnBG)
        {
            m_bgButton.Init(OnContinueButtonPressed);
        }
        else
        {
            m_bgButton.Init(null);
        }
        m_continueButton.SetLabelKey("popup_playfab_login_social_button_continue");
    }

    public void ShowIfRespawnTimeElapsed()
    {
        // Example: with the last show at 1000, a timestamp of 1020 gives a gap of 20, which is not
        // above 30, so nothing happens. A timestamp of 1031 gives 31, so the popup shows and 1031
        // becomes the new reference.
        if (appContext.serverPlayFab.ServerTimeStamp - m_lastShowTime > TIME_TO_RESPAWN)
        {
            m_lastShowTime = appContext.serverPlayFab.ServerTimeStamp;
            Show();
        }    
    }

    /// <summary>
    /// Both link handlers hide the popup before invoking their stored callback, while
    /// OnContinueButtonPressed only hides it.
    /// </summary>
    public void OnFacebookButtonPressed()
    {
        Hide();
        FacebookCallback.InvokeSafe();
    }

    public void OnSocialButtonPressed()
    {
        Hide();
        SocialCallback.InvokeSafe();
    }

    public void OnContinueButtonPressed()
    {
        Hide();
    }
}
