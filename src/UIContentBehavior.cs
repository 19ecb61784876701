/*
 * Base class for a behaviour object attached to a content; it holds the content, the application
 * context and a numeric id, and offers empty hooks for subclasses. UIContent.SetBehavior calls
 * SwapToBehavior on the old behaviour and SwapFromBehavior on the new one, disposes the old one,
 * then calls Init on the new one.
 */
using UnityEngine;
using System;

public abstract class UIContentBehavior<CTYPE> where CTYPE : MonoBehaviour
{
    private CTYPE m_content;
    private bool m_initialized;
    private ApplicationContext m_appContext;
    /// <summary>
    /// Static fields of a generic class are separate per closed type, so each CTYPE counts on its
    /// own; its first instance gets uid 1.
    /// </summary>
    private static int uidCounter = 0;
    private int m_uid;

    public UIContentBehavior(ApplicationContext i_appContext)
    {
        m_appContext = i_appContext;
        m_uid = ++uidCounter;
    }

    public CTYPE content => m_content;

    public bool initialized => m_initialized;

    protected ApplicationContext appContext => m_appContext;

    public int uid => m_uid;

    public void Init(CTYPE i_content)
    {
        if (!m_initialized)
        {
            m_content = i_content;
            m_initialized = true;
            OnInit();
        }
    }

    public void Dispose()
    {
        if (m_initialized)
        {
            // OnDispose runs before the content is cleared, so overrides can still reach it.
            OnDispose();
            m_content = null;
            m_initialized = false;
        }
    }

    #region Event triggers

    public virtual void SwapToBehavior(UIContentBehavior<CTYPE> behavior)
    {
    }

    public virtual void SwapFromBehavior(UIContentBehavior<CTYPE> behavior)
    {
    }

    public virtual void OnInit()
    {
    }

    public virtual void OnDispose()
    {
    }

    public virtual void WillAppear()
    {
    }

    public virtual void DidAppear()
    {
    }

    public virtual void WillDisappear()
    {
    }

    public virtual void DidDisappear()
    {
    }

    public virtual void WillUnload()
    {
    }

    public virtual void Update()
    {
    }

    #endregion

    #region EventInvocation

    public static void Raise<T>(Action<T> action, T p)
    {
        action?.Invoke(p);
    }

    #endregion
}
