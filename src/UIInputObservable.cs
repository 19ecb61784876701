/*
 * Relays Unity EventSystem pointer and drag callbacks from a UI object to C# events, and sorts
 * each drag into horizontal or vertical. OnBeginDrag fixes a direction in m_draggingState from the
 * weighted deltas of InternalCalculateDXDY. OnDrag then forwards movement only for that direction,
 * and OnEndDrag reports the matching end and resets the state.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

public class UIInputObservable: MonoBehaviour,
IPointerDownHandler,
IPointerUpHandler,
IPointerClickHandler,
IBeginDragHandler,
IDragHandler,
IEndDragHandler {
    private enum DraggingState {
        IDLING = 0,
        DRAGGING_HORIZONTALLY = 1,
        DRAGGING_VERTICALLY = 2
    }

    /// <summary>
    /// Set only in OnBeginDrag and cleared in OnEndDrag. It stays IDLING when the matching start
    /// event has no subscriber, so that drag raises no directional events.
    /// </summary>
    private DraggingState m_draggingState = DraggingState.IDLING;

    /// <summary>
    /// Weights horizontal against vertical movement: 0.5 treats them equally, and higher values
    /// favor horizontal.
    /// </summary>
    [Range(0f, 1f)] [SerializeField] private float m_horVertRatio = 0.5f;

    public void SetDirectionalRatio(float horVerRatio) {
        // Clamped to 0..1 because the inspector Range attribute does not limit values set from
        // code.
        m_horVertRatio = Mathf.Clamp01(horVerRatio);
    }

    public event Action<PointerEventData> DragStarted;
    public event Action<PointerEventData> HorizontalDragStarted;
    public event Action<PointerEventData> HorizontalDragEnded;
    public event Action<PointerEventData> VerticalDragStarted;
    public event Action<PointerEventData> VerticalDragEnded;
    public event Action<PointerEventData> Dragging;
    public event Action<PointerEventData> DraggingHorizontally;
    public event Action<PointerEventData> DraggingVertically;
    public event Action<PointerEventData> DragEnded;

    public event Action<PointerEventData> PointerUp;
    public event Action<PointerEventData> PointerClick;
    public event Action<PointerEventData> PointerDown;

    public void OnBeginDrag(PointerEventData eventData) {
        if (DragStarted != null) {
            DragStarted(eventData);
        }

        float dx, dy;
        InternalCalculateDXDY(eventData, out dx, out dy);

        // Ties go to horizontal. If dx >= dy and HorizontalDragStarted has no subscriber, the else
        // branch fails too, so the state stays IDLING.
        if (HorizontalDragStarted != null && dx >= dy) {
            m_draggingState = DraggingState.DRAGGING_HORIZONTALLY;
            HorizontalDragStarted(eventData);
        }

        else if (VerticalDragStarted != null && dy > dx) {
            m_draggingState = DraggingState.DRAGGING_VERTICALLY;
            VerticalDragStarted(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData) {
        if (Dragging != null) {
            Dragging(eventData);
        }

        float dx, dy;
        InternalCalculateDXDY(eventData, out dx, out dy);

        // Tests this frame's delta, so a horizontal drag skips frames where this step leans
        // vertical.
        if (m_draggingState == DraggingState.DRAGGING_HORIZONTALLY
                && DraggingHorizontally != null && dx >= dy) {
            DraggingHorizontally(eventData);
        }

        else if (m_draggingState == DraggingState.DRAGGING_VERTICALLY
                && DraggingVertically != null && dy > dx) {
            DraggingVertically(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (DragEnded != null) {
            DragEnded(eventData);
        }

        if (m_draggingState == DraggingState.DRAGGING_HORIZONTALLY
                && HorizontalDragEnded != null) {
            HorizontalDragEnded(eventData);
        }

        else if (m_draggingState == DraggingState.DRAGGING_VERTICALLY
                && VerticalDragEnded != null) {
            VerticalDragEnded(eventData);
        }

        // Reset after the end events so the next drag starts from IDLING.
        m_draggingState = DraggingState.IDLING;
    }

    public void OnPointerDown(PointerEventData eventData) {
        if (PointerDown != null) {
            PointerDown(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (PointerUp != null) {
            PointerUp(eventData);
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (PointerClick != null) {
            PointerClick(eventData);
        }
    }

    private void InternalCalculateDXDY(PointerEventData eventData, out float dx, out float dy) {
        // Doubling makes both weights 1 at ratio 0.5. At 0.75, a delta of (2, 5) gives dx 3 and dy
        // 2.5, so the drag counts as horizontal.
        dx = Mathf.Abs(eventData.delta.x) * m_horVertRatio * 2;
        dy = Mathf.Abs(eventData.delta.y) * (1 - m_horVertRatio) * 2;
    }
}
