/*
 * Slides an assigned transform by a fixed offset relative to wherever it sits when the animation
 * starts, in the direction picked in the inspector.
 */
using UnityEngine;

public class SlideRelativeAnimator : UIMonoAnimator {
    private enum Direction {
        FROM_TARGET_TO_CURRENT,
        FROM_CURRENT_TO_TARGET
    }

    #region Inspector Members
    /// <summary>
    /// Must be assigned in the inspector, since every hook dereferences it.
    /// </summary>
    [SerializeField] private Transform m_transform = null;
    [SerializeField] private Vector3 m_slideOffset = new Vector3(0, 0, 0);
    [SerializeField] private Direction m_direction = Direction.FROM_TARGET_TO_CURRENT;
    #endregion

    private Vector3 m_startingPos;
    private Vector3 m_targetPos;

    public void Set(Vector3 slideOffset) {
        m_slideOffset = slideOffset;
    }

    protected override void OnAnimationStart() {
        // The endpoints are recomputed from the current local position at every start. With the
        // transform at (0,0,0) and an offset of (100,0,0), FROM_TARGET_TO_CURRENT runs from
        // (100,0,0) to (0,0,0).
        if(m_direction == Direction.FROM_TARGET_TO_CURRENT) {
            m_startingPos = m_transform.localPosition + m_slideOffset;
            m_targetPos = m_transform.localPosition;
        } else {
            m_startingPos = m_transform.localPosition;
            m_targetPos = m_transform.localPosition + m_slideOffset;
        }
    }

    protected override void OnAnimationStop(bool resetToBeginning) {
        if(resetToBeginning) {
            // Applies the curve's value at 0 or 1, so the final pose matches where the curve
            // itself begins or ends.
            m_transform.localPosition = Vector3.Lerp(m_startingPos, m_targetPos, normalizedAnimCurve.Evaluate(0));
        } else {
            m_transform.localPosition = Vector3.Lerp(m_startingPos, m_targetPos, normalizedAnimCurve.Evaluate(1));
        }
    }

    protected override void OnAnimationUpdate(float normalizedProgress) {
        m_transform.localPosition = Vector3.Lerp(m_startingPos, m_targetPos, normalizedProgress);
    }

    protected override void OnAnimationInvert() {
        Vector3 tmpVal = m_startingPos;
        m_startingPos = m_targetPos;
        m_targetPos = tmpVal;
    }
}
