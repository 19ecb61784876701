/*
 * Jumps the content straight to its visible or hidden state in a single update, by scale or, for
 * the FADE animation type, by CanvasGroup alpha. Show and hide requests only pick the function to
 * apply and fire the start callback. The next OnBehaviourUpdateRequest applies that function and
 * fires completion. A show requested while the UI manager is mid-transition is parked until the
 * manager reports entering idle.
 */
using System;
using UnityEngine;

public class UITransitionInstantBehaviour : UITransitionBehaviour
{
    private InitFunc currentUpdateFunc;



    public UITransitionInstantBehaviour() { }

    public override void InitForContent(UIContent content)
    {
        m_contentRef = content;
        m_transfRef = m_contentRef.transform;
        m_canvasGroupRef = m_contentRef.GetComponent<CanvasGroup>();
        // Every animation type other than FADE, slide included, is handled as a scale change.
        if (content.animationType == UIContent.AnimationType.FADE)
        {
            currentShowInitFunc = FadeShow;
            currentHideInitFunc = FadeHide;
        }
        else
        {
            currentShowInitFunc = ScaleShow;
            currentHideInitFunc = ScaleHide;
        }
    }

    public override void OnShowRequest(Action<bool> onTransitionStarted, Action completitionHandler)
    {
        m_transitionStartedCallback = onTransitionStarted;
        // The callbacks are replaced even when the show is only queued, so the queued show reports
        // to the latest caller.
        m_completitionCallback = completitionHandler;

        if (m_contentRef.uiManager.state == UIManager.State.TRANSITION_IN_PROGRESS)
        {
            // The flag stops repeated requests from registering the idle handler more than once.
            if (!m_isShowEnqueued)
            {
                EnqueueShow();
            }
        }
        else
        {
            currentUpdateFunc = currentShowInitFunc;
            InvokeTransitionStartCallback();
        }
    }

    public override void OnShowImmediatelyRequest(Action<bool> onTransitionStarted, Action completitionHandler)
    {
        m_transitionStartedCallback = onTransitionStarted;
        m_completitionCallback = completitionHandler;

        currentUpdateFunc = currentShowInitFunc;
        InvokeTransitionStartCallback();
    }

    public override void OnHideRequest(Action<bool> onTransitionStarted, Action completitionHandler)
    {
        m_transitionStartedCallback = onTransitionStarted;
        m_completitionCallback = completitionHandler;

        currentUpdateFunc = currentHideInitFunc;
        InvokeTransitionStartCallback();
    }

    public override void OnInterruptTransitionRequest() { }

    public override void OnSkipTransitionRequest() { }

    public override void OnBehaviourUpdateRequest()
    {
        // Needs a prior show or hide request to set the function. The change and the completion
        // both happen in this one call.
        currentUpdateFunc();
        InvokeCompletitionCallback();

    }
    public override void Dispose()
    {
        // Removes the idle handler so a queued show cannot start after disposal.
        m_contentRef.uiManager.UnregisterFromIdleEntering(DequeueShow);
        base.Dispose();
    }

    private void EnqueueShow()
    {
        m_contentRef.uiManager.RegisterToIdleEntering(DequeueShow);
        m_isShowEnqueued = true;
    }

    private void DequeueShow()
    {
        // With nothing queued, the call does nothing.
        if (m_isShowEnqueued)
        {
            m_contentRef.uiManager.UnregisterFromIdleEntering(DequeueShow);
            m_isShowEnqueued = false;

            currentUpdateFunc = currentShowInitFunc;

            InvokeTransitionStartCallback();
        }
    }

    #region Content Show Delegates
    private void ScaleShow()
    {
        m_transfRef.localScale = m_contentRef.currentTargetVisibleScale;
    }

    private void FadeShow()
    {
        m_canvasGroupRef.alpha = m_contentRef.currentTargetVisibleAlpha;
    }
    #endregion

    #region Content Hide Delegates
    private void ScaleHide()
    {
        m_transfRef.localScale = m_contentRef.currentTargetHiddenScale;
    }

    private void FadeHide()
    {
        m_canvasGroupRef.alpha = m_contentRef.currentTargetHiddenAlpha;
    }
    #endregion

}
