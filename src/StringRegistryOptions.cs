/// <summary>
/// String match modes: case-sensitive equality, case-insensitive equality or containment.
/// </summary>
public enum StringRegistryOptions
{
	CaseSensitiveEqual,
	CaseInsesitiveEqual,
	CaseInsesitiveContains,
}
