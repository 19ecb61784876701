using UnityEngine;

/// <summary>
/// Created 16/02/2016
/// Behaviour which allows multiple content of the same category to be shown at the same time.
/// No conflict resolving system applied to this behaviour.
/// </summary>
public class UICategoryConflictBehaviourIgnore : UICategoryConflictBehaviour
{
    public event ConflictResolvingHandler OnConflictResolved;

    
    /// <summary>
    /// Shows at once. The event fires a single time and is then cleared, so handlers must subscribe
    /// again before each request.
    /// </summary>
    public void OnShowRequest(UIContent content, UIContent.QueuePushMode queuePushMode)
    {
        //Proceed to show it by notifying that the conflict is resolved
        content.uiManager.ManageMutexConflictsFromContent(content);
        if (OnConflictResolved != null)
        {
            OnConflictResolved();
            OnConflictResolved = null;
        }   
    }

    public void OnConflictWithContent(UIContent myContent, UIContent otherContent)
    {
        //Do nothing
    }

    public void OnHideRequest(UIContent content)
    {
        //Do nothing
    }

    public void Dispose(UIContent content)
    {
        OnConflictResolved = null;
    }
}
