/*
 * The mirror of TestPage1Content. Its button pushes TestPage1Content, and once the page is shown
 * its label reads the translated "page" text followed by 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestPage2Content : UIContent
{
	#region Protected members

	[Header("TestContent members")]
	[SerializeField]	private Button            m_nextPageButton;
	[SerializeField]	private TextLocalized     m_localizationTest;

	#endregion

	public override void ContentDidLoad()
	{
		m_nextPageButton.onClick.AddListener(OnNextPageButtonPressed);
	}

	protected override void ContentWillAppear()
	{
		// Set before the page appears, then replaced once it is shown.
		m_localizationTest.SetKey("fading");
	}

	protected override void ContentDidAppear()
	{
		m_localizationTest.SetText(StringExt.Format("{0} 2", Localization.instance.GetText("page")));
	}

	private void OnNextPageButtonPressed()
	{
		uiManager.PushNewPageFromPrefab("TestPage1Content", appContext, false);
	}
}
