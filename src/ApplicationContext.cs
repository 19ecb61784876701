/*
 * Holds the app-wide UI, animator, audio, asset bundle, notification and PlayFab server managers,
 * reached through the static current property. SetCurrent swaps the active instance, raising the
 * leaving event for the old one before the entering event for the new one. Restart disposes the
 * server object, flushes UI queues, cancels in-app notifications, clears session menu state and
 * pushes the init page again. ResetForDataResync clears contract prefs and the airport before
 * running Restart. TutorialCompletedLogin logs in again, hands the old server's APIs to a new game
 * server and finishes once server initialization succeeds.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using UnityEngine;

public class ApplicationContext 
{
    #region Private data

    /// <summary>
    /// The single active context; it is replaced only through SetCurrent.
    /// </summary>
    private static ApplicationContext m_current;

    private readonly UIManager m_uiManager;
    private readonly UIMonoAnimatorManager m_animatorManager;

    /// <summary>
    /// Not readonly, because SetServerPlayFab and a completed tutorial login both replace it.
    /// </summary>
    private ServerPlayFab m_serverPlayFab;

    private readonly NotificationsManager m_notificationsManager;

    private readonly AssetBundleManager m_assetBundleManager;
    private AudioManager m_audioManager;

    #endregion

    #region Public

    /// <summary>
    /// This form leaves the asset bundle and notification managers null, which is why Restart
    /// null-checks notificationsManager.
    /// </summary>
    public ApplicationContext(UIManager uiManager, UIMonoAnimatorManager animatorManager, AudioManager audioManager)
    {
        this.m_uiManager = uiManager;
        this.m_animatorManager = animatorManager;
        this.m_audioManager = audioManager;
    }

    public ApplicationContext(UIManager uiManager,
                              UIMonoAnimatorManager animatorManager,
                              AssetBundleManager assetBundleManager,
                              AudioManager audioManager,
                              NotificationsManager notificationsManager)
        : this(uiManager, animatorManager, audioManager)
    {
        this.m_assetBundleManager = assetBundleManager;
        this.m_notificationsManager = notificationsManager;
    }

    public static ApplicationContext current
    {
        get { return m_current; }
    }

    public static event Action<ApplicationContext> OnLeavingContext;
    public static event Action<ApplicationContext> OnEnteringContext;
    public static event Action OnServerPlayFabSet;

    /// <summary>
    /// A null instance, or the one already current, is ignored, so no events fire. The leaving
    /// event fires only if a context existed, and it fires before the field changes, so its
    /// handlers receive the old context.
    /// </summary>
    public static void SetCurrent(ApplicationContext instance)
    {
        if (instance != null && instance != m_current)
        {
            if (m_current != null)
            {
                OnLeavingContext.Raise(m_current);
            }

            m_current = instance;
            OnEnteringContext.Raise(m_current);
        }
    }

    public UIManager ui
    {
        get { return m_uiManager; }
    }

    public UIMonoAnimatorManager animatorManager
    {
        get { return m_animatorManager; }
    }

    public ServerPlayFab serverPlayFab
    {
        get { return m_serverPlayFab; }
    }

    public NotificationsManager notificationsManager
    {
        get { return m_notificationsManager; }
    }

    public AssetBundleManager assetBundleManager
    {
        get { return m_assetBundleManager; }
    }

    public AudioManager audioManager
    {
        get { return m_audioManager; }
    }

    public bool forceTutorial { get; set; }

    public bool isTutorialInProgress { get; set; }

    /// <summary>
    /// False while no server is set, so callers need no separate null test.
    /// </summary>
    public bool isServerPlayfabInitialized
    {
        get
        {
            return serverPlayFab != null && serverPlayFab.isInitialized;
        }
    }
    /// <summary>
    /// objs must carry an AppContextReferences component. The UI manager receives the static
    /// current context, not this instance.
    /// </summary>
    public void SetContextReferences(GameObject objs)
    {
        AppContextReferences references = objs.GetComponent<AppContextReferences>();
        m_uiManager.InitWith(current, references.scaledCanvases, references.nonScaledCanvases);
    }

    /// <summary>
    /// Contract prefs and the cached airport are cleared first; Restart then runs the shared
    /// teardown and reload.
    /// </summary>
    public void ResetForDataResync()
    {
        ContractsGenerator.Instance.ClearPlayerPrefs();
        RW_Main.Airport = null;

        this.Restart();        
    }

    public void Restart()
    {
        RConsole.Log("ApplicationContext.Restart", DebugTags.DEBUG_PLAYFAB);

        // The server may not be set yet, for example on a restart before login.
        if (m_serverPlayFab != null)
        {
            m_serverPlayFab.Dispose();
        }

        ui.FlushAllQueues();

        // Skipped when the manager is null (three-argument constructor) or not yet initialised.
        if (notificationsManager != null && notificationsManager.isInitialized)
        {
            notificationsManager.CancelAllInAppNotifications();
        }

        SessionMenuValue.Reset();
        SessionMenuValue.MenuExitAirportSelected = null;
        isTutorialInProgress = false;

        // Pushing InitContent again restarts the startup flow with the current context.
        ui.PushNewPageFromPrefab("InitContent", current, true);
    }    

    /// <summary>
    /// m_serverPlayFab must already be set, because the login callback calls RedirectAPIs on it
    /// before replacing it with the new ServerPlayFabGame.
    /// </summary>
    public void TutorialCompletedLogin(APIRequest request, System.Action success, System.Action<PlayFabError> failure)
    {
        RConsole.Log("TutorialCompletedLogin", DebugTags.DEBUG_PLAYFAB);

        AbsPlayFabLogin userLogin = AbsPlayFabLogin.Create();

        userLogin.setCallback(
            (LoginResult result) =>
            {
                ServerPlayFab newServerPlayfab = new ServerPlayFabGame(result, userLogin);
                m_serverPlayFab.RedirectAPIs(newServerPlayfab);
                m_serverPlayFab = newServerPlayfab;
                m_serverPlayFab.Initialize();
                // Declared null first so the lambda can refer to itself and unsubscribe from the
                // static event, so it runs for only one initialization.
                System.Action OnSilentLoginCompleted = null;
                OnSilentLoginCompleted = () =>
                {
                    if (request != null)
                    {
                        m_serverPlayFab.AddWork(request);
                    }
                    
                    ServerPlayFab.InitializationSuccess -= OnSilentLoginCompleted;
                    RW_Main.UpdateTimeUtc(m_serverPlayFab.ServerDateTime);
                    RW_Main.AirlineStaticData.AddUserAirlineData(m_serverPlayFab.playerData.userAirlineData);
                    
                    isTutorialInProgress = false;

                    // The back button stays disabled while the new server still reports tutorial
                    // mode.
                    m_uiManager.BackButtonEnabled = !m_serverPlayFab.isTutorial;

                    RAnalytics.DesignEvents("MAINMENU", "Login", "New", serverPlayFab.userLogin.UserInfo.m_socialLoginType.ToString(), null);

                    // get players initial currency amounts for analytics
                    var userVirtualCurrency = serverPlayFab.loginResult.InfoResultPayload.UserVirtualCurrency;

                    // TryGetValue writes 0 to the out variable when a key is missing, so an absent
                    // "PP" entry is reported as 0, just like a null dictionary.
                    var buildsCnt = 0;
                    if (userVirtualCurrency != null)
                    {
                        userVirtualCurrency.TryGetValue("PP", out buildsCnt);
                    }

                    var sfCnt = 0;
                    if (userVirtualCurrency != null)
                    {
                        userVirtualCurrency.TryGetValue("SF", out sfCnt);
                    }
                    var pmCnt = 0;
                    if (userVirtualCurrency != null)
                    {
                        userVirtualCurrency.TryGetValue("PM", out pmCnt);
                    }

                    RAnalytics.SourceResource(RAnalytics.Currencies.FP, buildsCnt, RAnalytics.ItemTypes.NewUser, RAnalytics.ItemTypes.NewUser.ToString());
                    RAnalytics.SourceResource(RAnalytics.Currencies.Soft, sfCnt, RAnalytics.ItemTypes.NewUser, RAnalytics.ItemTypes.NewUser.ToString());
                    RAnalytics.SourceResource(RAnalytics.Currencies.Hard, pmCnt, RAnalytics.ItemTypes.NewUser, RAnalytics.ItemTypes.NewUser.ToString());

                    success.InvokeSafe();
                };

                ServerPlayFab.InitializationSuccess += OnSilentLoginCompleted;
                // The indicator is shown after subscribing and covers the wait between Initialize
                // and the success event.
                m_uiManager.ShowFullScreenActivityIndicator();

            },
            (PlayFabError error) =>
            {
                // Invoked directly, so failure must not be null when a login error occurs.
                failure.Invoke(error);
            }
        );
        // Starts the login. The callbacks above run when it completes.
        userLogin.CascadeCreateUser();
    }

    public void SetServerPlayFab(ServerPlayFab serverPlayFab)
    {
        m_serverPlayFab = serverPlayFab;

        // Raised after the assignment so handlers read the new server.
        OnServerPlayFabSet.InvokeSafe();
    }

    #endregion
}
