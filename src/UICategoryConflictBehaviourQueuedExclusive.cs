using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Created 16/02/2016
/// Behaviour which allows only one at a time content of the same category to be shown.
/// If a new content of the same category is requested to be shown, it will be queued and wait until the old one
/// is hidden to be shown.
/// </summary>
public class UICategoryConflictBehaviourQueuedExclusive : UICategoryConflictBehaviour
{
    public event ConflictResolvingHandler OnConflictResolved;

    /// <summary>
    /// The event is never raised here. The current delegate goes to EnqueueShow, and push modes
    /// other than BACK and FRONT do nothing.
    /// </summary>
    public void OnShowRequest(UIContent content, UIContent.QueuePushMode queuePushMode)
    {
        if (queuePushMode == UIContent.QueuePushMode.DEFAULT)
        {
            //Queue it at the back of the queue until the other content of the same category is hidden
            content.uiManager.EnqueueShow(content, OnConflictResolved, queuePushMode);
        }
        else if (queuePushMode == UIContent.QueuePushMode.FRONT)
        {
            //If queued at the front, show in highest possible priority (right after)
            content.uiManager.EnqueueShow(content, OnConflictResolved, queuePushMode);
        }
    }

    public void OnConflictWithContent(UIContent myContent, UIContent otherContent)
    {
        //Do nothing: The queueing system will be in charge of showing once this window dissapears
    }

    public void OnHideRequest(UIContent content)
    {
        //Do nothing
    }

    public void Dispose(UIContent content)
    {
        // Only clears subscribers. Content that is already queued keeps the delegate it was given.
        OnConflictResolved = null;
    }
}
