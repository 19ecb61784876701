/*
 * A progress-bar marker for one objective: a level, a hub airport, a set of airplanes or a rank.
 * Each Init method shows only the child view for its kind and sets the unlock text key while
 * keeping that text transparent. It also records the type and its data in the marker's
 * ObjectiveItemData and resets the scale. Show, Hide and SetAsOutOfRange change how the marker
 * appears, and SetPosition moves it instantly or through the slide animator. A float animator
 * drives its vertical position. Clicks pass its RectTransform and data to the callback given to
 * SetOnClick, and CompareTo orders markers by x position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ProgressBarObjective : MonoBehaviour, IComparable
{
    #region Fields

    /// <summary>
    /// This RectTransform is passed to the click callback and moved to the last sibling by
    /// SetAsOutOfRange.
    /// </summary>
    [SerializeField] private RectTransform m_this;

    [SerializeField] private GameObject m_arrow;

    [SerializeField] private UIBaseButton m_objectiveButton;

    [Header("Level")]
    [SerializeField] private GameObject m_objectiveLevel;

    [SerializeField] private TextLocalized m_objectiveLevelText;

    [SerializeField] private TextLocalized m_objectiveLevelValueText;

    [Header("Hub")]
    [SerializeField] private GameObject m_objectiveHub;

    [SerializeField] private TextLocalized m_objectiveHubText;

    [Header("Plane")]
    [SerializeField] private GameObject m_objectiveAirplane;

    [SerializeField] private Image m_objectiveAirplaneImage;

    [SerializeField] private GameObject m_objectiveOtherAirplane;

    [Header("Rank")]
    [SerializeField] private RankView m_objectiveRank;

    [Header("Info")]
    [SerializeField] private TextLocalized m_newUnlockText;

    [Header("Slider")]
    [SerializeField] private CanvasGroup m_canvasGroup;

    [SerializeField] private SlideAnimator m_slideAnimator;

    /// <summary>
    /// This array and the second one are only exposed through properties. This class does not play
    /// them itself.
    /// </summary>
    [SerializeField] private UIMonoAnimator[] m_objectiveReachedAnimations1;

    /// <summary>
    /// Its ValueChanged event drives MoveUpAnimator, which sets the marker's local y.
    /// </summary>
    [SerializeField] private FloatAnimator m_objectiveReachedFloatAnimator;

    [SerializeField] private UIMonoAnimator[] m_objectiveReachedAnimations2;

    public SlideAnimator SlideAnimator { get { return m_slideAnimator; } }

    public UIMonoAnimator[] ObjectiveReachedAnimations1 { get { return m_objectiveReachedAnimations1; } }

    public UIMonoAnimator[] ObjectiveReachedAnimations2 { get { return m_objectiveReachedAnimations2; } }

    /// <summary>
    /// One instance per marker, reused by every Init call. Each call overwrites the type and its
    /// own field but leaves fields set by earlier calls of other kinds.
    /// </summary>
    private ObjectiveItemData m_objectiveData = new ObjectiveItemData();

    private UnityAction<RectTransform, ObjectiveItemData> OnClick = null;

    #endregion

    #region Properties

    public ObjectiveItemData objectiveData
    {
        get
        {
            return m_objectiveData;
        }
    }

    #endregion

    #region Methods

    private void Awake()
    {
        m_objectiveLevelText.SetKey("profile_lvl");
        // Removing before adding keeps the handler from being subscribed twice.
        m_objectiveReachedFloatAnimator.ValueChanged -= MoveUpAnimator;
        m_objectiveReachedFloatAnimator.ValueChanged += MoveUpAnimator;
    }

    public void SetOnClick(UnityAction<RectTransform, ObjectiveItemData> onClick)
    {
        this.OnClick = onClick;
        m_objectiveButton.Init(HandleOnClick);
    }

    private void HandleOnClick()
    {
        this.OnClick.InvokeSafe(m_this, m_objectiveData);
    }

    private void MoveUpAnimator(float value)
    {
        // Keeps x and takes the animated value as y. Passing a Vector2 sets local z to 0.
        this.transform.localPosition = new Vector2(this.transform.localPosition.x, value);
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the animator from calling into this marker after it is destroyed.
        m_objectiveReachedFloatAnimator.ValueChanged -= MoveUpAnimator;
    }

    // Level

    public void InitLevel(LevelData level)
    {
        m_objectiveLevel.SetActive(true);
        m_objectiveHub.SetActive(false);
        m_objectiveAirplane.SetActive(false);
        m_objectiveRank.gameObject.SetActive(false);
        // The unlock text is given its key here but stays invisible until its color is changed
        // elsewhere.
        m_newUnlockText.textComponent.color = Color.clear;
        m_newUnlockText.SetKey("flightlist_new_level");
        m_objectiveData.objectiveType = ObjectiveItemData.ObjectiveType.LEVEL;
        m_objectiveData.level = level;
        m_objectiveLevelValueText.SetText(level.Level.ToString());
        this.transform.localScale = Vector3.one;
    }

    // Hub

    public void InitHub(RW_Airport airport)
    {
        m_objectiveHub.SetActive(true);
        m_objectiveLevel.SetActive(false);
        m_objectiveAirplane.SetActive(false);
        m_objectiveRank.gameObject.SetActive(false);
        m_newUnlockText.textComponent.color = Color.clear;
        m_newUnlockText.SetKey("flightlist_new_airport");
        m_objectiveData.objectiveType = ObjectiveItemData.ObjectiveType.HUB;
        // A null airport gets a placeholder airport with dashes, the text ---, and a logged error.
        // Unlike the other paths, the scale is not reset here.
        if (airport != null)
        {
            m_objectiveData.airport = airport;
            m_objectiveHubText.SetText(airport.IataCode);
            this.transform.localScale = Vector3.one;
        }
        else
        {
            m_objectiveData.airport = new RW_Airport("-", "-");
            m_objectiveHubText.SetText("---");
            Debug.LogError("ProgressBarObjective airport is null");
        }
    }

    // Plane

    public void InitAirplane(List<AirplaneData> airplanes, Sprite airplaneSprite)
    {
        m_objectiveAirplane.SetActive(true);
        m_objectiveLevel.SetActive(false);
        m_objectiveHub.SetActive(false);
        m_objectiveRank.gameObject.SetActive(false);
        m_objectiveAirplaneImage.sprite = airplaneSprite;
        m_objectiveData.objectiveType = ObjectiveItemData.ObjectiveType.AIRPLANE;
        m_objectiveData.airplanes = airplanes;
        // More than one airplane shows the extra-airplanes badge and the plural text key. One
        // airplane, or an empty list, uses the singular key.
        m_objectiveOtherAirplane.SetActive(airplanes.Count > 1);
        m_newUnlockText.textComponent.color = Color.clear;
        string text = (airplanes.Count <= 1) ? "flightlist_new_aircraft" : "flightlist_new_aircrafts";
        m_newUnlockText.SetKey(text);
        this.transform.localScale = Vector3.one;
    }

    // Rank

    public void InitRank(RankData rank, UnityEngine.U2D.SpriteAtlas atlas)
    {
        m_objectiveRank.gameObject.SetActive(true);
        m_objectiveAirplane.SetActive(false);
        m_objectiveLevel.SetActive(false);
        m_objectiveHub.SetActive(false);
        m_newUnlockText.textComponent.color = Color.clear;
        m_newUnlockText.SetKey("flightlist_new_rank");
        m_objectiveData.objectiveType = ObjectiveItemData.ObjectiveType.RANK;
        m_objectiveData.rank = rank;
        m_objectiveRank.Init(atlas, rank.Rank);
        this.transform.localScale = Vector3.one;
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        m_arrow.SetActive(true);
        m_objectiveButton.enabled = true;
        m_canvasGroup.alpha = 1;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void SetAsOutOfRange()
    {
        // The marker is drawn last among its siblings, so it sits on top, and it is shown at half
        // alpha with no arrow. Show restores both.
        m_this.SetAsLastSibling();
        m_arrow.SetActive(false);
        m_canvasGroup.alpha = 0.5f;
    }

    public bool IsVisible()
    {
        // A marker faded to alpha 0 counts as hidden even while its object is active.
        return this.gameObject.activeSelf && m_canvasGroup.alpha > 0;
    }

    public void SetPosition(Vector2 oldPos, Vector2 newPos, float duration)
    {
        // A duration of zero or less places the marker directly with no animation.
        if (duration > 0)
        {
            m_slideAnimator.Set(oldPos, newPos, duration);
            m_slideAnimator.StartAnimation();
            return;
        }
        this.transform.localPosition = newPos;
    }

    public int CompareTo(object obj)
    {
        ProgressBarObjective other = obj as ProgressBarObjective;
        if (other != null)
        {
            // For example, other at x 12.5 and this at x 10.0 gives 2500, so this sorts after
            // other, which means larger x comes first. Differences below 0.001 truncate to 0,
            // leaving the enum order to decide, with the higher type (AIRPLANE over RANK) first.
            int diff = (int)((other.gameObject.transform.localPosition.x - this.gameObject.transform.localPosition.x) * 1000);
            diff += other.m_objectiveData.objectiveType.CompareTo(m_objectiveData.objectiveType);
            return diff;
        }
        // Objects that are not markers compare as equal.
        return 0;
    }

    #endregion
}
