using System;
using System.Collections.Generic;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// Facebook sign-in through the Facebook SDK, and the PlayFab account linked to it.
/// </summary>
public class FacebookLogin : AbsSocialLogin
{
    private static readonly List<string> READ_PERMISSIONS = new List<string> { "public_profile" };

    public FacebookLogin()
    {
    }

    public override void TryLogin(Action<LoginResult> success, Action<PlayFabError> failure)
    {
        LoginToPlayFab(false, success, failure);
    }

    public override void CreateUser(Action<LoginResult> success, Action<PlayFabError> failure)
    {
        LoginToPlayFab(true, success, failure);
    }

    public override void LinkAccount(Action success, Action<PlayFabError> failure)
    {
        WithAccessToken((token) =>
        {
            PlayFabClientAPI.LinkFacebookAccount(new LinkFacebookAccountRequest { AccessToken = token, ForceLink = false },
                (result) =>
                {
                    RefreshProfile(success);
                }, failure);
        }, failure);
    }

    public override void UnlinkAccount(Action success, Action<PlayFabError> failure)
    {
        PlayFabClientAPI.UnlinkFacebookAccount(new UnlinkFacebookAccountRequest(), (result) =>
        {
            success.InvokeSafe();
        }, failure);
    }

    public override void Logout()
    {
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        m_socialUsername = string.Empty;
        m_avatarURL = string.Empty;
    }

    public override bool isSocialLoggedIn()
    {
        return FB.IsInitialized && FB.IsLoggedIn;
    }

    private void LoginToPlayFab(bool createAccount, Action<LoginResult> success, Action<PlayFabError> failure)
    {
        WithAccessToken((token) =>
        {
            LoginWithFacebookRequest request = new LoginWithFacebookRequest
            {
                TitleId = PlayFabSettings.TitleId,
                AccessToken = token,
                CreateAccount = createAccount,
                InfoRequestParameters = AbsPlayFabLogin.LoginInfoRequestParameters
            };
            PlayFabClientAPI.LoginWithFacebook(request, (result) =>
            {
                RefreshProfile(() => success.InvokeSafe(result));
            }, failure);
        }, failure);
    }

    /// <summary>
    /// Gives the access token of a signed-in Facebook session. In silent mode no sign-in UI is
    /// shown: a player who is not signed in gets AccountNotFound.
    /// </summary>
    private void WithAccessToken(Action<string> onToken, Action<PlayFabError> failure)
    {
        if (!FB.IsInitialized)
        {
            FB.Init(() =>
            {
                if (FB.IsInitialized)
                {
                    WithAccessToken(onToken, failure);
                }
                else
                {
                    failure.InvokeSafe(MakeError(PlayFabErrorCode.FacebookAPIError, "Facebook SDK not initialized"));
                }
            });
            return;
        }

        if (FB.IsLoggedIn && AccessToken.CurrentAccessToken != null)
        {
            onToken(AccessToken.CurrentAccessToken.TokenString);
            return;
        }

        if (m_silentLogin)
        {
            failure.InvokeSafe(MakeError(PlayFabErrorCode.AccountNotFound, "Facebook not signed in"));
            return;
        }

        FB.LogInWithReadPermissions(READ_PERMISSIONS, (result) =>
        {
            if (result != null && string.IsNullOrEmpty(result.Error) && !result.Cancelled && result.AccessToken != null)
            {
                onToken(result.AccessToken.TokenString);
            }
            else
            {
                string message = result == null ? "Facebook login failed" : (result.Cancelled ? "Facebook login cancelled" : result.Error);
                failure.InvokeSafe(MakeError(PlayFabErrorCode.FacebookAPIError, message));
            }
        });
    }

    /// <summary>
    /// Reads the Facebook name and picture; done is called whether the Graph call works or not.
    /// </summary>
    private void RefreshProfile(Action done)
    {
        FB.API("me?fields=name,picture.type(large)", HttpMethod.GET, (result) =>
        {
            if (result != null && result.ResultDictionary != null)
            {
                object name;
                if (result.ResultDictionary.TryGetValue("name", out name) && name != null)
                {
                    m_socialUsername = name.ToString();
                }

                object picture;
                if (result.ResultDictionary.TryGetValue("picture", out picture))
                {
                    Dictionary<string, object> pictureDict = picture as Dictionary<string, object>;
                    object data;
                    if (pictureDict != null && pictureDict.TryGetValue("data", out data))
                    {
                        Dictionary<string, object> dataDict = data as Dictionary<string, object>;
                        object url;
                        if (dataDict != null && dataDict.TryGetValue("url", out url) && url != null)
                        {
                            m_avatarURL = url.ToString();
                        }
                    }
                }
            }
            done.InvokeSafe();
        });
    }
}
