using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Created 16/02/2016
/// Factory which creates one different type of category behaviour depending on the ID passed to the
/// factory.
/// To add a new type of behaviour, just add a new ID in the enum and add a new case in the switch.
/// 
/// It should be used as:
/// UICategoryConflictBehaviour myBehaviour = 
///		UICategoryConflictBehaviourFactory.CreateUIContentCategory (UICategoryConflictBehaviourFactory.ID.SAME_CAT_QUEUED_EXCLUSIVE)
/// </summary>
public static class UICategoryConflictBehaviourFactory
{
    /// <summary>
    /// These values are the keys of createActions below. Every new ID needs a matching entry there.
    /// </summary>
    public enum ID
    {
		IGNORE_CONFLICTS,               ///Creates a behaviour which doesnt has any conflict resolving system
		SAME_CAT_MUTUALLY_EXCLUSIVE,    ///Creates a behaviour which hides inmediately its content if another of the same category
                                        ///class is being shown
		SAME_CAT_QUEUED_EXCLUSIVE,      ///Creates a behaviour which queues its content if another of the same category class is being shown.
                                        ///It will not show up until previously shown content of the same category is hidden.
    }

    private delegate UICategoryConflictBehaviour creationDelegate();

	/// <summary>
	/// An ID without an entry makes CreateUIContentCategory throw KeyNotFoundException.
	/// </summary>
	private static Dictionary<ID, creationDelegate> createActions = new Dictionary<ID, creationDelegate>
    {
		{ ID.SAME_CAT_MUTUALLY_EXCLUSIVE, CreateCategoryExclusive },
		{ ID.IGNORE_CONFLICTS, CreateCategoryNonExclusive },
		{ ID.SAME_CAT_QUEUED_EXCLUSIVE, CreateCategoryQueuedExclusive }
    };


    ///Method to call whenever we want to create a new category type. 
    public static UICategoryConflictBehaviour CreateUIContentCategory(UICategoryConflictBehaviourFactory.ID id)
    {
        // Each call builds a new instance, so contents never share a behaviour or its event
        // subscribers.
        return createActions[id]();
    }

    //Add more methods here to instance each of the behaviours different
    private static UICategoryConflictBehaviourMutExclusive CreateCategoryExclusive()
    {
        return new UICategoryConflictBehaviourMutExclusive();
    }

    private static UICategoryConflictBehaviourIgnore CreateCategoryNonExclusive()
    {
        return new UICategoryConflictBehaviourIgnore();
    }

    private static UICategoryConflictBehaviourQueuedExclusive CreateCategoryQueuedExclusive()
    {
        return new UICategoryConflictBehaviourQueuedExclusive();
    }

}
