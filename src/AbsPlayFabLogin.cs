/*
 * Signs a player in to PlayFab by working through Facebook, the platform's social service and a
 * device id in turn, with the platform-specific steps left to subclasses. CascadeLogin picks a
 * start from the last stored login type, and TryNextLoginService advances m_loginType one step per
 * attempt, using itself as the failure callback so that an AccountNotFound error moves on to the
 * next service. OnLoginSuccess and SetPlayFabUserLoginInfo then fill UserLoginInfo, store the type
 * that worked and, possibly after setting a display name, call the success callback. LinkFacebook
 * and LinkSocial attach a social account to the signed-in player and then unlink the device and
 * the other social account. setCallback must be called before any cascade, because every outcome
 * path reports through the stored callbacks.
 */
using System;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Internal;
using Facebook.Unity;

using UnityEngine;

public abstract class AbsPlayFabLogin
{
    #region Static
    /// <summary>
    /// Raised whenever the username or avatar changes: after a link, a display-name update or a new
    /// avatar URL.
    /// </summary>
    public static event System.Action UpdateProfileInfo;
    /// <summary>
    /// Public static delegate field rather than an event, so any caller can replace it;
    /// OnLoginSuccess calls it with the PlayFab id before the user info is filled.
    /// </summary>
    public static System.Action<string> LoginSuccess;

    /// <summary>
    /// Steps of the login cascade in the order TryNextLoginService walks them; Failure serves as
    /// both "nothing stored" and the end of the create-user chain.
    /// </summary>
    protected enum LoginType : int
    {
        Facebook,
        SocialPlatform,
        DeviceID,
        Tutorial,
        Failure
    }

    public enum SocialLoginType : int
    {
        FACEBOOK,
        GAMECENTER,
        GOOGLEPLAYGAMES,
        NONE
    }

    /// <summary>
    /// Requests account info, user and read-only data, title data, inventory, virtual currency and
    /// statistics in one combined payload; SetPlayFabUserLoginInfo reads AccountInfo from
    /// InfoResultPayload.
    /// </summary>
    public static readonly GetPlayerCombinedInfoRequestParams LoginInfoRequestParameters = new GetPlayerCombinedInfoRequestParams
    {
        GetUserAccountInfo = true,
        GetUserData = true,
        GetUserReadOnlyData = true,
        UserReadOnlyDataKeys = UserDataKey,
        
        GetTitleData = true,
        GetUserInventory = true,
        GetUserVirtualCurrency = true,
        GetPlayerStatistics = true
    };

    public static readonly List<string> UserDataKey = new List<string>
    { 
        "FlightPlan",
        "Patents"
    };

    #endregion

    //Data
    public struct UserLoginInfo
    {
        public string m_playFabId;
        public string m_socialAccountId;
        public string m_deviceId;

        public string m_username;
        public SocialLoginType m_socialLoginType;

        public DateTime m_creationDate;
        public DateTime? m_lastLogin;

        public bool m_isNewlyCreated;
        public bool m_isSocialLogged;

        public string m_avatarURL;
    }

    /// <summary>
    /// Filled piece by piece by Create, the link methods, SetPlayFabUserLoginInfo and
    /// UpdateDisplayName.
    /// </summary>
    protected UserLoginInfo m_userLoginInfo;
    /// <summary>
    /// UserLoginInfo is a struct, so this returns a copy and changes made by callers never reach
    /// m_userLoginInfo.
    /// </summary>
    public UserLoginInfo UserInfo {
        get {
            return m_userLoginInfo;
        }
    }

    protected System.Action<LoginResult> m_successCallback;
    protected System.Action<PlayFabError> m_failureCallback;
    protected System.Action m_tutorialCallback;

    protected AbsSocialLogin m_facebookLogin;
    protected AbsSocialLogin m_socialLogin;
    protected LoginResult m_loginResultData;

    /// <summary>
    /// The next step to try, not the one in progress: each case of TryNextLoginService sets it
    /// before starting its attempt.
    /// </summary>
    protected LoginType m_loginType = LoginType.Failure;
    /// <summary>
    /// The step whose attempt was last started; OnLoginSuccess turns it into the stored login type,
    /// so it must be set before the attempt is started.
    /// </summary>
    private LoginType m_lastLoginType = LoginType.Failure;
    /// <summary>
    /// When true, a failed login shows the retry popup instead of falling through to the next
    /// service.
    /// </summary>
    private bool m_forceLoginType = false;

    protected AbsPlayFabLogin() { }

    public void setCallback( System.Action<LoginResult> success, System.Action<PlayFabError> failure )
    {
        m_successCallback = success;
        m_failureCallback = failure;
    }

    /// <summary>
    /// Always builds an AndroidPlayFabLogin, starts it with no social login, creates both social
    /// helpers and sets the device id before the first login.
    /// </summary>
    public static AbsPlayFabLogin Create()
    {
        RConsole.Log("AbsPlayFabLogin.Create()", DebugTags.DEBUG_PLAYFAB);

        AbsPlayFabLogin instance = null;

        instance = new AndroidPlayFabLogin();

        instance.m_userLoginInfo = new UserLoginInfo();
        instance.m_userLoginInfo.m_socialLoginType = SocialLoginType.NONE;
        instance.m_userLoginInfo.m_isSocialLogged = false;

        instance.m_facebookLogin = new FacebookLogin();
        instance.m_socialLogin = instance.GetSocialLoginClass();

        instance.SetDeviceUniqueId();

        // Sets the PlayFab title that every later client call uses.
        PlayFabSettings.TitleId = "YOUR_PLAYFAB_TITLE_ID";
        return instance;
    }

    #region social login

    public abstract void DeviceLogin();
    public abstract void SetDeviceUniqueId();
    public abstract void DeviceCreateUser();
    public abstract void UnlinkDevice(System.Action success, System.Action<PlayFabError> failure);

    public abstract string SocialPlatformNameKey();
    public abstract AbsSocialLogin GetSocialLoginClass();
    public abstract SocialLoginType GetSocialLoginType(LoginResult result);
    public abstract string GetSocialAccountID(LoginResult result);
    
    public abstract string GetMandatoryVersion(Dictionary<string, string> serverVersion);
    public abstract string GetLastVersion(Dictionary<string, string> serverVersion);
    public abstract string GetAppStoreLink(Dictionary<string, string> serverVersion);

    /// <summary>
    /// Lazily creates the Facebook helper if needed and turns silent login off, so the link can
    /// show the Facebook prompt.
    /// </summary>
    public void LinkFacebook(System.Action success, System.Action<PlayFabError> failure)
    {
        if (m_facebookLogin == null) {
            m_facebookLogin = new FacebookLogin();
        }
        
        m_facebookLogin.SetSilentLogin(false);
        m_facebookLogin.LinkAccount(() => {
            StoredLoginInfo.Instance().SetLastLoginInfo(StoredLoginInfo.eStoredLogin.eFacebookLogged);
            m_userLoginInfo.m_socialLoginType = SocialLoginType.FACEBOOK;
            m_userLoginInfo.m_avatarURL = m_facebookLogin.AvatarURL;

            var app = ApplicationContext.current;
            // The display name is changed only when the server context is ready and reports that
            // it may be changed; isLogin is false, so no login event or success callback follows.
            bool dontOrganes = app != null && app.isServerPlayfabInitialized && app.serverPlayFab.playerData.CanChangeDisplayName;
            if(dontOrganes) {
            	UpdateDisplayName(m_facebookLogin.SocialUsername, false);
			}

			ActionExtension.InvokeSafe(UpdateProfileInfo);

			// The device unlink runs first, and the social unlink and then success follow only if
			// it succeeds; any failure along the chain goes to the caller's failure callback.
			UnlinkDevice(() => {
				m_socialLogin.UnlinkAccount(success, failure);
			}, failure);
        }, error =>
        {
            // The Facebook account already belongs to another PlayFab player: storing Facebook as
            // the last login makes the next CascadeLogin force a Facebook login, and the app
            // restarts to run it.
            if(error.Error == PlayFab.PlayFabErrorCode.LinkedAccountAlreadyClaimed) {
                StoredLoginInfo.Instance().SetLastLoginInfo(StoredLoginInfo.eStoredLogin.eFacebookLogged);
                RConsole.Log("Login with Facebook!!!!! [LinkedAccountAlreadyClaimed]", DebugTags.DEBUG_PLAYFAB);
                ApplicationContext.current.Restart();
            } else {
                failure.InvokeSafe(error);
            }
        });
    }


    public void LinkSocial(System.Action success, System.Action<PlayFabError> failure)
    {
        if (m_socialLogin == null) {
            m_socialLogin = GetSocialLoginClass();
        }

        m_socialLogin.SetSilentLogin(false);
        m_socialLogin.LinkAccount(() => { 
            StoredLoginInfo.Instance().SetLastLoginInfo(StoredLoginInfo.eStoredLogin.eSocialLogged);
            // There is no LoginResult here, so null is passed and the subclass must handle that.
            m_userLoginInfo.m_socialLoginType = GetSocialLoginType(null);

            var app = ApplicationContext.current;
            bool dontOrganes = app != null && app.isServerPlayfabInitialized && app.serverPlayFab.playerData.CanChangeDisplayName;
            if(dontOrganes) {
            	UpdateDisplayName(m_socialLogin.SocialUsername, false);
			}

            ActionExtension.InvokeSafe(UpdateProfileInfo);

			// Mirrors LinkFacebook: after the device is unlinked, Facebook is logged out and
			// unlinked, so the player keeps only the platform social account.
			UnlinkDevice(() => {
				m_facebookLogin.Logout();
				m_facebookLogin.UnlinkAccount(success, failure);
			}, failure);
        }, error => 
        {
            if(error.Error == PlayFab.PlayFabErrorCode.LinkedAccountAlreadyClaimed) {
                StoredLoginInfo.Instance().SetLastLoginInfo(StoredLoginInfo.eStoredLogin.eSocialLogged);
                RConsole.Log("Login with Social!!!!! [LinkedAccountAlreadyClaimed]", DebugTags.DEBUG_PLAYFAB);

				// Both providers are logged out before the restart, and the stored value then
				// forces a platform social login on the next CascadeLogin.
				m_socialLogin.Logout();
				m_facebookLogin.Logout();

				ApplicationContext.current.Restart();
			} else {
				failure.InvokeSafe(error);
			}
        });
    }
    #endregion

    /// <summary>
    /// Example: a stored eSocialLogged value gives SocialPlatform with force on, so only the social
    /// service is tried and a failure brings up the retry popup; anything else starts at Facebook
    /// and cascades Facebook, social, device, tutorial.
    /// </summary>
    public void CascadeLogin(System.Action tutorial) {
        m_tutorialCallback = tutorial;
        StoredLoginInfo.eStoredLogin lastLoginInfo = StoredLoginInfo.Instance().GetLastLoginInfo();
        LoginType lastLogin = FronLoginInfoToLoginType(lastLoginInfo);
		RConsole.Log("LastLoginInfo " + lastLogin, DebugTags.DEBUG_PLAYFAB);
        if(lastLogin != LoginType.Failure) {
            m_loginType = lastLogin;
            m_forceLoginType = true;
        } else {
            m_loginType = LoginType.Facebook;
            m_forceLoginType = false;
        }
        // Both providers go silent, so the automatic attempts don't show sign-in prompts.
        m_socialLogin.SetSilentLogin(true);
        m_facebookLogin.SetSilentLogin(true);
        TryNextLoginService(null);
    }


    /// <summary>
    /// Starts at SocialPlatform and clears the tutorial callback; OnLoginSuccess finishes the flow
    /// on success.
    /// </summary>
    public void CascadeCreateUser() {
        RConsole.Log("Creating new user", DebugTags.DEBUG_PLAYFAB);
        m_tutorialCallback = null;
        m_loginType = LoginType.SocialPlatform;
        TryNextCreateUserService(null);
    }


    /// <summary>
    /// Any non-null error ends the chain at once through the failure callback, so the DeviceID step
    /// runs only when this is called again with null.
    /// </summary>
    protected void TryNextCreateUserService(PlayFabError error)
    {
        if(error != null) {
            RConsole.Log("TryNextCreateUserService error " + error.GenerateErrorReport(), DebugTags.DEBUG_PLAYFAB);
            m_failureCallback.InvokeSafe(error);
            return;
        }

        RConsole.Log("ServerPlayFab create user type "+m_loginType, DebugTags.DEBUG_PLAYFAB);

        switch (m_loginType)
        {
            case LoginType.SocialPlatform:
                RConsole.Log("ServerPlayFab SocialPlatform ", DebugTags.DEBUG_PLAYFAB);
                m_loginType = LoginType.DeviceID;
                m_lastLoginType = LoginType.SocialPlatform;
                m_socialLogin.SetSilentLogin(true);
                // m_loginType was already moved to DeviceID, so the next null call creates a
                // device user.
                m_socialLogin.CreateUser(OnLoginSuccess, TryNextCreateUserService);
                break;
            case LoginType.DeviceID:
                m_loginType = LoginType.Failure;
                m_lastLoginType = LoginType.DeviceID;
                RConsole.Log("Try Device create user", DebugTags.DEBUG_PLAYFAB);
                DeviceCreateUser();
                break;
            // Reached once the chain has passed DeviceID (m_loginType is Failure), or for any
            // other value, and reports UserisNotValid.
            default:
                PlayFabError errorNotValid = new PlayFabError();
                errorNotValid.Error = PlayFabErrorCode.UserisNotValid;
                errorNotValid.ErrorMessage = "UNABLE TO CREATE A NEW USER";
                m_failureCallback.InvokeSafe(errorNotValid);
                break;
        } 
    }

    // shows a restart popup when service login failed
    private void ShowLoginPopupRetry(PlayFabError error) {
        // Silent login is turned off on both providers, so the retry can show sign-in prompts.
        m_facebookLogin.Logout();
        m_facebookLogin.SetSilentLogin(false);
        m_socialLogin.Logout();
        m_socialLogin.SetSilentLogin(false);

        string errorBody = "popup_init_failed_playfabconnection";

        ApplicationContext.current.ui.ShowPopupContentKey(UIPopupContent.Layout.ERROR, "popup_init_failed_title", errorBody, "popup_init_failed_retry", null,
            () => 
            {
                // m_loginType was left on the forced step, so the retry repeats that same service.
                TryNextLoginService(null);
            }, null, true, true);
    }

    protected void TryNextLoginService(PlayFabError error)
    {
        // AccountNotFound counts as "try the next service"; every other error stops the cascade.
        if(error != null && error.Error != PlayFabErrorCode.AccountNotFound) {
            RConsole.Log("TryNextLoginService ERROR on m_loginType: "+m_loginType, DebugTags.DEBUG_PLAYFAB);
            RConsole.Log("TryNextLoginService ERROR Report: " + error.GenerateErrorReport(), DebugTags.DEBUG_PLAYFAB);
            m_failureCallback.InvokeSafe(error);
            return;
        }

        RConsole.Log("TryNextLoginService m_loginType "+m_loginType, DebugTags.DEBUG_PLAYFAB);

        switch (m_loginType)
        {
            case LoginType.Facebook:
                m_lastLoginType = LoginType.Facebook;
                // In forced mode m_loginType stays on Facebook, so ShowLoginPopupRetry retries
                // Facebook; otherwise an AccountNotFound error falls through to SocialPlatform.
                if(m_forceLoginType) {
                    m_loginType = LoginType.Facebook;
                    m_facebookLogin.TryLogin(OnLoginSuccess, ShowLoginPopupRetry);
                } else {
                    m_loginType = LoginType.SocialPlatform;
                    m_facebookLogin.TryLogin(OnLoginSuccess, TryNextLoginService);
                }
                break;
            case LoginType.SocialPlatform:
                RConsole.Log("TryNextLoginService SocialPlatform ", DebugTags.DEBUG_PLAYFAB);
                m_lastLoginType = LoginType.SocialPlatform;
                if(m_forceLoginType) {
                    m_loginType = LoginType.SocialPlatform;
                    m_socialLogin.TryLogin(OnLoginSuccess, ShowLoginPopupRetry);
                } else {
                    m_loginType = LoginType.DeviceID;
                    m_socialLogin.TryLogin(OnLoginSuccess, TryNextLoginService);
                }
                break;
            case LoginType.DeviceID:
                m_lastLoginType = LoginType.DeviceID;
                // m_loginType is advanced before DeviceLogin, so a later call to this method with
                // a null or AccountNotFound error goes on to the tutorial step.
                m_loginType = LoginType.Tutorial;
                RConsole.Log("TryNextLoginService DeviceID", DebugTags.DEBUG_PLAYFAB);
                DeviceLogin();
                break;
            // Also the default, so any unexpected value ends in the tutorial callback.
            case LoginType.Tutorial:
            default:
                m_lastLoginType = LoginType.Tutorial;
                RConsole.Log("Start with tutorial", DebugTags.DEBUG_PLAYFAB);
                m_tutorialCallback.InvokeSafe();
                break;
        } 
    }
        
    protected void OnLoginSuccess(LoginResult result)
    {
        LoginSuccess.InvokeSafe(result.PlayFabId);
        SetPlayFabUserLoginInfo(result);
        // Example: Facebook fails with AccountNotFound and social then succeeds, so
        // m_lastLoginType is SocialPlatform, eSocialLogged is stored and the next CascadeLogin
        // forces social; device or tutorial logins store eUnknown.
        StoredLoginInfo.Instance().SetLastLoginInfo(FronLoginTypeToLoginInfo(m_lastLoginType));
        //Set already performed silent login to avoid blocking popups when User signs out
        m_socialLogin.SetSilentLogin(true);
        m_facebookLogin.SetSilentLogin(true);
    }

    protected void OnLoginFailure( PlayFabError error )
    {
        RConsole.Log("LOGIN FAILURE", DebugTags.DEBUG_PLAYFAB);
        m_failureCallback.InvokeSafe(error);
    }

    protected void SetPlayFabUserLoginInfo( LoginResult result )
    {
        RConsole.Log(result.PlayFabId, DebugTags.DEBUG_PLAYFAB);
        m_loginResultData = result;

        // The avatar falls back to an empty string when the payload has no account or title info.
        m_userLoginInfo.m_avatarURL = result.InfoResultPayload.AccountInfo != null
            && result.InfoResultPayload.AccountInfo.TitleInfo != null ? result.InfoResultPayload.AccountInfo.TitleInfo.AvatarUrl : string.Empty;

        m_userLoginInfo.m_socialLoginType = GetSocialLoginType(m_loginResultData);
        m_userLoginInfo.m_playFabId = result.PlayFabId;
        m_userLoginInfo.m_socialAccountId = GetSocialAccountID(m_loginResultData);

        m_userLoginInfo.m_creationDate = result.InfoResultPayload.AccountInfo.Created;
        m_userLoginInfo.m_lastLogin = result.LastLoginTime;
        m_userLoginInfo.m_isNewlyCreated = result.NewlyCreated;
        // Social-logged means the subclass reported any type other than NONE.
        m_userLoginInfo.m_isSocialLogged = (m_userLoginInfo.m_socialLoginType != SocialLoginType.NONE);

        //The the account is just created set the display name
        if (m_loginResultData.NewlyCreated || string.IsNullOrEmpty(result.InfoResultPayload.AccountInfo.TitleInfo.DisplayName)) {
            // Prefers the social username and falls back to the Guest_ form built from the PlayFab
            // id.
            if(m_socialLogin.isSocialLoggedIn() && !string.IsNullOrEmpty(m_socialLogin.SocialUsername)) {
                UpdateDisplayName(m_socialLogin.SocialUsername);
            } else {
            	UpdateDisplayName(GetGuestName());
            }
        } else {
            // Kept as Guest only if the display name is missing here; otherwise the formatted
            // title display name is used.
            string displayName = "Guest"; //this is for when the user has not a username
            if (result.InfoResultPayload.AccountInfo != null && result.InfoResultPayload.AccountInfo.TitleInfo != null && !string.IsNullOrEmpty(result.InfoResultPayload.AccountInfo.TitleInfo.DisplayName)) {
                displayName = AppUtils.FormatDisplayName(result.InfoResultPayload.AccountInfo.TitleInfo.DisplayName);
            }

            m_userLoginInfo.m_username = displayName;

            SendLoginEvent();
            
            m_successCallback.InvokeSafe(m_loginResultData);
        }
    }

    /// <summary>
    /// Writes an AC_UserLoginInfo player event with the login type and device details; both
    /// callbacks are null, so the result of the write is ignored.
    /// </summary>
    protected void SendLoginEvent()
    {
        string socialLoginString = "UNKNOWN";
        switch(m_userLoginInfo.m_socialLoginType) {
            case SocialLoginType.FACEBOOK:
                socialLoginString = "Facebook";
                break;
            case SocialLoginType.GAMECENTER:
                socialLoginString = "GameCenter";
                break;
            case SocialLoginType.GOOGLEPLAYGAMES:
                socialLoginString = "GooglePlay";
                break;
            // NONE and any unknown value are reported as Android Device.
            case SocialLoginType.NONE:
            default:
                socialLoginString = "Android Device";
                break;
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>()
        { 
            {"LoginType", socialLoginString },
            
            {"DeviceModel", SystemInfo.deviceModel },
            {"DeviceName", SystemInfo.deviceName },
            {"DeviceType", SystemInfo.deviceType.ToString() },
            {"OperatingSystem", SystemInfo.operatingSystem },
            {"OperatingSystemFamily", SystemInfo.operatingSystemFamily.ToString() },
            {"AppVersion", Application.version },
            {"DeviceUniqueIdentifier", m_userLoginInfo.m_deviceId},

        };

        var request = new WriteClientPlayerEventRequest()
        {
            EventName = "AC_UserLoginInfo",
            Body = parameters,
        };
            
        PlayFabClientAPI.WritePlayerEvent(request, null, null);
    }

    /// <summary>
    /// Only a name that is empty or still contains the guest name may be replaced, and an empty
    /// displayName is ignored; with isLogin true, the server reply also sends the login event and
    /// calls the success callback.
    /// </summary>
    private void UpdateDisplayName(string displayName, bool isLogin = true) 
    {
        RConsole.Log("DisplayName try update to: " + displayName, DebugTags.DEBUG_PLAYFAB);

        if(!string.IsNullOrEmpty(m_userLoginInfo.m_username)
           && !m_userLoginInfo.m_username.Contains(GetGuestName())) {
            return;
        }
        if(string.IsNullOrEmpty(displayName)) {
            RConsole.Log("DisplayName is null", DebugTags.DEBUG_PLAYFAB);
            return;
        }
        PlayFabClientAPI.UpdateUserTitleDisplayName(
            new UpdateUserTitleDisplayNameRequest { DisplayName = displayName },
            result => 
        {    
            RConsole.Log("The player's display name is now: " + result.DisplayName, DebugTags.DEBUG_PLAYFAB);
            m_userLoginInfo.m_username = AppUtils.FormatDisplayName(result.DisplayName);

            // The cached player data is updated only once the server context exists;
            // UpdateProfileInfo fires in either case.
            if(ApplicationContext.current.isServerPlayfabInitialized) {
                ApplicationContext.current.serverPlayFab.playerData.userDisplayName = m_userLoginInfo.m_username;
                ApplicationContext.current.serverPlayFab.playerData.prettyDisplayName = m_userLoginInfo.m_username;
                ApplicationContext.current.serverPlayFab.playerData.userAirlineData.Name = m_userLoginInfo.m_username;
            }

            ActionExtension.InvokeSafe(UpdateProfileInfo);

            if(isLogin) {
                SendLoginEvent();
                m_successCallback.InvokeSafe(m_loginResultData);
            }
        },
            error => { 
            m_failureCallback.Invoke(error); 
        }, null);
    }

    public void UpdateAvatarURL()
    {
        if(FB.IsLoggedIn) {
            // Asks the Facebook Graph API for the large picture and walks the picture, data, url
            // nested dictionaries with a key check at each level.
            FB.API("me?fields=picture.type(large)", HttpMethod.GET, (result) => 
            {
                if (result.ResultDictionary.ContainsKey("picture")
                    && (result.ResultDictionary["picture"] as Dictionary<string, object>).ContainsKey("data")
                    && ((result.ResultDictionary["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>).ContainsKey("url")) {
                    Dictionary<string, object> srtUrl = (result.ResultDictionary["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>;
                    string avatarURL = srtUrl["url"].ToString();
                    // Only a non-empty URL is stored locally, sent to PlayFab, with the result
                    // ignored, and announced through UpdateProfileInfo.
                    if(!string.IsNullOrEmpty(avatarURL)) {
                        m_userLoginInfo.m_avatarURL = avatarURL;
                        PlayFabClientAPI.UpdateAvatarUrl(new UpdateAvatarUrlRequest { ImageUrl = avatarURL }, null, null);
                        ActionExtension.InvokeSafe(UpdateProfileInfo);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Builds the name from the Guest prefix and the PlayFab id, so UpdateDisplayName's Contains
    /// check treats any name built here as replaceable.
    /// </summary>
    public string GetGuestName() {
        return "{0}_{1}".Format("Guest", m_userLoginInfo.m_playFabId);
    }

    public bool HaveSessionKey()
    {
        return PlayFabClientAPI.IsClientLoggedIn();
    }

    /// <summary>
    /// Only clears the PlayFab HTTP auth key; Facebook and platform social sessions are left as
    /// they are.
    /// </summary>
    public void Logout()
    {
        PlayFabHttp.SetAuthKey(string.Empty);
    }

    /// <summary>
    /// Only the two social values map to a login type; any other stored value gives Failure, which
    /// CascadeLogin treats as "start the full cascade".
    /// </summary>
    private static LoginType FronLoginInfoToLoginType(StoredLoginInfo.eStoredLogin eStoredLoginInfo)
    {
        LoginType eLoginType = LoginType.Failure;

        switch (eStoredLoginInfo)
        {
            case StoredLoginInfo.eStoredLogin.eFacebookLogged:
                eLoginType = LoginType.Facebook;
                break;
            case StoredLoginInfo.eStoredLogin.eSocialLogged:
                eLoginType = LoginType.SocialPlatform;
                break;
            default:
                eLoginType = LoginType.Failure;
                break;
        }

        return eLoginType;
    }

    /// <summary>
    /// DeviceID and Tutorial map to eUnknown, so after a device login the next CascadeLogin runs
    /// the full cascade again.
    /// </summary>
    private static StoredLoginInfo.eStoredLogin FronLoginTypeToLoginInfo(LoginType eLoginType)
    {
        StoredLoginInfo.eStoredLogin eStoredLoginInfo = StoredLoginInfo.eStoredLogin.eUnknown;

		RConsole.Log("FronLoginTypeToLoginInfo " + eLoginType.ToString(), DebugTags.DEBUG_PLAYFAB);
        switch (eLoginType)
        {
            case LoginType.Facebook:
                eStoredLoginInfo = StoredLoginInfo.eStoredLogin.eFacebookLogged;
                break;
            case LoginType.SocialPlatform:
                eStoredLoginInfo = StoredLoginInfo.eStoredLogin.eSocialLogged;
                break;
            default:
                eStoredLoginInfo = StoredLoginInfo.eStoredLogin.eUnknown;
                break;
        }

        return eStoredLoginInfo;
    }
}
