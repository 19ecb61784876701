/*
 * Defines the contract for strategies that move a UIContent between hidden and visible, and a
 * factory that builds one by ID. A behaviour holds references to the content, its transform and
 * its CanvasGroup, and the show and hide setup functions. It also keeps the callbacks for the
 * running transition, plus a second pair for a show that waits until the UI manager is idle.
 * Subclasses fire the start and completion callbacks through the two helpers, which clear each
 * callback before calling it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITransitionBehaviour
{
    protected delegate void InitFunc();

    protected UIContent m_contentRef;

    protected Transform m_transfRef;
    protected CanvasGroup m_canvasGroupRef;

    protected bool m_isShowEnqueued;

    protected InitFunc currentShowInitFunc;
    protected InitFunc currentHideInitFunc;

    protected Action<bool> m_transitionStartedCallback;
    protected Action m_completitionCallback;

    protected Action<bool> m_queuedTransitionStartedCallback;
    protected Action m_queuedCompletitionCallback;

    public abstract void InitForContent(UIContent content);
    public abstract void OnShowRequest(Action<bool> onTransitionStarted, Action completitionHandler);
    public abstract void OnShowImmediatelyRequest(Action<bool> onTransitionStarted, Action completitionHandler);
    public abstract void OnHideRequest(Action<bool> onTransitionStarted, Action completitionHandler);
    public abstract void OnInterruptTransitionRequest();
    public abstract void OnBehaviourUpdateRequest();
    public abstract void OnSkipTransitionRequest();

    /// <summary>
    /// Drops every reference so the content and the callbacks are no longer held.
    /// </summary>
    public virtual void Dispose()
    {
        m_contentRef = null;
        currentShowInitFunc = null;
        currentHideInitFunc = null;
        m_transitionStartedCallback = null;
        m_completitionCallback = null;
        m_queuedTransitionStartedCallback = null;
        m_queuedCompletitionCallback = null;
    }

    protected void InvokeTransitionStartCallback(bool interrupt = false)
    {
        if(m_transitionStartedCallback != null)
        {
            // Clearing the field before invoking makes each callback fire at most once. It also
            // lets the callback install a new one for a follow-up transition without that one
            // being wiped.
            Action<bool> startCallback = m_transitionStartedCallback;
            m_transitionStartedCallback = null;
            startCallback(interrupt);
        }
    }

    protected void InvokeCompletitionCallback()
    {
        if (m_completitionCallback != null)
        {
            Action completionCallback = m_completitionCallback;
            m_completitionCallback = null;
            completionCallback();
        }
    }

}

public class UITransitionBehaviourFactory
{
    public enum ID
    {
        INSTANT,
        SCRIPT_ANIMATION
    }
    private delegate UITransitionBehaviour creationDelegate();

    private static Dictionary<ID, creationDelegate> createActions = new Dictionary<ID, creationDelegate>
    {
        {ID.INSTANT, CreateInstantTransition },
        {ID.SCRIPT_ANIMATION, CreateScriptAnimationTransition }
    };

    /// <summary>
    /// Creates the transition behaviour for the ID passed as parameter
    /// </summary>
    /// <returns>The transition behaviour.</returns>
    /// <param name="id">Identifier.</param>
    public static UITransitionBehaviour CreateTransitionBehaviour(ID id)
    {
        // Each call builds a new instance. An ID missing from the table makes the dictionary
        // indexer throw KeyNotFoundException.
        return createActions[id]();
    }

    private static UITransitionInstantBehaviour CreateInstantTransition()
    {
        return new UITransitionInstantBehaviour();
    }

    private static UITransitionScriptAnimationBehaviour CreateScriptAnimationTransition()
    {
        return new UITransitionScriptAnimationBehaviour();
    }
}
