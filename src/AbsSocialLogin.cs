using System;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// One social sign-in service (Facebook or the platform service) and its PlayFab account link.
/// In silent mode a service never shows its own sign-in UI: when it is not already signed in, the
/// login reports AccountNotFound so the cascade moves on.
/// </summary>
public abstract class AbsSocialLogin
{
    protected bool m_silentLogin = true;
    protected string m_socialUsername = string.Empty;
    protected string m_avatarURL = string.Empty;

    public string SocialUsername { get { return m_socialUsername; } }

    public string AvatarURL { get { return m_avatarURL; } }

    public void SetSilentLogin(bool silent)
    {
        m_silentLogin = silent;
    }

    /// <summary>
    /// Logs into PlayFab with an existing account linked to this service.
    /// </summary>
    public abstract void TryLogin(Action<LoginResult> success, Action<PlayFabError> failure);

    /// <summary>
    /// Logs into PlayFab through this service, creating the account when none is linked yet.
    /// </summary>
    public abstract void CreateUser(Action<LoginResult> success, Action<PlayFabError> failure);

    /// <summary>
    /// Links this service to the PlayFab account currently logged in.
    /// </summary>
    public abstract void LinkAccount(Action success, Action<PlayFabError> failure);

    public abstract void UnlinkAccount(Action success, Action<PlayFabError> failure);

    public abstract void Logout();

    public abstract bool isSocialLoggedIn();

    protected static PlayFabError MakeError(PlayFabErrorCode code, string message)
    {
        PlayFabError error = new PlayFabError();
        error.Error = code;
        error.ErrorMessage = message;
        return error;
    }
}
