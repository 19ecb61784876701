/// <summary>
/// Tags used for debug output.
/// </summary>
public enum DebugTags
{
	DEBUG_PLAYFAB = 0,
	DEBUG_ASSET_BUNDLES,
	DEBUG_IAP,
	DEBUG_INPUT,
	DEBUG_UI,
	DEBUG_GENERIC,
	DEBUG_NOTIFICATIONS,
	DEBUG_GAMEANALYTICS,
	DEBUG_TUTORIAL,
	DEBUG_RW_REMOTE_METEO,
	DEBUG_ACHIEVEMENTS,
	DEBUG_ADS,
	DEBUG_REPETITIONS,
	DEBUG_QUALITY,
	DEBUG_INIT,

	/// <summary>
	/// LENGTH stays last; counting from zero, it equals the tag count (15).
	/// </summary>
	LENGTH,
}
