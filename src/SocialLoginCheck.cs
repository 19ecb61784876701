using System;

/// <summary>
/// Invites a player who plays without a social account to link one, through the SocialLinkContent
/// popup (Facebook or the platform service). The popup itself keeps the player from being asked
/// again within its respawn time.
/// </summary>
public class SocialLoginCheck
{
    public SocialLoginCheck()
    {
    }

    public static void CheckSocialLogin()
    {
        ApplicationContext app = ApplicationContext.current;
        if (app == null || !app.isServerPlayfabInitialized || app.serverPlayFab.isTutorial)
        {
            return;
        }

        AbsPlayFabLogin userLogin = app.serverPlayFab.userLogin;
        // A player already linked to Facebook or to the platform service is not asked.
        if (userLogin == null || userLogin.UserInfo.m_socialLoginType != AbsPlayFabLogin.SocialLoginType.NONE)
        {
            return;
        }

        RConsole.Log("SocialLoginCheck: player not linked to a social account", DebugTags.DEBUG_PLAYFAB);

        SocialLinkContent socialLinkContent = app.ui.GetOrLoadContentForCurrentPageFromPrefab<SocialLinkContent>("SocialLinkContent", app);
        if (socialLinkContent == null)
        {
            return;
        }

        socialLinkContent.InitWithParamsKey(LocalizationKeys.PopupSocialLogin.Title, LocalizationKeys.PopupSocialLogin.Message,
            userLogin.SocialPlatformNameKey(), userLogin.UserInfo.m_socialLoginType,
            () => userLogin.LinkFacebook(null, OnLinkFailed),
            () => userLogin.LinkSocial(null, OnLinkFailed));
        socialLinkContent.ShowIfRespawnTimeElapsed();
    }

    private static void OnLinkFailed(PlayFab.PlayFabError error)
    {
        if (error != null)
        {
            RConsole.Log("SocialLoginCheck link failed: " + error.GenerateErrorReport(), DebugTags.DEBUG_PLAYFAB);
        }
    }
}
