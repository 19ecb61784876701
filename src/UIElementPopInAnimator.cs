/*
 * Scales a UI element between two inspector-set scales while moving it in world space from where
 * it stood to another transform's position. SetCurrentTarget has to run before each play to
 * capture both positions.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIElementPopInAnimator : UIMonoAnimator {
    #region Inspector members
    [SerializeField] private Vector3 m_startingScale;
    [SerializeField] private Vector3 m_targetScale;
    #endregion

    private Vector3 m_startingPosition;
    private Vector3 m_targetPosition;

    //--------------------------------------------------------------------//
    #region Startup
    public void SetCurrentTarget(Transform target) {
        m_startingPosition = new Vector3(transform.position.x, transform.position.y, transform.position.z);
        m_targetPosition = new Vector3(target.position.x, target.position.y, target.position.z);
    }
    #endregion
    //--------------------------------------------------------------------//

    protected override void OnAnimationStart() {
        // For a nonzero duration the curve argument is 0, so the element starts at the curve's
        // initial value.
        transform.localScale= Vector3.Lerp(m_startingScale, m_targetScale, normalizedAnimCurve.Evaluate(0 / currentDurationInSecs));
        transform.position = Vector3.Lerp(m_startingPosition, m_targetPosition, normalizedAnimCurve.Evaluate(0 / currentDurationInSecs));
    }

    protected override void OnAnimationStop(bool resetToBeginning) {
        // Stopping snaps to the raw endpoints rather than to the curve's end values.
        if(resetToBeginning) {
            transform.localScale = m_startingScale;
            transform.position = new Vector3(m_startingPosition.x, m_startingPosition.y, m_startingPosition.z);
        } else {
            transform.localScale = m_targetScale;
            transform.position = new Vector3(m_targetPosition.x, m_targetPosition.y, m_targetPosition.z);
        }
    }

    protected override void OnAnimationUpdate(float normalizedProgress) {
        transform.localScale = Vector3.Lerp(m_startingScale, m_targetScale, normalizedProgress);
        transform.position = Vector3.Lerp(m_startingPosition, m_targetPosition, normalizedProgress);
    }

    /// <summary>
    /// Swaps the scale pair and the position pair together, so an inverted play shrinks and moves
    /// back in step.
    /// </summary>
    protected override void OnAnimationInvert() {
        Vector3 tmpVal = m_startingScale;
        m_startingScale = m_targetScale;
        m_targetScale = tmpVal;

        tmpVal = m_startingPosition;
        m_startingPosition = m_targetPosition;
        m_targetPosition = tmpVal;
    }
}
