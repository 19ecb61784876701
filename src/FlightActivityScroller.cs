/*
 * Extends a scroll rect that drives an EnhancedScroller list with two behaviours: a speed boost
 * for fast flicks on long lists, and a pull-down-to-refresh gesture. The drag callbacks feed
 * shared state: the velocity saved at touch-down, a running average of per-frame content movement,
 * and the content's anchored position, which fills a radial indicator while the user drags. On
 * drag end the boost is applied first. The refresh check then jumps back to the first item and
 * raises OnRefreshEndDrag. Each scroller event also reports whether the scroll speed is above a
 * fixed threshold.
 */
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Scroller extension that boosts fast drags and handles pull-down refresh of the list.
/// </summary>
public class FlightActivityScroller : ScrollRectEvent
{
    /// <summary>
    /// Speed above which scrolling counts as fast, used by the threshold properties and
    /// HandleScrolling.
    /// </summary>
    const float kStopDragThreshold = 500f;
    const float kDragBoostAlreadyScroll = 15f;
    const float kScrollListCountLimit = 10f;
    /// <summary>
    /// Pull distance, as a fraction of the viewport height, that is needed to trigger a refresh.
    /// </summary>
    const float kScrollDownRefreshNormazlizedThreshold = .2f;
    const float kJumpToStartANimationDuration = .5f;
    const float kZeroFloatTollerance = .1f;

    [SerializeField]
    EnhancedScroller m_enhancedScroller;
    [SerializeField]
    RectTransform m_scrollerBounds;
    [SerializeField]
    Image m_scrollRefreshIndicator;
    [SerializeField]
    UIMonoAnimator m_scrollRefreshIndicatorAnimator;

    [SerializeField]
	Slider m_accThreshold;
	[SerializeField]
	Slider m_accMoltiplier;

    RectTransform m_scrollRectContainerTransform;

    /// <summary>
    /// Velocity captured when a new touch starts and cleared 0.3 s later by ResetPrevVelocity, so
    /// only a quick second flick can reuse it.
    /// </summary>
    Vector2 m_prevDragSpeed;

    float m_prevScrollPosition;
    /// <summary>
    /// Running average of the per-frame vertical content movement during the current drag.
    /// </summary>
    float m_dragAcceleration;

    float kDragBoostCorrection = .5f;
    float kDragAccelerationThreshold = 70f;

    /// <summary>
    /// -1 means the height has not been measured yet; each property caches its first measurement
    /// and never measures again, so later resizes are not picked up.
    /// </summary>
    float m_scrollerScreenHeight = -1f;
    float m_scrollerHeight = -1f;

    void Awake()
    {
        base.Awake();

		m_accThreshold.gameObject.SetActive(false);
		m_accMoltiplier.gameObject.SetActive(false);
    }

    public float ScrollerScreenHeight
    {
        get
        {
            if (m_scrollerScreenHeight == -1f)
            {
                m_scrollerScreenHeight = m_scrollerBounds.rect.height;
            }
            return m_scrollerScreenHeight;
        }
    }

    public float ScrollerHeight
    {
        get
        {
            if (m_scrollerHeight == -1f)
            {
                m_scrollerHeight = (transform as RectTransform).rect.height;
            }
            return m_scrollerHeight;
        }
    }

    public event Action<bool> OnDragVelocityThreshold;
    public bool IsActivityIndicatorActive { get { return m_scrollRefreshIndicatorAnimator.isPlaying; } }
    public bool IsLastScrollVelocityOverThreshold { get { return Mathf.Abs(m_prevDragSpeed.y) > kStopDragThreshold; } }
    public bool IsScrollVelocityOverThreshold { get { return Mathf.Abs(this.velocity.y) > kStopDragThreshold; } }
    /// <summary>
    /// True when the content is more than ten times as tall as the viewport bounds, e.g. 12000
    /// against 1000.
    /// </summary>
    public bool IsListCountOverLimit { get { return (m_scrollRectContainerTransform.rect.height / kScrollListCountLimit) > m_scrollerBounds.rect.height; } }
    bool CheckBoostDragList
    {
        get
        {
            var isGoingDown = velocity.y < 0f;
            // Requires the averaged movement to be above the threshold and the list not already
            // within 1% of the end it is moving toward.
            return m_dragAcceleration > kDragAccelerationThreshold
                && ((isGoingDown && verticalNormalizedPosition < 0.99f) || (!isGoingDown && verticalNormalizedPosition > 0.01f));
        }
    }
    public event System.Action OnRefreshEndDrag;

    void Start()
    {
        base.Start();
        m_enhancedScroller.scrollerScrolled += HandleScrolling;
        // The first child is taken as the content; it must be set here before any drag callback
        // reads its position.
        m_scrollRectContainerTransform = this.gameObject.transform.GetChild(0) as RectTransform;
        StopActivityIndicatorOnList();
    }

    void OnEnable()
    {
        base.OnEnable();
        ResetPrevVelocity();
    }

    public override void OnInitializePotentialDrag(PointerEventData eventData)
    {
        SaveCurrentScrollVelocity();
        // Invoke looks the method up by name, so renaming ResetPrevVelocity silently breaks the
        // timed reset.
        Invoke("ResetPrevVelocity", .3f);
        base.OnInitializePotentialDrag(eventData);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        // Starts the average from zero at the current position, so movement before this drag does
        // not count.
        ResetDragAcceleration();
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        FillActivityIndicator();
        SaveScrollAcceleration();
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (IsListCountOverLimit && CheckBoostDragList)
        {
            BoostDrag();
        }
        ScrollDownRefreshList();
    }

    public void StartActivityIndicatorOnList()
    {
        m_scrollRefreshIndicatorAnimator.StartAnimation();
    }

    public void StopActivityIndicatorOnList()
    {
        m_scrollRefreshIndicatorAnimator.StopAnimation(true);
        m_scrollRefreshIndicator.fillAmount = 0f;
    }

    void SaveCurrentScrollVelocity()
    {
        m_prevDragSpeed = this.velocity;
    }

    void ResetPrevVelocity()
    {
        m_prevDragSpeed = Vector2.zero;
    }

    void ResetDragAcceleration()
    {
        m_dragAcceleration = .0f;
        m_prevScrollPosition = m_scrollRectContainerTransform.anchoredPosition.y;
    }

    void SaveScrollAcceleration()
    {
        // Halving after each add weights recent frames: starting from 0, moves of 100 and then 100
        // give 50 and then 75, crossing the 70 threshold on the second frame.
        m_dragAcceleration += Mathf.Abs(m_scrollRectContainerTransform.anchoredPosition.y - m_prevScrollPosition);
        m_dragAcceleration /= 2f;
        m_prevScrollPosition = m_scrollRectContainerTransform.anchoredPosition.y;
    }

    void HandleScrolling(EnhancedScroller scroller, Vector2 val, float scrollPosition)
    {
        if (Mathf.Abs(this.velocity.y) > kStopDragThreshold)
        {
            OnDragVelocityThreshold.InvokeSafe(true);
        }
        else
        {
            OnDragVelocityThreshold.InvokeSafe(false);
        }
    }

    void FillActivityIndicator()
    {
        // Pulling past the top gives a negative position: with a 1000-high viewport, -100 gives
        // -0.1, a pull of 0.1 and a fill of 0.5, while -200 fills it fully and starts the
        // animation. This is skipped once the animation is playing.
        var normalizedPos = m_scrollRectContainerTransform.anchoredPosition.y / ScrollerScreenHeight;
        if (normalizedPos <= 0f && !IsActivityIndicatorActive)
        {
            var pullDist = Mathf.Clamp(-normalizedPos, 0f, kScrollDownRefreshNormazlizedThreshold);
            var fillPullDist = Mathf.InverseLerp(0f, kScrollDownRefreshNormazlizedThreshold, pullDist);
            m_scrollRefreshIndicator.fillAmount = fillPullDist;
            if (fillPullDist >= 1f)
            {
                StartActivityIndicatorOnList();
            }
        }
    }

    void BoostDrag()
    {
		// A saved pre-drag speed in the same direction is multiplied by 15. Otherwise the current
		// velocity is scaled by half the average, so an average of 80 multiplies it by 40.
		if (Mathf.Abs(m_prevDragSpeed.y) > kZeroFloatTollerance
			&& Mathf.Sign(m_prevDragSpeed.y) == Mathf.Sign(this.velocity.y))
		{
			this.velocity = m_prevDragSpeed * kDragBoostAlreadyScroll;
		}
		else if (m_dragAcceleration > kDragAccelerationThreshold)
		{
			this.velocity *= m_dragAcceleration * kDragBoostCorrection;
		}
    }

    void ScrollDownRefreshList()
    {
        var normalizedPos = m_scrollRectContainerTransform.anchoredPosition.y / ScrollerScreenHeight;
        // Refresh fires if the indicator already filled during the drag or the release point is
        // still more than 20% of the viewport below the top. Either way the indicator is reset
        // afterwards.
        if (IsActivityIndicatorActive || normalizedPos < -kScrollDownRefreshNormazlizedThreshold)
        {
            m_enhancedScroller.JumpToDataIndex(0, 0f, 0f, false, EnhancedScroller.TweenType.linear, kJumpToStartANimationDuration, null);
            OnRefreshEndDrag.InvokeSafe();
        }

        StopActivityIndicatorOnList();
    }
}
