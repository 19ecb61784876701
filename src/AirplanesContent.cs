/*
 * Builds and runs the hangar's airplane list, with one row view per rank and the 3D hangar shown
 * behind it. Each row is told whether the player's rank still locks it. ContentDidLoad finds the
 * hangar object, resolves the top menu and license pages, and restores any stored back target.
 * Init must then be called with a timer to create the rows. On each appearance the page restores
 * the scroll position saved at unload, subscribes to license completion and refreshes the lock
 * states. Picking an airplane hands off to the license page, and Back returns to the stored page
 * or to home.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

#pragma warning disable CS0618

public class AirplanesContent : UIContent {
    /// <summary>
    /// Init fills this in rank order, so index i holds rank i + 1; CenterOnCurrentRank and
    /// RefreshAirplanes rely on that mapping.
    /// </summary>
    private List<AircraftsForRankView> m_aircraftsForRankViews = new List<AircraftsForRankView> ();

    [SerializeField] private Transform m_airplaneLicensesParentTransf;
    [SerializeField] private GameObject m_airplanesForRankContainerPrefab;
    [SerializeField] private GameObject m_airplaneLicensesPrefab;
    [SerializeField] private ScrollRect m_airplaneLicensesScroll;

    private TopMenuContent m_topMenuContent;
    
    private HangarManager m_hangarManager;
    private LicensesContent m_licensesContent;
    private Timer m_licenseTimer;
    
    private UIContent m_previousPage;
    
    /// <summary>
    /// Static, so the values outlive an unload and reload of this content. A false flag means a
    /// saved position is waiting: ContentWillUnload saves and clears it, and ContentWillAppear
    /// applies the position once and sets it again.
    /// </summary>
    private static Vector2 MenuExitScrollPos;
    private static bool MenuExitScrollPosSetted = true;
    
    /// <summary>
    /// Set on appear and cleared on unload, so the scroll position is saved only if the page was
    /// shown since the last unload.
    /// </summary>
    private static bool HasBeenShown = false;

    public override void ContentDidLoad() {
        base.ContentDidLoad();

        // GameObject.Find returns only active objects, so the fallback searches the active scene's
        // root objects by name, which also finds an inactive Hangar; if both fail, hangar is null
        // and the next line throws.
        GameObject hangar = GameObject.Find("/Hangar");
        if (hangar == null) {
            List<GameObject> rootGameObjects = SceneManager.GetActiveScene().GetRootGameObjects().ToList();
            hangar = rootGameObjects.Find(g => g.name == "Hangar");
        }
        // The hangar stays inactive and hidden until ContentWillAppear initialises and shows it.
        hangar.SetActive(false);
        m_hangarManager = hangar.GetComponent<HangarManager>();
        m_hangarManager.Hide();

        m_topMenuContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<TopMenuContent>("TopMenuContent", appContext);

        m_licensesContent = uiManager.GetOrLoadContentForCurrentPageFromPrefab<LicensesContent>("LicensesContent", appContext);

        // The back target is kept in the session by content name, so it survives a reload of this
        // content.
        if (!string.IsNullOrEmpty (SessionMenuValue.AirplanesContentPreviousPage)) {
            m_previousPage = uiManager.GetContentByName (SessionMenuValue.AirplanesContentPreviousPage);
        }       
    }

    protected override void ContentDidAppear () {
        if (!this.appContext.serverPlayFab.isTutorial) {
            HintsManager.instance.CheckHangarHints ();
        }
    }

    public void Init(Timer timer) {
        m_licenseTimer = timer;
        m_licensesContent.Init(m_hangarManager, m_licenseTimer);
        int playerRank = appContext.serverPlayFab.playerData.rank;
        // A row is locked when playerRank < rank: with player rank 3, ranks 1 to 3 are open and
        // rank 4 and up are locked.
        for (int i = 0; i < appContext.serverPlayFab.datasets.airplanesByRank.Count; i++) {
            List<AirplaneData> rd = appContext.serverPlayFab.datasets.airplanesByRank[i];
            int rank = i + 1;
            var container = Instantiate(m_airplanesForRankContainerPrefab, m_airplaneLicensesParentTransf, false);
            var layoutGroup = container.GetComponent<AircraftsForRankView>();
            layoutGroup.InitWith (rank, playerRank < rank, atlas, Localization.Get(LocalizationKeys.Ranking.GetRankTitleKey(rank)), 
                Localization.Get(LocalizationKeys.Ranking.GetRankDescKey(rank)), HandleAirplaneClick, m_licenseTimer, m_airplaneLicensesPrefab, rd);
            m_aircraftsForRankViews.Add(layoutGroup);
        }   
    }

    public void SetPreviousPage (UIContent pageForBack) {
        m_previousPage = pageForBack;
        // Only the name is stored, so ContentDidLoad can look the page up again after a reload; a
        // null page clears it.
        SessionMenuValue.AirplanesContentPreviousPage = m_previousPage != null ? m_previousPage.contentName : null;
    }

    public void CenterOnCurrentRank() {
        if (m_aircraftsForRankViews.Count > 0) {
            // The rank is clamped to the existing rows: rank 0 gives index 0, and rank 12 with 10
            // rows gives index 9.
            int rankIndex = Mathf.Clamp(appContext.serverPlayFab.playerData.rank - 1, 0, m_aircraftsForRankViews.Count - 1);                        
            var rankLayout = m_aircraftsForRankViews[rankIndex];            
            CenterOnItem(rankLayout.transform);
        }
    }

    protected override void ContentWillUnload() {
        m_hangarManager.Dispose();

        if (HasBeenShown) {
            // The position is saved before HasBeenShown is cleared, and only when the page was
            // actually shown.
            MenuExitScrollPos = m_airplaneLicensesScroll.content.anchoredPosition;
            MenuExitScrollPosSetted = false;
            HasBeenShown = false;
        }
    }

    protected override void ContentWillAppear() {
        base.ContentWillAppear();

        RAnalytics.DesignEvents("HANGAR", "View", GAEvents.PlayerLevel, null, null);

        HasBeenShown = true;
        
        if (!MenuExitScrollPosSetted) {
            m_airplaneLicensesScroll.content.anchoredPosition = MenuExitScrollPos;
            MenuExitScrollPosSetted = true;
        }


        // Removing before adding keeps a single subscription if the page appears twice without
        // disappearing.
        LicenseAPI.LicenseCompleted -= RefreshAirplanes;
        LicenseAPI.LicenseCompleted += RefreshAirplanes;

        m_topMenuContent.SetPageInfoKey("hangar_title_airplane", true);

        m_topMenuContent.SetBackButton(OnBackButtonPressed);

        // This makes Back on the license page return here.
        m_licensesContent.SetPreviousPage (this);

        m_topMenuContent.Show(QueuePushMode.DEFAULT);

        m_hangarManager.Init(appContext.serverPlayFab.datasets.airplanesData, false);
        m_hangarManager.Show();

        // Lock states are recomputed because the player's rank may have changed while the page was
        // hidden.
        RefreshAirplanes();
    }

    protected override void ContentWillDisappear() {
        base.ContentWillDisappear();

        LicenseAPI.LicenseCompleted -= RefreshAirplanes;

        // This stops any leftover scroll inertia while the page is hidden.
        m_airplaneLicensesScroll.velocity = Vector2.zero;
    }

    public void RefreshAirplanes() {
        int playerRank = appContext.serverPlayFab.playerData.rank;
        for (int i = 0; i < m_aircraftsForRankViews.Count; i++) {
            m_aircraftsForRankViews[i].Refresh(playerRank < (i + 1));
        }
    }

    private void OnBackButtonPressed() {
        RAnalytics.DesignEvents("HANGAR", "Exit", GAEvents.PlayerLevel, null, null);

        if (m_previousPage == null) {
            // If no page was stored, home is the fallback; if that lookup is null or not a
            // HomeContent, the Show call below throws.
            m_previousPage = appContext.ui.GetContentByName ("HomeContent") as HomeContent;
        }
        Hide();
        m_hangarManager.Hide();
        m_previousPage.Show(UIContent.QueuePushMode.DEFAULT);
    }

    private void CenterOnItem(Transform target) {
        // Layout is forced first so the positions read below are current.
        Canvas.ForceUpdateCanvases();
        var viewportLocalPosition = m_airplaneLicensesScroll.transform.InverseTransformPoint(m_airplaneLicensesScroll.content.position);
        var childLocalPosition = m_airplaneLicensesScroll.transform.InverseTransformPoint(target.position);

        // Only x changes and y is kept. For example, with content at x 0 and the row at x 600 in
        // the scroll's local space, anchoredPosition.x becomes -600, which shifts the row left by
        // that distance.
        var result = new Vector2(viewportLocalPosition.x - childLocalPosition.x, m_airplaneLicensesScroll.content.anchoredPosition.y);
        m_airplaneLicensesScroll.content.anchoredPosition = result;
    }

    private void HandleAirplaneClick(string airplaneID) {
        RAnalytics.DesignEvents("HANGAR", "PlaneChoose", airplaneID, GAEvents.PlayerLevel, null);

        // This page hides before the license page is filled with the chosen airplane and shown.
        Hide();
        m_licensesContent.SetData(airplaneID);
        m_licensesContent.Show(QueuePushMode.DEFAULT);
    }
}
