/// <summary>
/// Observer design pattern
/// add to events, that should observed in loading track
/// </summary>
public interface IUpdateProgress
{
	#region API
	/// <summary>
	/// Completion is signalled by Completed, not by a particular complete value.
	/// </summary>
	void UpdateProgress( float complete );
	void Completed();//call when progress done
	#endregion
}
