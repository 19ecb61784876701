/// <summary>
/// Set takes no id, yet Unset, Contains and Get look up by int id.
/// </summary>
public interface IModelRegistry<T>
{
	/// <summary>
	/// Registers the model
	/// Use this to create models in your registry
	/// </summary>
	/// <param name="model"> Model </param>
	void Set(T model);
	void Unset(int modelId);
	bool Contains(int modelId);
	T Get(int modelId);
	void Clear();

	int Count { get; }
}
