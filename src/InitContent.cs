using UnityEngine;
using PlayFab;
using UTNotifications;
using System.Collections.Generic;
using static CJM.CommonJobs;

/// <summary>
/// Inicializa todo lo necesario para el juego y una vez hemos ido al Main Menu no hay vuelta atras en el juego
/// </summary>
public class InitContent : UIContent
{
    /// <summary>
    /// Kept as float so the int step counter divides to a fraction, e.g. 3 / 8f = 0.375. A full run
    /// adds exactly 8: language, notifications, RW_Main, server data, IAP, asset bundles, and one
    /// per OnInitializationEnd call (which runs twice).
    /// </summary>
    private const float NUM_OPERATIONS = 8f; // number of inits to show progression percent
    /// <summary>
    /// Static, so it survives restarts and new InitContent instances within the process; only the
    /// first login since launch can report the push notification that opened the app.
    /// </summary>
    static bool m_firstLogin = true;
    private LoadingContent m_loadingContent;
    private int m_completedSteps;
    private bool m_mainInitialized;
    private bool m_playfabInitialized;

    const string NULL_PUSH_NOTIFICATION = "null";
    private string m_pushNotificationClicked = NULL_PUSH_NOTIFICATION;

    /// <summary>
    /// Activates (shows) the uicontent and start the time to show the loading content
    /// </summary>
    public override void ContentDidLoad()
    {
        m_loadingContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<LoadingContent>("LoadingContent", appContext);
        // Waits one frame before showing the loading screen and starting initialization.
        NextFrameExecutionJob.Start(ShowLoading);
    }

    /// <summary>
    /// Called when InitContent is going to unload to clean the content
    /// </summary>
    protected override void ContentWillUnload()
    {
        base.ContentWillUnload();

        // Handlers are also removed on unload, so pending init callbacks cannot reach content that
        // has been unloaded.
        Dispose();
    }

    /// <summary>
    /// Shows the loading content
    /// </summary>
    private void ShowLoading()
    {
        if (m_loadingContent != null)
        {
            m_loadingContent.Show(QueuePushMode.DEFAULT);
        }

        Initialize();
    }

    /// <summary>
    /// Initializes the uicontent 
    /// </summary>
    private void Initialize()
    {
        //Init counter for init complete
        m_completedSteps = 0;
        //Check if we have internet connection, if not show System Exit
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // No connection detected to INIT the application.
            RConsole.Log("Connection error on init!", DebugTags.DEBUG_INIT);

            // Shown before localization loads. Retry restarts the whole app context, not just the
            // network check.
            uiManager.ShowPopupContentKey(UIPopupContent.Layout.ERROR, "Error", "Network Connection Error", "Retry", null, appContext.Restart, null);

            return;
        }

        //Start layer by layer
        InitializeLanguageManager();
    }

    /// <summary>
    /// Setups the language manager
    /// </summary>
    private void InitializeLanguageManager()
    {
        //Language init
        RConsole.Log("LanguageManager init loading at " + Time.realtimeSinceStartup, DebugTags.DEBUG_INIT);
        // Removing before adding keeps one subscription even if a restart runs this again. Without
        // it the handler would fire twice and advance the step counter twice.
        Localization.instance.InitializationSuccess -= LanguageManagerInitSuccess;
        Localization.instance.InitializationFailed -= LanguageManagerInitFailed;
        Localization.instance.InitializationSuccess += LanguageManagerInitSuccess;
        Localization.instance.InitializationFailed += LanguageManagerInitFailed;
        Localization.instance.Initialize("Localization/");
    }

    /// <summary>
    /// Setups the row_main and the playfab login
    /// </summary>
    private void InitializePlayFabLoginAndRWMain()
    {
        m_loadingContent.SetAdditionalText("DownloadingData");
        //RW_Main init
        RConsole.Log("RW_Main init loading at " + Time.realtimeSinceStartup, DebugTags.DEBUG_INIT);
        // RW_Main events are static and outlive this content, so duplicates are removed first.
        // Runs alongside the PlayFab login; OnInitializationEnd joins both branches.
        RW_Main.InitializationSuccess -= RW_MainInitSuccess;
        RW_Main.InitializationFailed -= RW_MainInitFailed;
        RW_Main.InitializationSuccess += RW_MainInitSuccess;
        RW_Main.InitializationFailed += RW_MainInitFailed;
        RW_Main.InitAsync();


        //PlayFab Login
        RConsole.Log("PlayFabLogin at " + Time.realtimeSinceStartup, DebugTags.DEBUG_INIT);

        PlayFabLogin();
    }

    /// <summary>
    /// Sets the playerfab server with the user data and server datasets
    /// </summary>
    /// <param name="serverPlayFab"></param>
    private void StartServerPlayFabInit( ServerPlayFab serverPlayFab )
    {
        RConsole.Log("StartServerPlayFabInit at " + Time.realtimeSinceStartup, DebugTags.DEBUG_INIT);
        m_loadingContent.SetAdditionalText("DownloadingData");
        appContext.SetServerPlayFab(serverPlayFab);
        
        ServerPlayFab.InitializationSuccess -= ServerPlayFabInitSuccess;
        ServerPlayFab.InitializationFailed -= ServerPlayFabInitFailed;
        ServerPlayFab.InitializationSuccess += ServerPlayFabInitSuccess;
        ServerPlayFab.InitializationFailed += ServerPlayFabInitFailed;
        appContext.serverPlayFab.Initialize();
    }

    private void InitializeIAPAndAds()
    {
        RConsole.Log("InitializeIAPAndAds at " + Time.realtimeSinceStartup, DebugTags.DEBUG_INIT);
        //StoreManager init
        StoreManager.instance.InitializePurchasing(new App_StoreManager(), InitializeIAPSuccess, InitializeIAPFailed);

        //Video Ads
        AdController adController = AdController.Instance;
        if (!adController.Initialized)
            adController.Init(AdType.Types.REWARDED);

        // Reads configData from the server datasets, so this must run only after
        // ServerPlayFabInitSuccess.
        adController.SetAdRepetitions("TimeAd", new Repetitions("TimeAd", ApplicationContext.current.serverPlayFab.datasets.configData.AdsTimeFrequency));
        adController.SetAdRepetitions("PrizeAd", new Repetitions("PrizeAd", ApplicationContext.current.serverPlayFab.datasets.configData.AdsPrizeFrequency));
    }

    /// <summary>
    /// Setups the asset bundle manager
    /// </summary>
    private void InitializeAssetBundleManager()
    {
        appContext.assetBundleManager.InitializationSuccess -= AssetBundleManagerInitSuccess;
        appContext.assetBundleManager.InitializationFailed -= AssetBundleManagerInitFailed;
        appContext.assetBundleManager.InitializationSuccess += AssetBundleManagerInitSuccess;
        appContext.assetBundleManager.InitializationFailed += AssetBundleManagerInitFailed;
        RConsole.Log("AssetBundleManager Init loading at " + Time.realtimeSinceStartup, DebugTags.DEBUG_INIT);

        App_AssetBundleManager abm = appContext.assetBundleManager as App_AssetBundleManager;
               
        // Copied so adding the next hub does not change the player's own playable-airport list.
        List<RW_Airport> airportsToDownload = new List<RW_Airport>(appContext.serverPlayFab.playerData.userAirportsPlayable);
        // Looks up the hub after the ones the player owns, e.g. 3 owned airports asks for hub 4,
        // so its bundles are downloaded ahead. Nothing is added past the end-of-game airport.
        HubData hubData = appContext.serverPlayFab.datasets.GetHubData(appContext.serverPlayFab.playerData.userAirports.Count + 1);
        if (hubData != null && hubData.Hub != RW_Main.EndOfGameAirport.Ident)
        {
            RW_Airport airportToDownload = RW_Main.GetAirport(hubData.Hub);
            airportsToDownload.Add(airportToDownload);
        }

        abm.Initialize(appContext.serverPlayFab.datasets.assetBundlesData, airportsToDownload);
    }

    /// <summary>
    /// Initializes the notification manager
    /// </summary>
    private void InitializeNotificationsManager()
    {
        RConsole.Log("InitializeNotificationsManager at " + Time.realtimeSinceStartup, DebugTags.DEBUG_INIT);
        appContext.notificationsManager.InitializationSuccess -= NotificationsManagerInitSuccess;
        appContext.notificationsManager.InitializationFailed -= NotificationsManagerInitFailed;
        appContext.notificationsManager.InitializationSuccess += NotificationsManagerInitSuccess;
        appContext.notificationsManager.InitializationFailed += NotificationsManagerInitFailed;
        appContext.notificationsManager.Initialize();
    }

    private void Dispose()
    {
        Localization.instance.InitializationSuccess -= LanguageManagerInitSuccess;
        Localization.instance.InitializationFailed -= LanguageManagerInitFailed;

        RW_Main.InitializationSuccess -= RW_MainInitSuccess;
        RW_Main.InitializationFailed -= RW_MainInitFailed;

        ServerPlayFab.InitializationSuccess -= ServerPlayFabInitSuccess;
        ServerPlayFab.InitializationFailed -= ServerPlayFabInitFailed;
        ServerPlayFab.InitializationSuccess -= ServerPlayFabInitSuccess;
        ServerPlayFab.InitializationFailed -= ServerPlayFabInitFailed;
        if (appContext.assetBundleManager != null)
        {
            appContext.assetBundleManager.InitializationSuccess -= AssetBundleManagerInitSuccess;
            appContext.assetBundleManager.InitializationFailed -= AssetBundleManagerInitFailed;
        }
        if (appContext.notificationsManager != null)
        {
            appContext.notificationsManager.InitializationSuccess -= NotificationsManagerInitSuccess;
            appContext.notificationsManager.InitializationFailed -= NotificationsManagerInitFailed;
        }
    }

    /// <summary>
    /// Checks if the asset bundle manager is ready to hope into the main menu
    /// </summary>
    private void AssetBundleManagerInitSuccess()
    {
        //Increase step
        ++m_completedSteps;
        // This is the seventh increment. m_playfabInitialized is set here, after the whole server,
        // IAP and asset bundle chain, not when the PlayFab login itself succeeds.
        m_loadingContent.UpdateProgressAnimated(m_completedSteps / NUM_OPERATIONS);

        //Remove Events
        appContext.assetBundleManager.InitializationSuccess -= AssetBundleManagerInitSuccess;
        appContext.assetBundleManager.InitializationFailed -= AssetBundleManagerInitFailed;

        RConsole.Log("End loading at " + Time.realtimeSinceStartup, DebugTags.DEBUG_UI);

        //Call last init - main menu
        m_playfabInitialized = true;
        OnInitializationEnd();
    }

    /// <summary>
    /// Language manager init successfully. We can execute the main. It's the first launch step
    /// </summary>
    private void LanguageManagerInitSuccess()
    {
        m_loadingContent.SetAdditionalText(string.Empty);

        //Increase step
        ++m_completedSteps;
        m_loadingContent.UpdateProgressAnimated(m_completedSteps / NUM_OPERATIONS);

        //Remove Events
        Localization.instance.InitializationSuccess -= LanguageManagerInitSuccess;
        Localization.instance.InitializationFailed -= LanguageManagerInitFailed;

        InitializeNotificationsManager();
    }

    /// <summary>
    /// The main was initialized successfully
    /// </summary>
    private void RW_MainInitSuccess()
    {
        //Increase step
        ++m_completedSteps;
        m_loadingContent.SetAdditionalText(string.Empty);
        m_loadingContent.UpdateProgressAnimated(m_completedSteps / NUM_OPERATIONS);

        //Remove Events
        RW_Main.InitializationSuccess -= RW_MainInitSuccess;
        RW_Main.InitializationFailed -= RW_MainInitFailed;

        //Call last init - main menu
        m_mainInitialized = true;
        OnInitializationEnd();
    }

    /// <summary>
    /// Components from the game and data from the user storaged in the server have been initialized successfully
    /// </summary>
    private void ServerPlayFabInitSuccess()
    {
        //Increase step
        ++m_completedSteps;
        m_loadingContent.SetAdditionalText(string.Empty);
        m_loadingContent.UpdateProgressAnimated(m_completedSteps / NUM_OPERATIONS);

        //Remove Events
        ServerPlayFab.InitializationSuccess -= ServerPlayFabInitSuccess;
        ServerPlayFab.InitializationFailed -= ServerPlayFabInitFailed;

        // The back button stays disabled for the whole tutorial session.
        uiManager.BackButtonEnabled = !appContext.serverPlayFab.isTutorial;

        InitializeIAPAndAds();
    }

    /// <summary>
    /// StoreManager process ended with success
    /// </summary>
    private void InitializeIAPSuccess()
    {
        ++m_completedSteps;

        //Update loading screen
        m_loadingContent.UpdateProgressAnimated(m_completedSteps / NUM_OPERATIONS);

        RConsole.Log("StoreManager init success!", DebugTags.DEBUG_INIT);

        InitializeAssetBundleManager();
    }

    /// <summary>
    /// Receives the notifications init success callback
    /// </summary>
    private void NotificationsManagerInitSuccess()
    {
        //Increase step
        ++m_completedSteps;
        m_loadingContent.UpdateProgressAnimated(m_completedSteps / NUM_OPERATIONS);

        //Remove Events
        appContext.notificationsManager.InitializationSuccess -= NotificationsManagerInitSuccess;
        appContext.notificationsManager.InitializationFailed -= NotificationsManagerInitFailed;

        RConsole.Log("NotificationsManager init success!", DebugTags.DEBUG_INIT);

        InitializePlayFabLoginAndRWMain();
    }

    /// <summary>
    /// Handles the notification received from service and set m_pushNotificationClicked if not null
    /// </summary>
    void PushNotificationClicked(ReceivedNotification notification)
    {
        if (notification != null)
            m_pushNotificationClicked = GAEvents.MainMenu.GetGADescFromID(notification.id);
    }

    /// <summary>
    /// Checks if we can launch the app in the main menu and if so, do it
    /// </summary>
    private void OnInitializationEnd()
    {
        ++m_completedSteps;
        m_loadingContent.UpdateProgressAnimated(m_completedSteps / NUM_OPERATIONS);

        // Called once by the RW_Main branch and once by the asset bundle branch, in either order;
        // only the second call finds both flags set and opens the main menu.
        if (m_playfabInitialized && m_mainInitialized)
        {
            //sets the playing airplane
            RW_Main.FlightlistAirplane = appContext.serverPlayFab.datasets.GetAirplaneAtIndex(RPlayerSettings.SelectedAirplaneIndex);

            //Load the contracts cached
            ContractsGenerator.Instance.LoadContracts();

            //Load user airline data into static data
            RW_Main.AirlineStaticData.AddUserAirlineData(ApplicationContext.current.serverPlayFab.playerData.userAirlineData);

            GAEvents.SetCustomDimensionCurrentLevel(0,0);
            // PlayerData events are static; removing first stops a restart from stacking analytics
            // handlers.
            PlayerData.LevelUpdated -= GAEvents.SetCustomDimensionCurrentLevel;
            PlayerData.LevelUpdated += GAEvents.SetCustomDimensionCurrentLevel;

            GAEvents.SetCustomDimensionCurrentHubCount(null);
            PlayerData.AirportsUpdated -= GAEvents.SetCustomDimensionCurrentHubCount;
            PlayerData.AirportsUpdated += GAEvents.SetCustomDimensionCurrentHubCount;

            //login event
            if (appContext.serverPlayFab.userLogin != null)
            {
                // Resets the "null" sentinel, so later logins report "null" instead of a push id.
                m_pushNotificationClicked = NULL_PUSH_NOTIFICATION;

                //Send the GA event for push notification only with the first login because it means that was opened for a push notification.
                if (m_firstLogin && appContext.notificationsManager.pushNotificationClicked != null)
                    m_pushNotificationClicked = GAEvents.MainMenu.GetGADescFromID(appContext.notificationsManager.pushNotificationClicked.id);

                RAnalytics.DesignEvents("MAINMENU", "Login", "Existing", appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType.ToString(), m_pushNotificationClicked);
            }

            // Cleared on every successful init, with or without a userLogin.
            m_firstLogin = false;

            //Use the system sleep setting
            Screen.sleepTimeout = SleepTimeout.SystemSetting;

            // Reloaded even when a restart comes from the menu itself.
            Master.PlaySceneLevel("mainMenu", true, true);

            //Schedule all local notifications. We have to do it for any login that was done, With social logins should be sended when a key is changed.
            //Schedule the reminders after a day
            for (int i = 0; i < StaticConf.Notifications.reminderDays.Length; ++i)
            {
                int dayToSend = StaticConf.Notifications.reminderDays[i];
                string localNotificationTitle = Localization.instance.GetText("push_reminderdaytitle");
                string localNotificationDesc = Localization.instance.GetText("push_reminderdaymessage");

                // The delay is in seconds, e.g. a reminder day of 3 gives 3 * DAY_IN_SECONDS. Each
                // index has its own notification id.
                appContext.notificationsManager.ScheduleLocalNotification(dayToSend * StaticConf.Notifications.DAY_IN_SECONDS, localNotificationTitle, localNotificationDesc, StaticConf.Notifications.GetReminderNotificationID(i));
            }
        }
    }

    /// <summary>
    /// LogIn to playFab
    /// </summary>
    private void PlayFabLogin()
    {
        RConsole.Log("InitContent.PlayFabLogin at " + Time.realtimeSinceStartup, DebugTags.DEBUG_INIT);
        ServerPlayFab serverPlayFab = null;
        AbsPlayFabLogin userLogin = AbsPlayFabLogin.Create();
        userLogin.setCallback((PlayFab.ClientModels.LoginResult loginResult) =>
        {
            serverPlayFab = new ServerPlayFabGame(loginResult, userLogin);
            StartServerPlayFabInit( serverPlayFab );
        }, (PlayFab.PlayFabError error) =>
        {
            HandlePlayFabLoginFailed(error);
        });
        // forceTutorial is reset after one use, so only one login attempt skips straight to the
        // tutorial.
        if (!appContext.forceTutorial)
        {
            // CascadeLogin is given StartWithTutorial as its other path; a result still ends in
            // StartServerPlayFabInit.
            userLogin.CascadeLogin(StartWithTutorial);
        }
        else
        {
            appContext.forceTutorial = false;
            StartWithTutorial();
        }
    }

    void StartWithTutorial()
    {
        StartServerPlayFabInit( new ServerPlayFabTutorial() );
    }

    private void ServerPlayFabInitFailed(PlayFabError error)
    {
        ServerPlayFab.InitializationSuccess -= ServerPlayFabInitSuccess;
        ServerPlayFab.InitializationFailed -= ServerPlayFabInitFailed;

        RConsole.Log("++++ HandlePlayFabInitFailed ++++", DebugTags.DEBUG_INIT);
        var errorMessageKey = "popup_apierror_genericmessage";
        // Only ServiceUnavailable gets a connection-specific message; every other error shows the
        // generic API text.
        if (error.Error == PlayFabErrorCode.ServiceUnavailable)
            errorMessageKey = "popup_init_failed_playfabconnection";

        ShowRetryPopup(errorMessageKey);
    }

    private void HandlePlayFabLoginFailed(PlayFabError error)
    {
        RConsole.Log("++++ HandlePlayFabLoginFailed ++++", DebugTags.DEBUG_INIT);
        var errorMessageKey = "popup_init_failed_playfablogin";

        ShowRetryPopup(errorMessageKey);
    }

    /// <summary>
    /// AssetBundleManager initialization process ended with error!
    /// </summary>
    private void AssetBundleManagerInitFailed()
    {
        RConsole.Log("AssetBundleManager init failed!", DebugTags.DEBUG_INIT);

        appContext.assetBundleManager.InitializationSuccess -= AssetBundleManagerInitSuccess;
        appContext.assetBundleManager.InitializationFailed -= AssetBundleManagerInitFailed;

        ShowRetryPopup("popup_init_failed_assetbundle");
    }

    /// <summary>
    /// StoreManager process ended with error!
    /// </summary>
    private void InitializeIAPFailed()
    {
        RConsole.Log("StoreManager init failed!", DebugTags.DEBUG_INIT);

        // A store failure does not block startup. The chain continues to the asset bundles without
        // counting the IAP step, so the bar peaks at 7/8 instead of 1.
        InitializeAssetBundleManager();
    }

    /// <summary>
    /// Language manager init failed. show message and retry.
    /// </summary>
    private void LanguageManagerInitFailed()
    {
        Localization.instance.InitializationSuccess -= LanguageManagerInitSuccess;
        Localization.instance.InitializationFailed -= LanguageManagerInitFailed;

        RConsole.Log("LanguageManager init failed!", DebugTags.DEBUG_INIT);

        ShowRetryPopup("popup_init_failed_localization");
    }

    /// <summary>
    /// The main initialization failed
    /// </summary>
    private void RW_MainInitFailed()
    {
        RW_Main.InitializationSuccess -= RW_MainInitSuccess;
        RW_Main.InitializationFailed -= RW_MainInitFailed;

        RConsole.Log("RW_Main init failed!", DebugTags.DEBUG_INIT);

        ShowRetryPopup("popup_init_failed_flights");
    }

    private void NotificationsManagerInitFailed()
    {
        //Remove Events
        appContext.notificationsManager.InitializationSuccess -= NotificationsManagerInitSuccess;
        appContext.notificationsManager.InitializationFailed -= NotificationsManagerInitFailed;

        RConsole.Log("NotificationsManager init failed!", DebugTags.DEBUG_INIT);

        ShowRetryPopup("popup_init_failed_notifications");
    }

    /// <summary>
    /// Shows the retry popup in case the init failed.
    /// </summary>
    /// <param name="message">The message passed in the localization key format</param>
    void ShowRetryPopup(string message)
    {
        // Every failure retries through a full app context restart, never by resuming the failed
        // step.
        uiManager.ShowPopupContentKey(UIPopupContent.Layout.ERROR, "popup_init_failed_title", message, "popup_init_failed_retry", null, appContext.Restart, null);
    }
}
