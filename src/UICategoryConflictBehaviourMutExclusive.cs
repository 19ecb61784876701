using UnityEngine;

/// <summary>
/// Created 16/02/2016
/// Behaviour which allows only one at a time content of the same category to be shown.
/// If a new content of the same category is requested to be shown, the new content will take present priority and the
/// old one will be hidden.
/// </summary>
public class UICategoryConflictBehaviourMutExclusive : UICategoryConflictBehaviour
{
    public event ConflictResolvingHandler OnConflictResolved;

    /// <summary>
    /// Shows at once. Clearing conflicting content is left to ManageMutexConflictsFromContent,
    /// which reaches OnConflictWithContent on the others.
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

    /// <summary>
    /// Hides myContent only when all three hold: same category, a transition state other than NONE,
    /// and the other content is also mutually exclusive.
    /// </summary>
    public void OnConflictWithContent(UIContent myContent, UIContent otherContent)
    {
        //Got conflict with other content which shares the same category, hide this one if it is being shown
        if (otherContent.category == myContent.category
            && myContent.transitionState != UIContent.TransitionState.HIDDEN
            && otherContent.conflictBehaviour is UICategoryConflictBehaviourMutExclusive)
                myContent.Hide();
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
