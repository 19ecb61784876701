/// <summary>
/// Names of the menu pages, as UIManager knows them: each is the name of the page's prefab under
/// Resources/UI and of the loaded content (UIContent.contentName).
/// </summary>
public static class UIContentName
{
	public const string HomeContent = "HomeContent";
	public const string TopMenuContent = "TopMenuContent";
	public const string WorldMapContent = "WorldMapContent";
	public const string LicensesContent = "LicensesContent";
	public const string EditNameContent = "EditNameContent";
}
