/// <summary>
/// Disposer is assigned to remove & destroy GameObject instance and free its memory.
/// </summary>
public interface IGameObjectDisposer
{
	#region API
	/// <summary>
	/// By contract go is destroyed here; keep no references afterwards.
	/// </summary>
	void Dispose( UnityEngine.GameObject go );
	#endregion
}
