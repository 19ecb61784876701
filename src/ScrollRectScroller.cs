/*
 * Snaps a horizontal ScrollRect to evenly spaced items, placing item i at normalized position i /
 * (count − 1). Update reports the central item each frame. After ScrollTo or a drag release, it
 * eases the position toward the target. On release, the scroll value callback picks the next item
 * from the direction of the velocity and passes it to SnapToIndex, which goes through ScrollTo.
 * Events report when the central item changes and where scrolling stopped.
 */
using UnityEngine.UI;
using System;
using UnityEngine.EventSystems;
using UnityEngine;

public class ScrollRectScroller : MonoBehaviour, IEndDragHandler, IBeginDragHandler {
	const float SWIPE_TRESHOLD = 3.9f;

	[SerializeField] ScrollRect m_scrollRect;
	public ScrollRect scrollRect { get { return m_scrollRect; } }

	[SerializeField] AnimationCurve m_snappingCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);
	[SerializeField] float m_minSpeed = 0.01f;
	[SerializeField] float m_speedFactor = 10f;
	[SerializeField] float m_snapTreshPerc = 0.02f;
	[SerializeField] float m_velocitySnapTresh = 1500f;
	[SerializeField] bool m_instantSnap = false;

	float m_lastItemIdx;
	int m_currentItemIdx;
	int m_dragStartedFromItemIdx;
	int m_currentItemsNumber = 1;
	float m_snapStep;
	float m_targetHNPos = 0f;
	ScrollCommand m_command;

	public event Action<int> ScrollEndedOnItemIdx;
	public event Action<int> CentralItemIdxChanged;

	/// <summary>
	/// Must be called before scrolling, because it sets the index scale and registers the value
	/// listener. Removing the listener first keeps repeated calls from adding it twice. With 5
	/// items the last index is 4 and the snap step is 0.25; a single item gives a step of 1.
	/// </summary>
	public void SetItemsNumber(int numbers) {
		m_currentItemsNumber = numbers;
		m_lastItemIdx = numbers - 1;
		m_snapStep = (numbers > 1)? 1 / m_lastItemIdx: 1;

		m_scrollRect.enabled = false; //reset position
		m_scrollRect.enabled = true;

		m_scrollRect.onValueChanged.RemoveListener(HandleOnScrollValueChanged);
		m_scrollRect.onValueChanged.AddListener(HandleOnScrollValueChanged);
	}

	public void ScrollTo(float normalizedHorizontalTargetPos, bool instantSnap = false) {
		m_targetHNPos = normalizedHorizontalTargetPos;

		if (m_instantSnap || instantSnap) {//instant snapping
			m_scrollRect.horizontalNormalizedPosition = m_targetHNPos;
			m_currentItemIdx = Mathf.RoundToInt(m_scrollRect.horizontalNormalizedPosition * m_lastItemIdx);
			AppUtils.Raise(CentralItemIdxChanged, m_currentItemIdx);
			AppUtils.Raise(ScrollEndedOnItemIdx, m_currentItemIdx);
		} else {//animated snapping
			m_command = ScrollCommand.CLICKED;
		}
	}

	void SnapToIndex(int index) {
		m_targetHNPos = (m_currentItemsNumber > 1)? Mathf.Clamp((float)index / m_lastItemIdx, 0, 1): 0;
		ScrollTo(m_targetHNPos);
	}

	void Update() {//snap when clicking item

		// Position 0.6 with last index 4 gives 2.4, which rounds to item 2.
		int newIndex = Mathf.RoundToInt(m_scrollRect.horizontalNormalizedPosition * m_lastItemIdx);
		if (newIndex != m_currentItemIdx) {
			AppUtils.Raise(CentralItemIdxChanged, newIndex);
		}

		m_currentItemIdx = newIndex;

		if (m_command == ScrollCommand.CLICKED) {
			var currentHNPos = m_scrollRect.horizontalNormalizedPosition;
			var diff = m_targetHNPos - currentHNPos;
			var diffSign = Mathf.Sign(diff);
			var diffAbs = Mathf.Abs(diff);
			// Speed grows with the remaining distance through the curve and never drops below
			// m_minSpeed times m_speedFactor. The Min and Max below stop the step at the target
			// instead of passing it.
			var speed = diffSign * (m_minSpeed + m_snappingCurve.Evaluate(diffAbs)) * m_speedFactor;
			var actualMove = speed * Time.deltaTime;
			var newPos = (actualMove > 0)? Mathf.Min(currentHNPos + actualMove, m_targetHNPos): Mathf.Max(currentHNPos + actualMove, m_targetHNPos);
			var distanceFromTarget = Mathf.Abs(m_targetHNPos - newPos);
			// With 5 items the tolerance is 0.25 × 0.02 = 0.005 in normalized position.
			if (distanceFromTarget < m_snapStep * m_snapTreshPerc) { //target reached
				m_scrollRect.horizontalNormalizedPosition = m_targetHNPos;
				m_command = ScrollCommand.NONE;
				var finalIndex = Mathf.RoundToInt(m_scrollRect.horizontalNormalizedPosition * m_lastItemIdx);
				AppUtils.Raise(ScrollEndedOnItemIdx, finalIndex);
			} else {
				m_scrollRect.horizontalNormalizedPosition = newPos;
			}
		}
	}

	void IBeginDragHandler.OnBeginDrag(PointerEventData eventData){
		m_command = ScrollCommand.SCROLLING;
		m_dragStartedFromItemIdx = Mathf.RoundToInt(m_scrollRect.horizontalNormalizedPosition * m_lastItemIdx);
		m_currentItemIdx = m_dragStartedFromItemIdx;
	}

	void IEndDragHandler.OnEndDrag(PointerEventData eventData) {//set command to released
		m_command = ScrollCommand.RELEASED;
	}

	void HandleOnScrollValueChanged(Vector2 value) {//called when scroll rect normalized position is changed
		if (m_command == ScrollCommand.RELEASED) { //snap to velocity sign
			if (Mathf.Abs(m_scrollRect.velocity.x) < m_velocitySnapTresh) {
				// Ceil rounds toward the next item, and a positive velocity switches to floor.
				// Position 0.6 with step 0.25 gives 2.4, so the result is 3 or 2.
				int finalIndex = Mathf.CeilToInt(m_scrollRect.horizontalNormalizedPosition / m_snapStep);
				if (m_scrollRect.velocity.x > 0) {
					finalIndex = Mathf.FloorToInt (m_scrollRect.horizontalNormalizedPosition / m_snapStep);
				}

				// A release that would land back on the starting item moves one item in the
				// direction of the velocity. The upper cap is the item count, but SnapToIndex
				// clamps the position to at most 1.
				if (finalIndex == m_dragStartedFromItemIdx) {
					if (m_scrollRect.velocity.x > 0) {
						finalIndex = Mathf.Max (finalIndex - 1, 0);
					} else if (m_scrollRect.velocity.x < 0) {
						finalIndex = Mathf.Min (finalIndex + 1, m_currentItemsNumber);
					}
				}

				// In animated mode, SnapToIndex sets CLICKED, which ends release handling, so the
				// snap runs once per release.
				SnapToIndex(finalIndex);
			}
		}
	}

	enum ScrollCommand {
		NONE,
		SCROLLING,
		RELEASED,
		CLICKED
	}
}
