/*
 * Animates content over time between its hidden and visible targets by fade, scale or slide, one
 * step per OnBehaviourUpdateRequest. Parallel arrays map the animation type to an update function
 * and to show and hide setup functions. The setup functions record start and target values and
 * snap the content to the start. Each update advances an unscaled timer, shapes it through the
 * content's curve and interpolates. The completion callback fires once the timer passes the
 * duration. A show requested during a transition is stored with its own callbacks and replayed on
 * idle.
 */
using System;
using UnityEngine;

public class UITransitionScriptAnimationBehaviour : UITransitionBehaviour
{

    #region Script Animation Update Funcs
    private delegate void AnimationFunc();



    private AnimationFunc[] animFunctions;
    private AnimationFunc currentAnimationFunc;
    #endregion

    private InitFunc[] showInitFunctions;
    private InitFunc[] hideInitFunctions;

    private Vector3 m_startingScale;
    private Vector3 m_targetScale;
    private float m_startingAlpha;
    private float m_targetAlpha;
    private Vector3 m_startingSlidingPos;
    private Vector3 m_targetSlidingPos;

    private float m_timer;
    private float m_timerEvaluation;



    public UITransitionScriptAnimationBehaviour() { }

    public override void InitForContent(UIContent content)
    {
        m_contentRef = content;

        // All three arrays are ordered fade, scale, slide. SetAnimationType indexes them with the
        // AnimationType cast to int, so the enum's values must match those positions.
        animFunctions = new AnimationFunc[] {FadeAnimationFunc, ScaleAnimationFunc, SlideAnimationFunc};

        showInitFunctions = new InitFunc[] {InitForFadeShow, InitForScaleShow, InitForSlideInShow};

        hideInitFunctions = new InitFunc[] {InitForFadeHide, InitForScaleHide, InitForSlideOutHide};
        SetAnimationType(content.animationType);
    }

    /// <summary>
    /// Sets the AnimationType on the attached UIContent
    /// </summary>
    /// <param name="animType">Animation type.</param>
    public void SetAnimationType(UIContent.AnimationType animType)
    {
        currentAnimationFunc = animFunctions[(int)animType];
        currentShowInitFunc = showInitFunctions[(int)animType];
        currentHideInitFunc = hideInitFunctions[(int)animType];
        // Snaps the content to its target state at once. A HIDDEN target runs the show setup,
        // which places it at the hidden values. A visible target runs the hide setup, which places
        // it at the visible values, or keeps the current alpha for fade.
        InitForVisibility(m_contentRef.currentTargetState);
    }

    public override void OnShowRequest(Action<bool> onTransitionStarted, Action completitionHandler)
    {
        // A show also waits while this content is still transitioning, not only while the manager
        // is.
        if (m_contentRef.uiManager.state == UIManager.State.TRANSITION_IN_PROGRESS || m_contentRef.transitionState == UIContent.TransitionState.IN_TRANSITION)
        {
            if (!m_isShowEnqueued)
            {
                // Only the first request made while waiting is kept; later ones are dropped with
                // their callbacks.
                EnqueueShow(onTransitionStarted, completitionHandler);
            }
        }
        else
        {
            m_transitionStartedCallback = onTransitionStarted;
            m_completitionCallback = completitionHandler;

            currentShowInitFunc();
            InvokeTransitionStartCallback();
        }
    }

    public override void OnShowImmediatelyRequest(Action<bool> onTransitionStarted, Action completitionHandler)
    {
        m_transitionStartedCallback = onTransitionStarted;
        m_completitionCallback = completitionHandler;

        currentShowInitFunc();
        // The start callback is told true here, while the normal show path passes false.
        InvokeTransitionStartCallback(true);
    }

    public override void OnHideRequest(Action<bool> onTransitionStarted, Action completitionHandler)
    {
        // A hide that arrives while a show is queued first releases that show, runs its setup and
        // start callback, and completes it at once. This way its caller is not left waiting before
        // the hide takes over.
        if (m_isShowEnqueued)
        {
            DequeueShow();
            m_timer = 0.0f;
            InvokeCompletitionCallback();
        }

        m_transitionStartedCallback = onTransitionStarted;
        m_completitionCallback = completitionHandler;

        currentHideInitFunc();

        InvokeTransitionStartCallback();
    }

    public override void OnInterruptTransitionRequest()
    {
        // Fires any pending callbacks and leaves the content wherever the last update put it.
        InvokeTransitionStartCallback();
        InvokeCompletitionCallback();
    }

    public override void OnSkipTransitionRequest()
    {
        if(m_contentRef.transitionState == UIContent.TransitionState.IN_TRANSITION)
        {
            InvokeTransitionStartCallback();
            // With the timer at the full duration, the update below applies the final step and
            // completes once the frame's unscaled delta pushes the timer past it.
            m_timer = m_contentRef.currentTargetTransitionDuration;
            OnBehaviourUpdateRequest();
        }
    }


    public override void OnBehaviourUpdateRequest()
    {
        // Unscaled time keeps transitions running while Time.timeScale is zero.
        m_timer += Time.unscaledDeltaTime;

        float totalDuration = m_contentRef.currentTargetTransitionDuration;

        // A duration of 0.4 and a timer of 0.1 give 0.25, which the curve then reshapes. A zero
        // duration evaluates at 1, and any positive delta ends the transition on its first update.
        float normalizedTimer = totalDuration > 0 ? m_timer / totalDuration : 1.0f;

        m_timerEvaluation = m_contentRef.animationCurve.Evaluate(normalizedTimer);

        currentAnimationFunc();

        if (m_timer > totalDuration)
        {
            m_timer = 0.0f;
            InvokeCompletitionCallback();
        }

    }
    public override void Dispose()
    {
        m_contentRef.uiManager.UnregisterFromIdleEntering(DequeueShow);
        base.Dispose();
    }

    #region Script Animation Functions
    private void ScaleAnimationFunc()
    {
        m_transfRef.localScale = Vector3.Lerp(m_startingScale, m_targetScale, m_timerEvaluation);
    }

    private void FadeAnimationFunc()
    {
        m_canvasGroupRef.alpha = Mathf.Lerp(m_startingAlpha, m_targetAlpha, m_timerEvaluation);
    }

    private void SlideAnimationFunc()
    {
        m_transfRef.localPosition = Vector3.Lerp(m_startingSlidingPos, m_targetSlidingPos, m_timerEvaluation);
    }

    #endregion

    private void EnqueueShow(Action<bool> onTransitionStarted, Action completitionHandler)
    {
        m_queuedTransitionStartedCallback = onTransitionStarted;
        m_queuedCompletitionCallback = completitionHandler;

        m_contentRef.uiManager.RegisterToIdleEntering(DequeueShow);
        m_isShowEnqueued = true;
    }

    private void DequeueShow()
    {
        // Called both on idle entry and from OnHideRequest; in either case the queued callbacks
        // become the current ones before setup.
        m_contentRef.uiManager.UnregisterFromIdleEntering(DequeueShow);
        m_isShowEnqueued = false;

        m_completitionCallback = m_queuedCompletitionCallback;
        m_transitionStartedCallback = m_queuedTransitionStartedCallback;

        currentShowInitFunc();
        InvokeTransitionStartCallback();
    }

    #region Script Animation Init Functions
    private void InitForScaleShow()
    {
        m_transfRef = m_contentRef.transform;
        m_startingScale = m_contentRef.currentTargetHiddenScale;
        m_targetScale = m_contentRef.currentTargetVisibleScale;

        m_transfRef.localScale = m_startingScale;
    }

    private void InitForScaleHide()
    {
        m_transfRef = m_contentRef.transform;
        m_startingScale = m_contentRef.currentTargetVisibleScale;
        m_targetScale = m_contentRef.currentTargetHiddenScale;

        m_transfRef.localScale = m_startingScale;
    }

    private void InitForFadeShow()
    {
        m_canvasGroupRef = m_contentRef.GetComponent<CanvasGroup>();
        m_startingAlpha = m_contentRef.currentTargetHiddenAlpha;
        m_targetAlpha = m_contentRef.currentTargetVisibleAlpha;

        m_canvasGroupRef.alpha = m_startingAlpha;
    }

    private void InitForFadeHide()
    {
        m_canvasGroupRef = m_contentRef.GetComponent<CanvasGroup>();
        // Fading out starts from the current alpha rather than the visible target alpha.
        m_startingAlpha = m_canvasGroupRef.alpha;
        m_targetAlpha = m_contentRef.currentTargetHiddenAlpha;

        m_canvasGroupRef.alpha = m_startingAlpha;
    }

    private void InitForSlideInShow()
    {
        m_transfRef = m_contentRef.transform;
        m_startingSlidingPos = m_contentRef.currentTargetHiddenSlidingPos;
        m_targetSlidingPos = m_contentRef.currentTargetVisibleSlidingPos;
        m_transfRef.localPosition = m_startingSlidingPos;
    }

    private void InitForSlideOutHide()
    {
        m_transfRef = m_contentRef.transform;
        m_startingSlidingPos = m_contentRef.currentTargetVisibleSlidingPos;
        m_targetSlidingPos = m_contentRef.currentTargetHiddenSlidingPos;
        m_transfRef.localPosition = m_startingSlidingPos;
    }

    private void InitForVisibility(UIContent.TargetState targetState)
    {
        if (targetState == UIContent.TargetState.HIDDEN)
        {
            currentShowInitFunc();
        }
        else
        {
            currentHideInitFunc();
        }
    }
    #endregion

}
