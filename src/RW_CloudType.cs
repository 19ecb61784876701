/// <summary>
/// Realworld weather cloud types
/// </summary>
/// 
public enum RW_CloudType
{
	/// <summary>
	/// Values differ from TOD_CloudType by one, since Custom comes first there.
	/// </summary>
	None,
	Few,
	Scattered,
	Broken,
	Overcast,
}
