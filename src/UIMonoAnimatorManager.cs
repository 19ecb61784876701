/*
 * Keeps the list of playing animators and ticks each one once per frame from Update; animators add
 * and remove themselves as they start and stop.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIMonoAnimatorManager : MonoBehaviour {
    public event Action AllAnimationsEnded;

    private List<UIMonoAnimator> m_activeAnimators = new List<UIMonoAnimator>();

    public bool isAnimating {
        get { return m_activeAnimators.Count > 0; }
    }

    public void Add(UIMonoAnimator animator) {
        m_activeAnimators.Add(animator);
    }

    public void Remove(UIMonoAnimator animator) {
        m_activeAnimators.Remove(animator);
        // Fires after every removal that leaves the list empty, including removal of an animator
        // that was not listed.
        if(!isAnimating) {
            AllAnimationsEnded.InvokeSafe();
        }
    }

    //--------------------------------------------------------------------//
    #region Unity callbacks
    private void Update() {
        for(int aAnimIdx = 0; aAnimIdx < m_activeAnimators.Count; ++aAnimIdx) {
            m_activeAnimators[aAnimIdx].UpdateAnimator();
        }
    }
    #endregion
    //--------------------------------------------------------------------//
}
