using UnityEngine;

/// <summary>
/// Rule of category defines what behaviour is used for category, if conflict will happen.
/// </summary>
public interface UICategoryConflictBehaviour
{
	/// <summary>
	/// Raised once a conflict reported through OnConflictWithContent has been resolved.
	/// ConflictResolvingHandler takes no arguments, so a subscriber learns only that some conflict
	/// ended, not which content; keep any needed context on the subscriber side.
	/// </summary>
	event ConflictResolvingHandler OnConflictResolved;


	/// <summary>
	/// Separate function that must checks for conflicts between UI elements of this category.
	/// This is a validation function and processing must be done in OnConflictWithContent.
	/// All verification can be done here.
	/// </summary>
	/// <param name="content">UIContent that wants to be shown</param>
	/// <param name="queuePushMode">Queue push mode is used as simple</param>
	void OnShowRequest( UIContent content, UIContent.QueuePushMode queuePushMode );

	/// <summary>
	/// Conflict between two categories was detected and specific behaviour category must define what has to be done for resolving conflict.
	/// </summary>
	/// <param name="myContent">Content that reports conflict</param>
	/// <param name="otherContent">Content that it's in conflict with ( myContent )</param>
	void OnConflictWithContent( UIContent myContent, UIContent otherContent );


	/// <summary>
	/// Category was freebased and this is called externally from a UI framework, it should perform a cleanup
	/// </summary>
	void OnHideRequest( UIContent content );

	/// <summary>
	/// Releases all the memory and do final cleanup by destroying the content game object.
	/// </summary>
	void Dispose( UIContent content );
}
