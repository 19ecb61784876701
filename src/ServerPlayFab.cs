/*
 * Abstract base for a PlayFab session that holds the shared pieces the API helpers use: datasets,
 * player data, login handler, login result and a server clock. Subclasses implement Initialize,
 * AddWork, RefreshCurrentChallenge and the ID getters, and fill the state through the protected
 * setters. LicenseAPI and PlayerUtilsAPI read ServerTimeStamp, datasets and playerData from the
 * instance they point at and queue work through its AddWork. RedirectAPIs moves the three helpers
 * onto another instance. Server time is the login timestamp plus elapsed real time and two
 * adjustable offsets.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using System;

/// <summary>
/// Abstract class that is a structure of the current PlayFab interface that contains all APIs and synchronizations of local player data.
/// This is the core of the PlayFab implementation for Project Tempest.
/// </summary>
public abstract class ServerPlayFab 
{
    private LicenseAPI m_licenseAPI;
    private FlightActivityAPI m_flightActivityAPI;
    private PlayerUtilsAPI m_playerUtilsAPI;

    private AbsPlayFabLogin m_playfabLoginClass;
    private Datasets m_datasets;
    private PlayerData m_playerData;

    public static System.Action InitializationSuccess;
    public static System.Action<PlayFabError> InitializationFailed;
    private bool m_isInitialized;

    private LoginResult m_loginResult;
    private bool m_isTutorialCompleted;

    /// <summary>
    /// Server time in seconds at login; the base of ServerTimeStamp.
    /// </summary>
    private int m_serverLoginTimeStamp;
    /// <summary>
    /// Overwritten by SetRealTimeSinceStartupOffset.
    /// </summary>
    private float m_realTimeSinceStartupOffset;
    /// <summary>
    /// Accumulated by AddFixRealTimeSinceStartupOffset, unlike the offset above, which is replaced.
    /// </summary>
    private float m_realTimeSinceStartupFix;

    /// <summary>
    /// Only chains to the parameterless constructor; loginResult stays unset unless a subclass
    /// assigns it through the protected setter.
    /// </summary>
    public ServerPlayFab(LoginResult loginResult) : this()
    {

    }

    public ServerPlayFab()
    {

    }

    public LicenseAPI licenseAPI
    {
        get { return m_licenseAPI; }
        protected set { m_licenseAPI = value; }
    }

    public FlightActivityAPI flightActivityAPI
    {
        get { return m_flightActivityAPI; }
        protected set { m_flightActivityAPI = value; }
    }

    public PlayerUtilsAPI playerUtilsAPI
    {
        get { return m_playerUtilsAPI; }
        protected set { m_playerUtilsAPI = value; }
    }

    /// <summary>
    /// All three API fields must be assigned first, or the call throws a NullReferenceException.
    /// </summary>
    public void RedirectAPIs(ServerPlayFab newServerPlayFab)
    {
        m_licenseAPI.Redirect(newServerPlayFab);
        m_flightActivityAPI.Redirect(newServerPlayFab);
        m_playerUtilsAPI.Redirect(newServerPlayFab);
    }

    public AbsPlayFabLogin userLogin
    {
        get { return m_playfabLoginClass; }
        protected set { m_playfabLoginClass = value; }
    }

    public Datasets datasets
    {
        get { return m_datasets; }
        protected set { m_datasets = value; }
    }

    public PlayerData playerData
    {
        get { return m_playerData; }
        protected set { m_playerData = value; }
    }

    public bool isInitialized
    {
        get { return m_isInitialized; }
        protected set { m_isInitialized = value; }
    }

    private PlayFabError m_dataError = new PlayFabError();
    public PlayFabError dataError { get { return this.m_dataError; } }

    public LoginResult loginResult
    {
        get { return m_loginResult; }
        protected set { m_loginResult = value; }
    }

    public bool isTutorialCompleted
    {
        get { return m_isTutorialCompleted; }
        set { m_isTutorialCompleted = value; }
    }

    public bool isTutorial { get; protected set; }

    SocialLoginCheck m_socialLoginCheck = new SocialLoginCheck();

    public int serverLoginTimeStamp
    {
        get { return m_serverLoginTimeStamp; }
        protected set { m_serverLoginTimeStamp = value; }
    }

    public float RealTimeSinceStartupOffset { get { return m_realTimeSinceStartupOffset; } }

    /// <summary>
    /// Example: realtimeSinceStartup 100.2, offset 5, fix 0.5 gives 105.7.
    /// </summary>
    public float RealTimeSinceStartup { get { return Time.realtimeSinceStartup + m_realTimeSinceStartupOffset + m_realTimeSinceStartupFix; } }

    public void SetRealTimeSinceStartupOffset(float offset)
    {
        m_realTimeSinceStartupOffset = offset;
    }

    public void AddFixRealTimeSinceStartupOffset(float offset)
    {
        m_realTimeSinceStartupFix += offset;
    }

    public int ServerTimeStamp
    {
        // Example: login stamp 1000 and RealTimeSinceStartup 105.7 give 1000 + 106 = 1106; the
        // ceiling counts a partial second as a whole one.
        get { return m_serverLoginTimeStamp + Mathf.CeilToInt(RealTimeSinceStartup); }
    }

    public DateTime ServerDateTime
    {
        get { return ServerTimeStamp.ToSystemDateTime(); }
    }

    public void CheckLogin(System.Action<bool> needToLogin)
    {
        if (m_playfabLoginClass.HaveSessionKey())
        {
            PlayFabClientAPI.GetAccountInfo(
                new GetAccountInfoRequest(),
                (result) =>
                {
                    needToLogin(false);
                },
                (error) =>
                {
                    // A ServiceUnavailable error keeps the session so the player is not logged out
                    // during an outage; any other error clears it and asks for a new login.
                    if (error.Error != PlayFab.PlayFabErrorCode.ServiceUnavailable)
                    {
                        m_playfabLoginClass.Logout();
                        needToLogin(true);
                    }
                    else
                    {
                        needToLogin(false);
                    }
                });
        }
        else
        {
            // No stored session key: clear any login state and ask for a login.
            m_playfabLoginClass.Logout();
            needToLogin(true);
        }
    }

    public abstract void Initialize();

    public abstract void RefreshCurrentChallenge(System.Action onRefreshCompleted);

    public abstract void AddWork(APIRequest request);

    public abstract string getUserPlayFabId();

    public abstract string getUserSocialAccountId();

    /// <summary>
    /// Requires playerData to be set; overrides that replace this skip disposing it unless they
    /// call the base.
    /// </summary>
    public virtual void Dispose()
    {
        playerData.Dispose();
    }
}
