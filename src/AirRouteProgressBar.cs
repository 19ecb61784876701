/*
 * Draws a progress bar of purchased air routes covering the next twenty routes, with markers for
 * upcoming levels, hubs, aircraft and ranks placed along it. Init stores filtered copies of the
 * game data and has to run before SetProgressBar or SetProgressBarAnimated, which both go through
 * SetProgressBarInternal. That method resizes the available-routes bar with GetSize, takes markers
 * from four reusable pools through GetObjective and places them with GetPos. It then either hides
 * reached markers at once, or waits for the last marker's slide to end and plays the reached
 * animation. AnimationEnded marks the end of that sequence, and Dispose, also run from OnDisable,
 * stops whatever is still pending.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class AirRouteProgressBar : MonoBehaviour
{
    /// <summary>
    /// Raised once the markers have settled. It fires at once when there is no animation or no
    /// marker, and otherwise after the reached animation, or right after the slide when no marker
    /// was reached.
    /// </summary>
    public event Action AnimationEnded;

    [SerializeField]
    private Image m_background;

    [SerializeField]
    private RectTransform m_graphicProgressBarLimit;

	[SerializeField]
	private RectTransform m_graphicRoutesLinesContainer;
    [SerializeField]
    private RectTransform m_routeAvailableProgressBar;
    [SerializeField]
    private RectSizeAnimator m_routeAvailableProgressBarAnimator;
    [SerializeField]
    private GameObject m_routeAvailablePogressInfo;
    [SerializeField]
    private TextLocalized m_routeAvailableNumber;
    [SerializeField]
    private FloatTextAnimator m_routeAvailableNumberAnimator;
    [SerializeField]
    private TextLocalized m_routeAvailableDescription;


    [SerializeField]
    private Image m_routeCountProgressBar;
    [SerializeField]
    private TextLocalized m_routesInfotext;
    [SerializeField]
    private TextLocalized m_routesInfoTimetext;

    [SerializeField]
    private GameObject m_progressBarObjectivePrefab;

    [SerializeField]
    private GameObject m_progressBarRouteLinePrefab;

    [SerializeField]
    private float m_animationDuration;

    [SerializeField]
    private UIMonoAnimatorScheduler m_routesAvailableBlinkAnimation;
    [SerializeField]
    private UIMonoAnimatorScheduler m_ojectiveReachedAnimator;

    [SerializeField]
    private CanvasGroup m_barCanvasGroup;

    SpriteAtlas m_atlas;
    /// <summary>
    /// Filled by Init: levels and hubs with a positive Route, and aircraft licenses and ranks above
    /// level 1.
    /// </summary>
    List<LevelData> m_levels;
    List<HubData> m_hubs;
    List<LicenseData> m_airplanes;
    List<RankData> m_ranks;


    /// <summary>
    /// Marker pools, one for each kind. Entries are reused by index across updates, and surplus
    /// entries are hidden rather than destroyed.
    /// </summary>
    List<ProgressBarObjective> m_nextLevelsObjectives = new List<ProgressBarObjective>();
    List<ProgressBarObjective> m_nextHubsObjectives = new List<ProgressBarObjective>();
    List<ProgressBarObjective> m_nextAirplaneObjectives = new List<ProgressBarObjective>();
    List<ProgressBarObjective> m_nextRankObjectives = new List<ProgressBarObjective>();

    /// <summary>
    /// Markers shown by the current update, gathered from all four pools and sorted before use.
    /// </summary>
    List<ProgressBarObjective> m_progressBarObjetcives = new List<ProgressBarObjective>();

    /// <summary>
    /// Number of routes the bar spans beyond the current route count. GetSize and GetPos map this
    /// range onto the width of m_graphicProgressBarLimit, and Awake creates one line piece per
    /// route.
    /// </summary>
    float m_progressRouteRange = 20f;

    /// <summary>
    /// Slide animator whose end starts the reached animation; it is non-null only while that wait
    /// is pending.
    /// </summary>
    UIMonoAnimator m_slideAnimation;

    /// <summary>
    /// Values from the last applied update. An update with the same count and available routes does
    /// nothing, and GetSize and GetPos measure from m_currentRouteCount.
    /// </summary>
    float m_currentRouteCount;
    float m_currentRouteAvailable;

    private void Awake()
    {
        m_routesInfoTimetext.SetKey("route_reward_time");
        // Rounds the range to 20 pieces, one per route. GetChild(pieceTotal - 1) below reaches the
        // last of these when the container starts empty.
        int pieceTotal = Mathf.RoundToInt(m_progressRouteRange);
        for (int i = 0; i < pieceTotal; i++)
        {
            Instantiate(m_progressBarRouteLinePrefab, m_graphicRoutesLinesContainer);
        }

        //nascondo l'ultima linea del proxima percorso
        var route_lineView = m_graphicRoutesLinesContainer.GetChild(pieceTotal - 1).GetComponent<ProgressBarRouteLineView>();
        route_lineView.EnableLine(false);
    }
    
    public void Init(List<LevelData> levels, List<HubData> hubs, List<LicenseData> airplanes, List<RankData> ranks, SpriteAtlas atlas)
    {
        m_atlas = atlas;

        // Levels and hubs with Route 0, and licenses and ranks at level 1 or below, never get
        // markers. FindAll builds new lists, so the caller's lists stay as they are.
        m_levels = levels.FindAll(l => l.Route > 0);
        m_hubs = hubs.FindAll(h => h.Route > 0);
        m_airplanes = airplanes.FindAll(a => a.Level > 1);
        m_ranks = ranks.FindAll(r => r.Level > 1);

        // Gives the animated number the same N0 format that the direct assignment in
        // SetProgressBarInternal uses.
        m_routeAvailableNumberAnimator.SetFormattingFunc(FormattingFunction);
    }

    public void SetDescriptionKeys(string maxKey)
    {
        m_routeAvailableDescription.SetKey(maxKey);
    }

    public void SetDescriptionTexts(string maxText)
    {
        m_routeAvailableDescription.SetText(maxText);
    }

    public void SetProgressBar(int airRouteCount, int hourReward, float airRouteAvailable)
    {
        SetProgressBarInternal(airRouteCount, hourReward, airRouteAvailable, false);
    }

    public void SetProgressBarAnimated(int airRouteCount, int hourReward, float airRouteAvailable)
    {
        SetProgressBarInternal(airRouteCount, hourReward, airRouteAvailable, true);
    }

    private void SetProgressBarInternal(int airRouteCount, int hourReward, float airRouteAvailable, bool animated)
    {
        // Records whether a previous update was still animating, so its markers that were sliding
        // to the start can be hidden below instead of being left on the bar.
        bool anySlideAnimationRunning = m_ojectiveReachedAnimator.isRunning;

        // Stops the blink of the points objectives
        m_ojectiveReachedAnimator.StopAllAnimations(true);
        m_ojectiveReachedAnimator.Reset();

        // Stops any movement of any point objectives
        if(m_slideAnimation != null)
        {
            anySlideAnimationRunning = anySlideAnimationRunning || m_slideAnimation.isPlaying;
            m_slideAnimation.UnregisterAll();
            m_slideAnimation.StopAnimation(false);
            m_slideAnimation = null;
        }
        // Markers whose slide target is at x 1 or less had reached the start of the bar. They are
        // hidden outright because the reached animation was stopped above.
        if(anySlideAnimationRunning)
        {
            // Hides the animated points objectives
            List<ProgressBarObjective> slidedObjectives = m_progressBarObjetcives.FindAll(o => o.IsVisible() && o.SlideAnimator.targetSlidingPos.x <= 1f);
            slidedObjectives.ForEach(o => o.Hide());
        }

        // Nothing is updated, and AnimationEnded is not raised, before the PlayFab server is
        // initialized or when both values equal those last applied.
        if (ApplicationContext.current.isServerPlayfabInitialized)
        {
            // Only doing the animation when the AirRouteCount or the available routes actually change
            if (airRouteCount != m_currentRouteCount || airRouteAvailable != m_currentRouteAvailable)
            {
                string text = Localization.Get("flightlist_rrevenue_airportinfo");
                m_routesInfotext.SetText(text.Format(airRouteCount, AppUtils.FormatPrettyCurrencies(hourReward)));

                // A zero duration lets the same SetPosition calls place markers instantly.
                float animationDuration = animated ? m_animationDuration : 0;

                bool noRoutes = airRouteCount == 0f;
                m_routeCountProgressBar.color = noRoutes ? StaticConf.ConstColor.Route0Bg :
                                                            StaticConf.ConstColor.RouteAvailableBg;

                m_routeAvailableNumber.gameObject.SetActive(!ApplicationContext.current.serverPlayFab.playerData.IsAllLicenseCompleted); // On endOfgame no more number, we're flying with all
                bool isEndOfGame = ApplicationContext.current.serverPlayFab.playerData.IsEndOfGame; 

                //nascondo le linee e la barra dei voli disponibili
                m_graphicRoutesLinesContainer.gameObject.SetActive(!isEndOfGame);
                m_routeAvailableProgressBar.gameObject.SetActive(!isEndOfGame);
                m_background.gameObject.SetActive(!isEndOfGame);

                // The number shows routes still available beyond those already bought. It animates
                // from the previous available minus the new count: previous 30, new count 12 and
                // new available 35 animate from 18 to 23.
                if (animated)
                    m_routeAvailableNumberAnimator.Set(m_currentRouteAvailable - airRouteCount, airRouteAvailable - airRouteCount, animationDuration);
                else
                    m_routeAvailableNumber.text = FormattingFunction(airRouteAvailable - airRouteCount);

                // Stored before GetSize and GetPos run, so they measure from the new count.
                m_currentRouteCount = airRouteCount;
                m_currentRouteAvailable = airRouteAvailable;

                // With a 400-wide limit rect, count 10 and available 15, 5 of 20 routes gives
                // 0.25, so sizeDelta.x becomes 100 - 400 = -300. A full range gives 0 and an empty
                // one gives -400.
                Vector2 targetSize = GetSize(m_routeAvailableProgressBar.sizeDelta, airRouteAvailable);
                if (animated)
                {
                    m_routeAvailableProgressBarAnimator.Set(targetSize, animationDuration);
                    m_routeAvailableProgressBarAnimator.StartAnimation();
                    m_routeAvailableNumberAnimator.StartAnimation();
                }
                else
                    m_routeAvailableProgressBar.sizeDelta = targetSize;

                // Upper end of the displayed range, so count 10 gives 30. Both ends are inclusive,
                // which puts a level at Route 30 at the right edge.
                float limit = airRouteCount + m_progressRouteRange;

                // Levels are being checked only by Route (and not by Level) since it's cleared by AIRPLANE! There might be two levels reached at once.
                List<LevelData> levels = m_levels.FindAll(l => l.Route >= airRouteCount && l.Route <= limit);
                List<HubData> hubs = m_hubs.FindAll(h => h.Route >= airRouteCount && h.Route <= limit);

                // First entry in list order whose Route is at or past the limit. It can already be
                // in the in-range list when its Route equals the limit.
                LevelData outOfRangeLevel = m_levels.Find(l => l.Route >= limit);
                HubData outOfRangeHub = m_hubs.Find(h => h.Route >= limit);

                // Add to the current list objectives the next available level/hub that is outside the displayed range, so it can appear as greyed if it's the next one
                if (outOfRangeLevel != null && ((outOfRangeHub != null && outOfRangeLevel.Route < outOfRangeHub.Route) || outOfRangeHub == null))
                    levels.AddIfNew(outOfRangeLevel);
                else if (outOfRangeHub != null && ((outOfRangeLevel != null && outOfRangeHub.Route <= outOfRangeLevel.Route) || outOfRangeLevel == null))
                    hubs.AddIfNew(outOfRangeHub);

                // Would be more efficient to use a struct/class to store both Level and Hub data
                HashSet<int> nextLevelsHS = new HashSet<int>();

                for (int i = 0; i < levels.Count; i++)
                {
                    nextLevelsHS.Add(levels[i].Level);
                }

                List<LicenseData> nextAirplanes = m_airplanes.FindAll(l => nextLevelsHS.Contains(l.Level));
                // Sorted by license name, so within one level the first-named license supplies the
                // icon and survives the RemoveAll below.
                nextAirplanes.Sort(LicenseDataComparer);

                List<RankData> nextRanks = m_ranks.FindAll(r => nextLevelsHS.Contains(r.Level));

                // Rebuilt on each update; the pooled objects themselves are kept.
                m_progressBarObjetcives.Clear();

                int i2;

                // i2 is declared outside the loop so the loop after it can hide the pooled markers
                // past the last one used.
                for (i2 = 0; i2 < levels.Count; i2++)
                {
                    ProgressBarObjective lvlObj = GetObjective(ref m_nextLevelsObjectives, i2);
                    m_progressBarObjetcives.Add(lvlObj);
                    lvlObj.InitLevel(levels[i2]);
                    // Positions are computed one route beyond and at the level's Route: with count
                    // 10, width 400 and Route 15 they are x 120 and x 100. A Route equal to the
                    // count gives x 0, the reached position.
                    lvlObj.SetPosition(GetPos(levels[i2].Route+1), GetPos(levels[i2].Route), animationDuration);

                    if (levels[i2] == outOfRangeLevel)
                        lvlObj.SetAsOutOfRange();
                }

                // Surplus markers left from an earlier, longer list are hidden.
                while (i2 < m_nextLevelsObjectives.Count)
                {
                    m_nextLevelsObjectives[i2].Hide();
                    i2++;
                }

                for (i2 = 0; i2 < hubs.Count; i2++)
                {
                    ProgressBarObjective hubObj = GetObjective(ref m_nextHubsObjectives, i2);
                    m_progressBarObjetcives.Add(hubObj);

                    // Hub markers are built from the airport record looked up by the hub
                    // identifier.
                    RW_Airport hub = RW_Main.GetAirport(hubs[i2].Hub);
                    hubObj.InitHub(hub);
                    hubObj.SetPosition(GetPos(hubs[i2].Route+1), GetPos(hubs[i2].Route), animationDuration);

                    if (hubs[i2] == outOfRangeHub)
                        hubObj.SetAsOutOfRange();
                }

                while (i2 < m_nextHubsObjectives.Count)
                {
                    m_nextHubsObjectives[i2].Hide();
                    i2++;
                }

                for (i2 = 0; i2 < nextAirplanes.Count; i2++)
                {
                    ProgressBarObjective planeObj = GetObjective(ref m_nextAirplaneObjectives, i2);
                    m_progressBarObjetcives.Add(planeObj);

                    // Sort planes according to level and pick automatically the first one, the player won't be able to choose the unlocked plane
                    List<LicenseData> nextAirplanes2 = nextAirplanes.FindAll(a => a.Level == nextAirplanes[i2].Level);

                    List<AirplaneData> airplanes = new List<AirplaneData>();
                    for (int j = 0; j < nextAirplanes2.Count; j++)
                    {
                        airplanes.Add(nextAirplanes2[j].Airplane);
                    }

                    // Keeps one license per level, so the loop makes one marker per level.
                    // Licenses A and B at level 5 give one marker that lists both and shows A's
                    // icon.
                    nextAirplanes.RemoveAll(a => a.Level == nextAirplanes[i2].Level && a.AirplaneID != nextAirplanes[i2].AirplaneID);

                    Sprite icon = m_atlas.GetSprite(StaticConf.IconName.GetImageName(nextAirplanes[i2].AirplaneID));
                    planeObj.InitAirplane(airplanes, icon);

                    // Always found in levels, because nextAirplanes was filtered by the level set
                    // built from that list.
                    LevelData lvlData = levels.Find(l => l.Level == nextAirplanes[i2].Level);
                    planeObj.SetPosition(GetPos(lvlData.Route+1), GetPos(lvlData.Route), animationDuration);

                    if (lvlData == outOfRangeLevel)
                        planeObj.SetAsOutOfRange();
                }

                while (i2 < m_nextAirplaneObjectives.Count)
                {
                    m_nextAirplaneObjectives[i2].Hide();
                    i2++;
                }

                // Unlike aircraft, each rank gets its own marker.
                for (i2 = 0; i2 < nextRanks.Count; i2++)
                {
                    ProgressBarObjective rankObj = GetObjective(ref m_nextRankObjectives, i2);
                    m_progressBarObjetcives.Add(rankObj);
                    rankObj.InitRank(nextRanks[i2], m_atlas);

                    LevelData lvlData = levels.Find(l => l.Level == nextRanks[i2].Level);
                    rankObj.SetPosition(GetPos(lvlData.Route+1), GetPos(lvlData.Route), animationDuration);

                    if (lvlData == outOfRangeLevel)
                        rankObj.SetAsOutOfRange();
                }

                while (i2 < m_nextRankObjectives.Count)
                {
                    m_nextRankObjectives[i2].Hide();
                    i2++;
                }

                // Sort points
                m_progressBarObjetcives.Sort();

                for (int i = 0; i < m_progressBarObjetcives.Count; i++)
                {
                    m_progressBarObjetcives[i].gameObject.transform.SetAsLastSibling();
                }

                // When markers slide, the last one in sorted order is watched, and its one-shot
                // end event starts the reached animation for all current markers.
                if (m_progressBarObjetcives.Count > 0)
                {
                    if (animationDuration > 0)
                    {
                        m_slideAnimation = m_progressBarObjetcives.Last().SlideAnimator;
                        m_slideAnimation.SchedulingTimeEndedOneShotEvent += () =>
                                                                            { StartObjectiveReachedAnimation(m_progressBarObjetcives);
                                                                              m_slideAnimation = null; };
                    }
                    else
                    {
                        // Without animation the markers are already in place, so those at x 1 or
                        // less are hidden and AnimationEnded fires at once.
                        m_slideAnimation = null;

                        List<ProgressBarObjective> reachedObjective = m_progressBarObjetcives.FindAll(o => o.IsVisible() && o.transform.localPosition.x <= 1f);
                        reachedObjective.ForEach(o => o.Hide());

                        this.AnimationEnded.InvokeSafe();
                    }
                }
                else
                {
                    this.AnimationEnded.InvokeSafe();
                }
            }
        }
    }
    
    /// <summary>
    /// Removing before adding stops a repeated call with the same delegate from subscribing it
    /// twice.
    /// </summary>
    public void StartBlinkingRoutesAvailable(Action OnAnimationEnd)
    {
        m_routesAvailableBlinkAnimation.OnAnimatorSchedulerEndedOneShotEvent -= OnAnimationEnd;
		m_routesAvailableBlinkAnimation.OnAnimatorSchedulerEndedOneShotEvent += OnAnimationEnd;
		m_routesAvailableBlinkAnimation.StartAnimations();
    }

    public void StopBlinkingRoutesAnimation()
    {
        m_routesAvailableBlinkAnimation.StopAllAnimations(false);
    }

    /// <summary>
    /// Stops the pending slide wait and the reached animation and clears their callbacks, so
    /// neither raises AnimationEnded later. It also hides any open tooltip.
    /// </summary>
    public void Dispose()
    {
        if( m_slideAnimation != null )
        {
            m_slideAnimation.UnregisterAll();
            m_slideAnimation.StopAnimation(false);
            m_slideAnimation = null;
        }

        m_ojectiveReachedAnimator.SetOnAnimatorsGroupStartCallback(null);
        m_ojectiveReachedAnimator.UnregisterEndCallbacks();
        m_ojectiveReachedAnimator.StopAllAnimations(false);

        ApplicationContext.current.ui.HideToolTip();
    }

    /// <summary>
    /// Clamp01 caps the bar at full width when more routes than the range are available, and keeps
    /// it empty when available is at or below the count.
    /// </summary>
    Vector2 GetSize(Vector2 currPos, float newPos)
    {
        float diff = Mathf.Max(newPos - m_currentRouteCount, 0);

        float progressRange = Mathf.Clamp01(diff / m_progressRouteRange);

        float progressBarLimit = m_graphicProgressBarLimit.rect.width;
        float increaseRange = progressBarLimit * progressRange;
        float newX = increaseRange - progressBarLimit;

        return new Vector2(newX, currPos.y);
    }

    /// <summary>
    /// Returns a route's x offset from the left of the limit rect, on the same scale as GetSize.
    /// Routes at or below the current count map to 0, and routes 20 or more ahead map to the full
    /// width.
    /// </summary>
    Vector2 GetPos(float newPos)
    {
        float diff = Mathf.Max(newPos - m_currentRouteCount, 0);

        float progressRange = Mathf.Clamp01(diff / m_progressRouteRange);

        float progressBarLimit = m_graphicProgressBarLimit.rect.width;
        float increaseRange = progressBarLimit * progressRange;

        return new Vector2(increaseRange, 0);
    }

    /// <summary>
    /// Returns pool entry i, creating one when the pool has none there. A new entry is parented to
    /// the limit rect and gets the click handler once, when it is created. Callers ask for indices
    /// in ascending order from 0, so each Add lands at the requested index.
    /// </summary>
    ProgressBarObjective GetObjective(ref List<ProgressBarObjective> objectivesGO, int i)
    {
        ProgressBarObjective objective = objectivesGO.GetAt(i);
        if (objective == null)
        {
            GameObject go = Instantiate(m_progressBarObjectivePrefab, m_graphicProgressBarLimit);
            objective = go.GetComponent<ProgressBarObjective>();
            objective.SetOnClick(HandleOnObjectiveClick);
            objectivesGO.Add(objective);
        }
        objective.Show();

        return objective;
    }

    void StartObjectiveReachedAnimation(List<ProgressBarObjective> sortedObjective)
    {
        // A marker counts as reached when it is shown and sits at x 1 or less, which is the route
        // count. Each reached marker adds two animator groups, with a swoosh played as each group
        // starts. When the scheduler ends, those markers are hidden and AnimationEnded fires.
        List<ProgressBarObjective> reachedObjective = sortedObjective.FindAll(o => o.IsVisible() && o.transform.localPosition.x <= 1f);

        if (reachedObjective.Count > 0)
        {
            List<UIMonoAnimatorScheduler.UIMonoAnimatorGroup> animatorGroups = new List<UIMonoAnimatorScheduler.UIMonoAnimatorGroup>(reachedObjective.Count*2);

            for (int i = 0; i < reachedObjective.Count; i++)
            {
				animatorGroups.Add(new UIMonoAnimatorScheduler.UIMonoAnimatorGroup(reachedObjective[i].ObjectiveReachedAnimations1));
				animatorGroups.Add(new UIMonoAnimatorScheduler.UIMonoAnimatorGroup(reachedObjective[i].ObjectiveReachedAnimations2));
            }

            m_ojectiveReachedAnimator.SetAnimatorsGroups(animatorGroups.ToArray());
            m_ojectiveReachedAnimator.SetOnAnimatorsGroupStartCallback(SfxUnlockAnimation);
            m_ojectiveReachedAnimator.OnAnimatorSchedulerEndedOneShotEvent += () => { reachedObjective.ForEach(o => o.Hide());
                                                                                      AnimationEnded.InvokeSafe(); };
            m_ojectiveReachedAnimator.StartAnimations();
        }
        else
        {
            AnimationEnded.InvokeSafe();
        }
    }

	/// <summary>
	/// The parameters are unused, so the same sound plays for every group.
	/// </summary>
	private void SfxUnlockAnimation(UIMonoAnimatorScheduler.UIMonoAnimatorGroup ag, int i)
	{
		ApplicationContext.current.audioManager.PlayFXOneShot(ApplicationContext.current.audioManager.audioReferences.swoosh);
	}

    private void OnDisable()
    {
        Dispose();
    }

    /// <summary>
    /// Builds tooltip text from the clicked marker's type. The text stays empty, and no tooltip
    /// appears, for the end-of-game airport and for any other type.
    /// </summary>
    void HandleOnObjectiveClick(RectTransform target, ObjectiveItemData objective)
    {
        string description = string.Empty;

        switch (objective.objectiveType)
        {
            case ObjectiveItemData.ObjectiveType.HUB:
                {
                    if (objective.airport.Ident != RW_Main.EndOfGameAirport.Ident)
                        description = "<b>{0} {1}/{2}</b>\n{3}\n<b>{4} - {5}</b>".Format(
                                        Localization.Get("flightlist_new_airport").ToUpper(),
                                        objective.airport.IataCode.ToUpper(),
                                        objective.airport.Ident.ToUpper(),
                                        objective.airport.Name,
                                        objective.airport.City,
                                        objective.airport.Country);
                }
                break;
            case ObjectiveItemData.ObjectiveType.AIRPLANE:
                {
                    string planes = string.Empty;

                    // Joins the names with a trailing ", " that is then cut off, which needs at
                    // least one name to have been appended.
                    objective.airplanes.ForEach(a => planes += a.AirplaneName + ", ");
                    planes = planes.Remove(planes.Length - 2, 2);

                    // Uses the plural key only when more than one aircraft is listed.
                    string str = objective.airplanes.Count > 1 ? "flightlist_new_aircrafts" : "flightlist_new_aircraft";
                    description = "<b>{0}:</b>\n{1}".Format(Localization.Get(str).ToUpper(), planes);
                }
                break;
            case ObjectiveItemData.ObjectiveType.RANK:
                {
                    description = "<b>{0}:</b>\n{1}".Format(Localization.Get("flightlist_new_rank").ToUpper(), Localization.Get(LocalizationKeys.Ranking.GetRankTitleKey(objective.rank.Rank)));
                }
                    break;
        }

        if (!string.IsNullOrEmpty(description))
            ApplicationContext.current.ui.ShowToolTip(target, description);
    }

    /// <summary>
    /// N0 shows whole numbers with group separators, so 1234.6 appears as 1,235 under an English
    /// culture.
    /// </summary>
    string FormattingFunction(float value)
    {
        return "{0:N0}".Format(value);
    }

    /// <summary>
    /// Orders by LicenseName with string.CompareTo, which compares by culture.
    /// </summary>
    private static int LicenseDataComparer(LicenseData l1, LicenseData l2)
    {
        return l1.LicenseName.CompareTo(l2.LicenseName);
    }

    public void Show()
    {
        m_barCanvasGroup.alpha = 1;
        m_barCanvasGroup.blocksRaycasts = true;
    }

    /// <summary>
    /// Unlike Show, this also hides any tooltip opened from a marker.
    /// </summary>
    public void Hide()
    {
        m_barCanvasGroup.alpha = 0;
        m_barCanvasGroup.blocksRaycasts = false;
        ApplicationContext.current.ui.HideToolTip();
    }

    public void SetBarVisibility(bool visible)
    {
        // Does the same as Show or Hide, except that hiding leaves any open tooltip in place.
        m_barCanvasGroup.alpha = visible ? 1f : 0;
        m_barCanvasGroup.blocksRaycasts = visible;
    }

}
