/*
 * Slides its transform's local position between two inspector-set points, with the base animator
 * supplying the eased progress each frame. Inverting swaps the two stored points, so SlideInOut
 * and SlideOutIn chain a forward play and a reverse play through the AnimationEnded event.
 */
using UnityEngine;

public class SlideAnimator : UIMonoAnimator {
    #region Inspector members
    [SerializeField] private Vector3 m_startingSlidingPos;
    [SerializeField] private Vector3 m_targetSlidingPos;
    #endregion

    #region Reference members
    public Vector3 startSlidingPos {
        get { return m_startingSlidingPos; }
    }

    public Vector3 targetSlidingPos {
        get { return m_targetSlidingPos; }
    }
    #endregion

    /// <summary>
    /// Keeps the current duration and replaces only the two points.
    /// </summary>
    public void Set(Vector3 startingPos, Vector3 targetPos) {
        Set(startingPos, targetPos, currentDurationInSecs);
    }

    public void Set(Vector3 startingPos, Vector3 targetPos, float transitionDuration) {
        currentDurationInSecs = transitionDuration;
        m_startingSlidingPos = startingPos;
        m_targetSlidingPos = targetPos;
    }

    /// <summary>
    /// Snaps to the start point without animating; SetAsOut does the same for the target.
    /// </summary>
    public void SetAsIn() {
        transform.localPosition = m_startingSlidingPos;
    }

    public void SetAsOut() {
        transform.localPosition = m_targetSlidingPos;
    }

    protected override void OnAnimationStart() {
        transform.localPosition = m_startingSlidingPos;
    }

    protected override void OnAnimationStop(bool resetToBeginning) {
        if(resetToBeginning) {
            transform.localPosition = m_startingSlidingPos;
        } else {
            transform.localPosition = m_targetSlidingPos;
        }
    }

    protected override void OnAnimationUpdate(float normalizedProgress) {
        transform.localPosition = Vector3.Lerp(m_startingSlidingPos, m_targetSlidingPos, normalizedProgress);
    }

    public void SlideInOut() {
        // Removing before adding keeps a single subscription when this is called again before the
        // first play ends.
        AnimationEnded -= InternalSlideOutAndDeregister;
        AnimationEnded += InternalSlideOutAndDeregister;
        StartAnimation(false);
    }

    public void SlideOutIn() {
        AnimationEnded -= InternalSlideInAndDeregister;
        AnimationEnded += InternalSlideInAndDeregister;
        StartAnimation(true);
    }

    /// <summary>
    /// Unsubscribes itself first so the chain runs only once. The base class undoes the inversion
    /// before raising AnimationEnded, so StartAnimation(true) here plays from the target back to
    /// the start.
    /// </summary>
    private void InternalSlideOutAndDeregister(UIMonoAnimator endedAnim) {
        AnimationEnded -= InternalSlideOutAndDeregister;
        StartAnimation(true);
    }

    private void InternalSlideInAndDeregister(UIMonoAnimator endedAnim) {
        AnimationEnded -= InternalSlideInAndDeregister;
        StartAnimation(false);
    }

    protected override void OnAnimationInvert() {
        Vector3 tmpVal = m_startingSlidingPos;
        m_startingSlidingPos = m_targetSlidingPos;
        m_targetSlidingPos = tmpVal;
    }
}
