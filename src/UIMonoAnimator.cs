/*
 * Base class for time-driven UI animations, where subclasses supply the hooks for start pose,
 * per-frame progress, stop pose and endpoint swap. StartAnimation registers the animator with the
 * application's UIMonoAnimatorManager, which calls UpdateAnimator every frame. Progress advances
 * in unscaled seconds and is mapped through the curve. At the duration a looping animator
 * restarts, and any other stops with the end pose and raises the completion events. A separate
 * scheduling timer fires a one-shot event independent of the animation's end, and this is the
 * event UIMonoAnimatorScheduler waits on.
 */
using CJM;
using static CJM.CommonJobs;
using System;
using UnityEngine;

public abstract class UIMonoAnimator : MonoBehaviour {
    public enum LoopType {
        NONE,
        LOOP,
        PING_PONG
    }

    #region Scheduling members
    public event Action SchedulingTimeEndedOneShotEvent;
    /// <summary>
    /// A negative scheduling time disables the timer, so the scheduling event then fires only
    /// through Skip.
    /// </summary>
    [Header("Scheduling config")]
    [SerializeField] private float m_schedulingTimeSecs = -1;
    #endregion

    #region Base animation members
    [Header("Base animation members")]
    [SerializeField] private float m_animationDuration = 0.25f;
    [SerializeField] private AnimationCurve m_animationCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField] private LoopType m_loopType = LoopType.NONE;
    /// <summary>
    /// When set, progress starts at the real time since startup modulo the duration, so
    /// synchronized animators share a phase: with a duration of 0.25 at 10.1 s, progress starts at
    /// 0.1 s.
    /// </summary>
    [SerializeField] private bool m_synchroized = false;
    /// <summary>
    /// Set only when a non-looping play reaches its duration; it gates the completed events, so
    /// stopping early never counts as completion.
    /// </summary>
    protected bool m_hasPlayedFully = false;

    public event Action AnimationEndedOneShotEvent;
    public event Action AnimationCompletedOneShot;
    public event Action<UIMonoAnimator> AnimationEnded;
    public event Action<UIMonoAnimator> AnimationStarted;
    public event Action<UIMonoAnimator> AnimationCompleted;
    #endregion

    protected float m_progressTimeInSecs;
    protected bool m_isInverted;
    private CoroutineJob m_invokeDelay;
    private bool m_isFirstPlay = true;
    /// <summary>
    /// True only during a loop restart, so the scheduling timer keeps counting from the first start
    /// instead of being rescheduled each cycle.
    /// </summary>
    private bool m_isLoopRestart = false;

    #region Reference
    public float schedulingTimeSecs {
        get { return m_schedulingTimeSecs; }
        set { m_schedulingTimeSecs = value; }
    }

    public float currentDurationInSecs {
        get { return m_animationDuration; }
        set { m_animationDuration = value; }
    }

    public AnimationCurve normalizedAnimCurve {
        get { return m_animationCurve; }
        set { m_animationCurve = value; }
    }

    public bool isPlaying {
        get;
        private set;
    }

    public LoopType loopType {
        get { return m_loopType; }
        set { m_loopType = value; }
    }
    #endregion

    #region Animation Management
    public void StartAnimation() {
        StartAnimation(false);
    }

    /// <summary>
    /// playInverse toggles relative to the current state: a second inverse start while still
    /// inverted swaps the endpoints back. Restarting an animator that is already playing resets
    /// progress without registering it twice.
    /// </summary>
    public void StartAnimation(bool playInverse) {
        if(m_isFirstPlay && m_loopType == LoopType.PING_PONG) {
            // The curve is rebuilt in place once per instance, since a second rebuild would mirror
            // it again.
            RebuildCurveForPingPong();
        }
        m_isFirstPlay = false;

        if(playInverse) {
            OnAnimationInvert();
            m_isInverted = !m_isInverted;
        }

        m_progressTimeInSecs = (m_synchroized == false) ? 0 : (Time.realtimeSinceStartup % m_animationDuration);
        m_hasPlayedFully = false;
        OnAnimationStart();

        // Register animation within the manager
        if(!isPlaying) {
            ApplicationContext.current.animatorManager.Add(this);
            isPlaying = true;
        }

        // Schedule scheduling event
        if(m_schedulingTimeSecs >= 0 && !m_isLoopRestart) {
            if(m_invokeDelay != null) {
                m_invokeDelay.Kill();
            }
            m_invokeDelay = DeferredExecutionJob.Start(m_schedulingTimeSecs,
                (() => { InvokeSchedulingTimeEnded(); }));
        }

        // Give client a chance to react
        AnimationStarted.InvokeSafe(this);
    }

    public void StopAnimation(bool resetToBeginning) {
        if(m_invokeDelay != null) {
            m_invokeDelay.Kill();
            m_invokeDelay = null;
        }

        InterruptAnimation(resetToBeginning);
    }

    /// <summary>
    /// Snaps to the end pose and raises the scheduling event at once; the completed events are not
    /// raised because the play did not reach its duration.
    /// </summary>
    public void Skip() {
        StopAnimation(false);
        InvokeSchedulingTimeEnded();
    }

    public void UnregisterAll() {
        SchedulingTimeEndedOneShotEvent = null;
        AnimationEndedOneShotEvent = null;
        AnimationCompletedOneShot = null;
        AnimationEnded = null;
        AnimationStarted = null;
        AnimationCompleted = null;
    }

    /// <summary>
    /// The stop pose is applied even when the animator is not playing. The ended and completed
    /// events fire only for an animator that was registered, after it has left the manager.
    /// </summary>
    private void InterruptAnimation(bool resetToBeginning) {
        // Set animation in toEnd status if desired
        OnAnimationStop(resetToBeginning);

        // Undoes the inversion after the stop, so OnAnimationStop's begin and end refer to the
        // orientation that was played.
        if(m_isInverted) {
            OnAnimationInvert();
            m_isInverted = false;
        }

        if(isPlaying) {
            ApplicationContext.current.animatorManager.Remove(this);
            isPlaying = false;

            // Give client a chance to react
            AnimationEnded.InvokeSafe(this);
            if(AnimationEndedOneShotEvent != null) {
                // Leave it to the client to re-register if desired
                Action tmpAnimEnded = AnimationEndedOneShotEvent;
                AnimationEndedOneShotEvent = null;
                tmpAnimEnded();
            }

            if(m_hasPlayedFully) {
                // Give client a chance to react
                AnimationCompleted.InvokeSafe(this);
                if(AnimationCompletedOneShot != null) {
                    // Leave it to the client to re-register if desired
                    Action tmpAnimCompleted = AnimationCompletedOneShot;
                    AnimationCompletedOneShot = null;
                    tmpAnimCompleted();
                }
            }
        }
    }
    #endregion

    #region Unity callbacks
    private void OnEnable() {
        // Starts on every enable; OnDisable stops a playing animator, which also clears the
        // inversion.
        StartAnimation(m_isInverted);
    }

    private void OnDisable() {
        if(isPlaying) {
            StopAnimation(false);
        }
    }
    #endregion

    public void UpdateAnimator() {
        // Progress is evaluated before the frame's delta is added. With a duration of 0.25 and 0.1
        // s frames it shows 0, 0.4 and 0.8, then finishes once progress reaches 0.3. A duration of
        // zero or less shows 1 and ends on the first update.
        float normalizedProgress =
            ((currentDurationInSecs > 0) ? normalizedAnimCurve.Evaluate(m_progressTimeInSecs / currentDurationInSecs)
                                            : 1);
        OnAnimationUpdate(normalizedProgress);

        m_progressTimeInSecs += Time.unscaledDeltaTime;
        if(m_progressTimeInSecs >= currentDurationInSecs) {
            if(m_loopType != LoopType.NONE) {
                m_isLoopRestart = true;
                StartAnimation();
                m_isLoopRestart = false;
            } else {
                m_hasPlayedFully = true;
                InterruptAnimation(false);
            }
        }
    }

    #region Unity callbacks
    private void OnDestroy() {
        // If was playing animation, unregister from Animator
        ApplicationContext.current.animatorManager.Remove(this);
        CancelInvoke();
    }
    #endregion

    private void InvokeSchedulingTimeEnded() {
        // Dispatch single-run event
        if(SchedulingTimeEndedOneShotEvent != null) {
            // Leave it to the client to re-register if desired
            Action tmpEvent = SchedulingTimeEndedOneShotEvent;
            SchedulingTimeEndedOneShotEvent = null;
            tmpEvent();
        }
    }

    //--------------------------------------------------------------------//
    #region Pingpong animation
    private void RebuildCurveForPingPong() {
        // The keys property returns a copy, so adding keys while iterating it is allowed. A curve
        // (0,0),(1,1) gains (2,0); the key at time 1 maps onto itself and is not added again.
        foreach(var aKey in m_animationCurve.keys) {
            // Set a y=2-x keyframe of each existing key
            m_animationCurve.AddKey(new Keyframe(aKey.time * -1 + 2, aKey.value));
        }

        // Rescale x 
        Keyframe[] keys = m_animationCurve.keys;
        // Halving every time squeezes the mirrored curve back into 0..1, so the example becomes
        // (0,0),(0.5,1),(1,0) and rises then falls within one duration.
        for(int aKeyIdx = 0; aKeyIdx < keys.Length; ++aKeyIdx) {
            Keyframe newKey = keys[aKeyIdx];
            newKey.time *= 0.5f;
            m_animationCurve.MoveKey(aKeyIdx, newKey);
        }
    }
    #endregion
    //--------------------------------------------------------------------//

    protected abstract void OnAnimationStart();
    protected abstract void OnAnimationStop(bool resetToBeginning);
    protected abstract void OnAnimationUpdate(float normalizedProgress);
    protected abstract void OnAnimationInvert();
}
