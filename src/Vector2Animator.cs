/*
 * Tweens a Vector2 between two values and passes each new value to AppUtils.Raise with
 * ValueChanged, moving nothing itself; Set supplies the endpoints and the duration.
 */
using System;
using UnityEngine;

public class Vector2Animator : UIMonoAnimator {
    #region EndEvents
    public event Action<Vector2> ValueChanged;
    #endregion

    private Vector2 m_startingValue;
    private Vector2 m_targetValue;
    private Vector2 m_value;

    public void Set(Vector2 startingValue, Vector2 targetValue, float duration) {
        m_startingValue = startingValue;
        m_targetValue = targetValue;
        currentDurationInSecs = duration;
    }

    protected override void OnAnimationStart() {
        // Raises no event; the first value goes out on the first update.
        m_value = Vector2.Lerp(m_startingValue, m_targetValue, normalizedAnimCurve.Evaluate(0 / currentDurationInSecs));
    }

    /// <summary>
    /// Both branches publish the final value, so listeners end on the exact endpoint rather than on
    /// the last eased frame.
    /// </summary>
    protected override void OnAnimationStop(bool resetToBeginning) {
        if(resetToBeginning) {
            m_value = m_startingValue;
            AppUtils.Raise(ValueChanged, m_value);
        } else {
            m_value = m_targetValue;
            AppUtils.Raise(ValueChanged, m_value);
        }
    }

    protected override void OnAnimationUpdate(float normalizedProgress) {
        m_value = Vector2.Lerp(m_startingValue, m_targetValue, normalizedProgress);
        AppUtils.Raise(ValueChanged, m_value);
    }

    /// <summary>
    /// Swaps only the endpoints; the current value is left as it is until the next update.
    /// </summary>
    protected override void OnAnimationInvert() {
        Vector2 tmpVal = m_startingValue;
        m_startingValue = m_targetValue;
        m_targetValue = tmpVal;
    }
}
