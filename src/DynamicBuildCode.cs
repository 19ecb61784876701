/// <summary>
/// Version and build identifiers. A build step would write these; there is none here, so they
/// hold plain placeholder values.
/// </summary>
public static class DynamicBuildCode
{
	/// <summary>
	/// Saved to PlayerPrefs "Version" at start.
	/// </summary>
	public const string VersionCode = "1.0.0";

	/// <summary>
	/// Shown in the settings as "v{BuildCode} | {NativeBuildCode}".
	/// </summary>
	public const string BuildCode = "1.0.0";

	public const string NativeBuildCode = "1";
}
