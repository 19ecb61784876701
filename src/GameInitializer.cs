using UnityEngine;

public class GameInitializer : MonoBehaviour
{        
    [SerializeField] private UIManager                  m_uiManager;
    [SerializeField] private UIMonoAnimatorManager      m_monoAnimatorManager;
    [SerializeField] private App_AssetBundleManager     m_assetBundleManager;
    [SerializeField] private AudioManager               m_audioManager;

    private void Awake()
    {
        // The managers live on across scene loads; each scene brings its own canvases (AppContextReferences).
        DontDestroyOnLoad(gameObject);

        // The context is made current before UIManager.Init and the first page, which both use it.
        QualityController.Instance.Init();

        NotificationsManager notificationsManager = new NotificationsManager();
        ApplicationContext appContext = new ApplicationContext(
                m_uiManager,  m_monoAnimatorManager, m_assetBundleManager, m_audioManager, 
                notificationsManager);

        ApplicationContext.SetCurrent(appContext);

        m_uiManager.Init(appContext);

        m_uiManager.PushNewPageFromPrefab("InitContent", ApplicationContext.current, false);
    }

    private void Update()
    {
        // The game clock, set by the menu and the flight at their start, runs on with game time.
        RW_Main.UpdateTimeUtc(Time.deltaTime);
    }

    private void OnDestroy()
    {
        ApplicationContext appContext = ApplicationContext.current;

        // The session end timestamp is saved only for a non-tutorial server session.
        if (appContext != null && appContext.serverPlayFab != null && !appContext.serverPlayFab.isTutorial)
        {
            int endTs = appContext.serverPlayFab.ServerTimeStamp;
            PlayerPrefs.SetInt("end_session_ts", endTs);
        }
    }
}
