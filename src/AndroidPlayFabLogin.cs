using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

/// <summary>
/// Android login: the device ID login, the Google Play Games platform service and the store
/// versions read from the server's version table.
/// </summary>
public class AndroidPlayFabLogin : AbsPlayFabLogin
{
    private const string MANDATORY_VERSION_KEY = "AndroidMandatoryVersion";
    private const string LAST_VERSION_KEY = "AndroidLastVersion";
    private const string APP_STORE_LINK_KEY = "AndroidStoreLink";

    public AndroidPlayFabLogin()
    {
    }

    public override void SetDeviceUniqueId()
    {
        m_userLoginInfo.m_deviceId = SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// Logs in with an account already bound to this device. AccountNotFound moves the cascade on to
    /// the tutorial; any other error ends it.
    /// </summary>
    public override void DeviceLogin()
    {
        PlayFabClientAPI.LoginWithAndroidDeviceID(MakeDeviceRequest(false), OnLoginSuccess, TryNextLoginService);
    }

    public override void DeviceCreateUser()
    {
        PlayFabClientAPI.LoginWithAndroidDeviceID(MakeDeviceRequest(true), OnLoginSuccess, OnLoginFailure);
    }

    public override void UnlinkDevice(Action success, Action<PlayFabError> failure)
    {
        PlayFabClientAPI.UnlinkAndroidDeviceID(new UnlinkAndroidDeviceIDRequest { AndroidDeviceId = m_userLoginInfo.m_deviceId },
            (result) => { success.InvokeSafe(); }, failure);
    }

    public override string SocialPlatformNameKey()
    {
        return LocalizationKeys.PopupSocialLogin.GooglePlay;
    }

    public override AbsSocialLogin GetSocialLoginClass()
    {
        if (m_socialLogin == null)
        {
            m_socialLogin = new PlayGamesLogin();
        }
        return m_socialLogin;
    }

    /// <summary>
    /// Without a result this is the platform's own service. Otherwise the linked accounts of the
    /// logged-in player tell which social login is in use.
    /// </summary>
    public override SocialLoginType GetSocialLoginType(LoginResult result)
    {
        if (result == null)
        {
            return SocialLoginType.GOOGLEPLAYGAMES;
        }

        UserAccountInfo accountInfo = result.InfoResultPayload != null ? result.InfoResultPayload.AccountInfo : null;
        if (accountInfo == null)
        {
            return SocialLoginType.NONE;
        }
        if (accountInfo.FacebookInfo != null && !string.IsNullOrEmpty(accountInfo.FacebookInfo.FacebookId))
        {
            return SocialLoginType.FACEBOOK;
        }
        if (accountInfo.GoogleInfo != null && !string.IsNullOrEmpty(accountInfo.GoogleInfo.GoogleId))
        {
            return SocialLoginType.GOOGLEPLAYGAMES;
        }
        return SocialLoginType.NONE;
    }

    public override string GetSocialAccountID(LoginResult result)
    {
        UserAccountInfo accountInfo = result != null && result.InfoResultPayload != null ? result.InfoResultPayload.AccountInfo : null;
        if (accountInfo == null)
        {
            return string.Empty;
        }

        switch (GetSocialLoginType(result))
        {
            case SocialLoginType.FACEBOOK:
                return accountInfo.FacebookInfo.FacebookId;
            case SocialLoginType.GOOGLEPLAYGAMES:
                return accountInfo.GoogleInfo.GoogleId;
            default:
                return string.Empty;
        }
    }

    public override string GetMandatoryVersion(Dictionary<string, string> serverVersion)
    {
        return GetVersionValue(serverVersion, MANDATORY_VERSION_KEY);
    }

    public override string GetLastVersion(Dictionary<string, string> serverVersion)
    {
        return GetVersionValue(serverVersion, LAST_VERSION_KEY);
    }

    public override string GetAppStoreLink(Dictionary<string, string> serverVersion)
    {
        return GetVersionValue(serverVersion, APP_STORE_LINK_KEY);
    }

    private static string GetVersionValue(Dictionary<string, string> serverVersion, string key)
    {
        string value;
        if (serverVersion != null && serverVersion.TryGetValue(key, out value))
        {
            return value;
        }
        return string.Empty;
    }

    private LoginWithAndroidDeviceIDRequest MakeDeviceRequest(bool createAccount)
    {
        return new LoginWithAndroidDeviceIDRequest
        {
            TitleId = PlayFabSettings.TitleId,
            AndroidDeviceId = m_userLoginInfo.m_deviceId,
            AndroidDevice = SystemInfo.deviceModel,
            OS = SystemInfo.operatingSystem,
            CreateAccount = createAccount,
            InfoRequestParameters = LoginInfoRequestParameters
        };
    }

    /// <summary>
    /// Google Play Games sign-in. The Play Games plugin is not part of this build, so the service is
    /// never signed in: a login reports AccountNotFound (the cascade moves on to the device login)
    /// and a link request fails.
    /// </summary>
    private sealed class PlayGamesLogin : AbsSocialLogin
    {
        public override void TryLogin(Action<LoginResult> success, Action<PlayFabError> failure)
        {
            failure.InvokeSafe(MakeError(PlayFabErrorCode.AccountNotFound, "Google Play Games not signed in"));
        }

        /// <summary>
        /// Reports no error (null), which lets the creation cascade go on to the device account.
        /// </summary>
        public override void CreateUser(Action<LoginResult> success, Action<PlayFabError> failure)
        {
            failure.InvokeSafe(null);
        }

        public override void LinkAccount(Action success, Action<PlayFabError> failure)
        {
            failure.InvokeSafe(MakeError(PlayFabErrorCode.AccountNotFound, "Google Play Games not available"));
        }

        public override void UnlinkAccount(Action success, Action<PlayFabError> failure)
        {
            // Nothing is linked, so there is nothing to remove.
            success.InvokeSafe();
        }

        public override void Logout()
        {
        }

        public override bool isSocialLoggedIn()
        {
            return false;
        }
    }
}
