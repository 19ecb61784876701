/*
 * Drives the home screen. It fills the profile panel (name, avatar, rank and level progress) and
 * the main buttons from the player data in appContext.serverPlayFab. It leaves for the world map,
 * hangar, licenses, profile or airline settings page by hiding itself and showing that page's
 * content. On load it wires the buttons and goes straight back to the map or exam results if
 * SessionMenuValue records a just-finished flight or exam. It also subscribes to events that
 * redraw parts of the panel; ContentWillUnload removes them and stops the license timer shared
 * with the map and hangar pages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;


public class HomeContent : UIContent
{
	/// <summary>
	/// Delay before the next-objective hint may appear: 129600 seconds is 36 hours after the stored
	/// end-of-session timestamp.
	/// </summary>
	private const int NextObjectiveHintDelaySec = 129600;

	[Header("Profile fields")]
	[SerializeField]
	private Image m_playerImage;
	[SerializeField]
	private Text m_playerName;
	[SerializeField]
	private TextLocalized m_playerRankText;
	[SerializeField]
	private RankView m_playerRankView;
	[SerializeField]
	private Image m_playerRankProgressImage;
	[SerializeField]
	private TextLocalized m_playerRankProgressText;
	[SerializeField]
	private TextLocalized m_playerLevelText;
	[SerializeField]
	private Image m_playerLevelProgressImage;
	[SerializeField]
	private TextLocalized m_playerLevelProgressText;
	[SerializeField]
	private UIBaseButton m_profileButton;
	[SerializeField]
	private UIBaseButton m_airlineSettingsButton;

	[Header("MainButtons fields")]
	[SerializeField]
	private UIBaseButton m_mapButton;
	[SerializeField]
	private TextLocalized m_mapButtonTitle;
	[SerializeField]
	private TextLocalized m_mapButtonInfo;
	[SerializeField]
	private Notifier m_mapNotifier;
	[SerializeField]
	private UIBaseButton m_licensesButton;
	[SerializeField]
	private TextLocalized m_licensesButtonTitle;
	[SerializeField]
	private TextLocalized m_licensesButtonInfo;
	[SerializeField]
	private Notifier m_licenseNotifier;
	[SerializeField]
	private LicenseItemView m_licenseItemView;
	[SerializeField]
	private UIBaseButton m_quickFlightButton;
	[SerializeField]
	private TextLocalized m_quickFlightButtonTitle;

	/// <summary>
	/// Page contents cached in ContentDidLoad so the navigation handlers can show them without
	/// loading them again.
	/// </summary>
	private TopMenuContent m_topMenuContent;
	private BottomMenuContent m_bottomMenuContent;
	private WorldMapContent m_worldMapContent;
	private AirplanesContent m_airplanesContent;
	/// <summary>
	/// Allows one avatar URL refresh after a failed download; ContentDidLoad sets it back to true.
	/// </summary>
	private bool m_retryDownloadAvatar;

	[SerializeField]
	private Button m_restartFromTutorialButton;
	[SerializeField]
	private Button m_resetUserButton;
	[SerializeField]
	private Button m_deleteUserButton;
	[SerializeField]
	private Text m_versionText;
	[SerializeField]
	private Text m_timeText;

	/// <summary>
	/// One timer instance is passed to both the world map and the airplanes content, so both pages
	/// share it; it is stopped on unload.
	/// </summary>
	private Timer m_licenseTimer = new Timer();

	/// <summary>
	/// Shows a dialogue once the hint delay has passed since the stored timestamp, if the player
	/// still needs routes for the next objective and that objective has a name.
	/// </summary>
	private void CheckNextObjectiveHint()
	{
		// With no stored key, the default plus the 129600 delay sums to exactly int.MaxValue, so
		// no timestamp that fits in an int can pass the test below.
		int value = PlayerPrefs.GetInt("end_session_ts", 2147354047);
		if (value + NextObjectiveHintDelaySec < this.appContext.serverPlayFab.ServerTimeStamp)
		{
			Tuple<int, string> nextObjective = this.appContext.serverPlayFab.playerData.GetNextObjective();
			// Example: an objective needing 50 routes with 42 done gives 8, which is inserted into
			// the hint text with the objective name.
			int missingRoutes = nextObjective.value1 - this.appContext.serverPlayFab.playerData.routes;
			if (missingRoutes > 0 && !string.IsNullOrEmpty(nextObjective.value2))
			{
				string dialog = StringExt.Format(Localization.Get("hint_home_next_objective"), missingRoutes, nextObjective.value2);
				this.uiManager.ShowDialogues(new string[]
				{
					dialog
				}, 0, DialoguesContent.CharacterSide.RIGHT, DialoguesContent.BackgroundType.DARK_SKIP, null);
			}
			// Runs whenever the delay has passed, even if no dialogue was shown, so a stored
			// timestamp triggers the check only once.
			PlayerPrefs.DeleteKey("end_session_ts");
		}
	}

	/// <summary>
	/// Order matters here: the cached pages must be loaded and the buttons wired before the
	/// SessionMenuValue switch may jump to one of them.
	/// </summary>
	public override void ContentDidLoad()
	{
		BackgroundMusicManager.FadeToMusic(0);
		this.m_restartFromTutorialButton.gameObject.SetActive(false);
		this.m_resetUserButton.gameObject.SetActive(false);
		this.m_deleteUserButton.gameObject.SetActive(false);
		this.m_timeText.gameObject.SetActive(false);
		this.m_retryDownloadAvatar = true;
		this.m_topMenuContent = this.uiManager.GetOrLoadContentForCurrentPageFromPrefab<TopMenuContent>("TopMenuContent");
		this.m_topMenuContent.SetData(this.appContext.serverPlayFab.playerData);
		this.m_topMenuContent.SetButtonsInteractable(true);
		this.m_bottomMenuContent = this.uiManager.GetOrLoadContentForCurrentPageFromPrefab<BottomMenuContent>("BottomMenuContent");
		this.m_worldMapContent = this.uiManager.GetOrLoadContentForCurrentPageFromPrefab<WorldMapContent>("WorldMapContent");
		// The map and hangar pages get the same timer instance.
		this.m_worldMapContent.Init(this.m_licenseTimer);
		this.m_airplanesContent = this.uiManager.GetOrLoadContentForCurrentPageFromPrefab<AirplanesContent>("AirplanesContent");
		this.m_airplanesContent.Init(this.m_licenseTimer);
		this.m_mapButton.Init(new UnityAction(this.OnMapButtonClicked));
		this.m_mapButtonTitle.SetKey("home_flight_title");
		this.m_licensesButton.Init(new UnityAction(this.AirplaneLicensesButtonPressed));
		this.m_licensesButtonTitle.SetKey("home_licenses_title");
		this.m_quickFlightButton.Init(new UnityAction(this.TestFlightButtonPressed));
		this.m_quickFlightButtonTitle.SetKey("home_quick_flight_title");
		// Quick flight starts disabled; its handler only sends an analytics event.
		this.m_quickFlightButton.SetInteractable(false);
		this.m_airlineSettingsButton.Init(new UnityAction(this.AirlineSettingsButtonPressed));
		this.m_profileButton.Init(new UnityAction(this.ProfileButtonClicked));
		switch (SessionMenuValue.LastPlayedGameType)
		{
		case SessionMenuValue.PlayedGameType.FLIGHT:
			// Set before GoToWorldMap so the map page sees the flag when it is shown.
			this.m_worldMapContent.comingFromActivity = true;
			this.GoToWorldMap();
			break;
		case SessionMenuValue.PlayedGameType.EXAM:
			this.GoToPlayedExam();
			break;
		default:
			this.Show(UIContent.QueuePushMode.DEFAULT);
			break;
		}
		// Reset after the switch because GoToPlayedExam still reads
		// SessionMenuValue.AirplaneExamPlayed; clearing it stops a later load from routing again.
		SessionMenuValue.Reset();
		// Each handler is removed before being added, so loading the content again does not
		// register it twice.
		ContractsGenerator.Instance.OnContractsUpdated -= this.SetContractNumberCount;
		ContractsGenerator.Instance.OnContractsUpdated += this.SetContractNumberCount;
		this.SetContractNumberCount();
		AbsPlayFabLogin.UpdateProfileInfo -= this.UpdatePlayerInfo;
		AbsPlayFabLogin.UpdateProfileInfo += this.UpdatePlayerInfo;
		PlayerUtilsAPI.PlayerNameChanged -= this.PlayerNameChanged;
		PlayerUtilsAPI.PlayerNameChanged += this.PlayerNameChanged;
		ServerPlayFab.InitializationSuccess -= this.TutorialEndRefresh;
		ServerPlayFab.InitializationSuccess += this.TutorialEndRefresh;
		LicenseAPI.LicenseCompleted -= this.UpdateButtons;
		LicenseAPI.LicenseCompleted += this.UpdateButtons;
		PlayerData.RouteUpdated -= this.UpdateProfileInfo;
		PlayerData.RouteUpdated += this.UpdateProfileInfo;
		this.UpdatePlayerInfo();
		this.UpdateProfileInfo();
		this.CheckNextObjectiveHint();
    }
    
    /// <summary>
    /// Removes every subscription made in ContentDidLoad so the events no longer call into this
    /// content after it unloads.
    /// </summary>
    protected override void ContentWillUnload()
    {
     this.m_licenseTimer.StopTimer(false);
     ServerPlayFab.InitializationSuccess -= this.TutorialEndRefresh;
     ContractsGenerator.Instance.OnContractsUpdated -= this.SetContractNumberCount;
     PlayerData.RouteUpdated -= this.UpdateProfileInfo;
     AbsPlayFabLogin.UpdateProfileInfo -= this.UpdatePlayerInfo;
     PlayerUtilsAPI.PlayerNameChanged -= this.PlayerNameChanged;
     LicenseAPI.LicenseCompleted -= this.UpdateButtons;
    }

    /// <summary>
    /// Unsubscribes itself first, so it refreshes the player info only once for each subscription.
    /// </summary>
    private void TutorialEndRefresh()
	{
		ServerPlayFab.InitializationSuccess -= this.TutorialEndRefresh;
		this.UpdatePlayerInfo();
	}

	/// <summary>
	/// The top and bottom menus are fetched again on every appearance and reset for the home page;
	/// UpdateButtons then refreshes the counts, which may have changed on other pages.
	/// </summary>
	protected override void ContentWillAppear()
	{
		base.ContentWillAppear();
		RAnalytics.DesignEvents("MAINMENU", "View", GAEvents.PlayerLevel, null, null);
		this.m_topMenuContent = this.uiManager.GetOrLoadContentForCurrentPageFromPrefab<TopMenuContent>("TopMenuContent");
		this.m_topMenuContent.SetBackButton(null);
		this.m_topMenuContent.Show(UIContent.QueuePushMode.DEFAULT);
		this.m_topMenuContent.SetPageInfoKey("home_welcome");
		this.m_bottomMenuContent = this.uiManager.GetOrLoadContentForCurrentPageFromPrefab<BottomMenuContent>("BottomMenuContent");
		this.m_bottomMenuContent.ShowImmediately();
		this.UpdateButtons();
	}
    
    protected override void ContentWillDisappear()
    {
     base.ContentWillDisappear();
     this.m_bottomMenuContent.Hide();
    }

	/// <summary>
	/// Does not navigate back; it opens an exit confirmation. Only the confirm callback quits the
	/// application, and cancel has no action.
	/// </summary>
	public override bool ContentBackNavigation()
	{
		this.uiManager.ShowPopupContentKey(UIPopupContent.Layout.INFO, "popup_exit_title", "popup_exit_desc", "popup_exit_ok", "popup_exit_cancel", delegate()
		{
			Application.Quit();
		}, null, true, true);
		return true;
	}

	/// <summary>
	/// Fills two progress bars. Rank progress uses the level range for the current rank, and level
	/// progress uses the route range for the current level. Example: limits (10, 20) and level 14
	/// give fillAmount (14 - 10) / 10 = 0.4 and the text values 4 and 10.
	/// </summary>
	public void UpdateProfileInfo()
	{
		this.m_playerRankText.SetKey(LocalizationKeys.Ranking.GetRankTitleKey(this.appContext.serverPlayFab.playerData.rank));
		this.m_playerRankView.Init(this.atlas, this.appContext.serverPlayFab.playerData.rank);
		Tuple<int, int> levelCountLimits = this.appContext.serverPlayFab.playerData.GetLevelCountLimits(this.appContext.serverPlayFab.playerData.rank);
		float levelSpan = (float)(levelCountLimits.value2 - levelCountLimits.value1);
		float fillAmount = (float)(this.appContext.serverPlayFab.playerData.level - levelCountLimits.value1) / levelSpan;
		this.m_playerRankProgressImage.fillAmount = fillAmount;
		this.m_playerRankProgressText.SetText(StringExt.Format(Localization.instance.GetText("profile_to_next_rank"), this.appContext.serverPlayFab.playerData.level - levelCountLimits.value1, levelCountLimits.value2 - levelCountLimits.value1));
		string text = StringExt.Format("{0} {1}", Localization.instance.GetText("profile_lvl"), this.appContext.serverPlayFab.playerData.level);
		this.m_playerLevelText.SetText(text);
		Tuple<int, int> routeCountLimits = this.appContext.serverPlayFab.playerData.GetRouteCountLimits(this.appContext.serverPlayFab.playerData.level);
		float routeSpan = (float)(routeCountLimits.value2 - routeCountLimits.value1);
		float fillAmount2 = (float)(this.appContext.serverPlayFab.playerData.routes - routeCountLimits.value1) / routeSpan;
		this.m_playerLevelProgressImage.fillAmount = fillAmount2;
		this.m_playerLevelProgressText.SetText(StringExt.Format(Localization.instance.GetText("profile_to_next_level"), this.appContext.serverPlayFab.playerData.routes - routeCountLimits.value1, routeCountLimits.value2 - routeCountLimits.value1));
	}

	/// <summary>
	/// Refreshes the flight and license button texts and the license notifier from the current
	/// player data.
	/// </summary>
	private void UpdateButtons()
	{
		string currencyFormattedTranslatedText = StaticConf.DialogFormatting.GetCurrencyFormattedTranslatedText("home_flight_info");
		// The first format argument is the number of owned air routes and the second is the
		// formatted hourly reward.
		currencyFormattedTranslatedText = StringExt.Format(currencyFormattedTranslatedText, this.appContext.serverPlayFab.playerData.userAirRoutes.Count, AppUtils.FormatPrettyCurrencies(this.appContext.serverPlayFab.playerData.HourReward));
		this.m_mapButtonInfo.SetText(currencyFormattedTranslatedText);
		int inProgressLicenseCount = 0;
		LicenseData inProgressLicense = this.appContext.serverPlayFab.playerData.GetInProgressLicense();
		// The in-progress license view is shown only when such a license exists.
		this.m_licenseItemView.gameObject.SetActive(inProgressLicense != null);
		if (inProgressLicense != null)
		{
			inProgressLicenseCount = 1;
			this.m_licenseItemView.SetData(this.atlas, inProgressLicense);
		}
		int count = this.appContext.serverPlayFab.playerData.GetAvailableAirplaneIndexes().Count;
		int count2 = this.appContext.serverPlayFab.datasets.airplanesData.Count;
		// An in-progress license is subtracted from the patent count. Example: 5 entries with one
		// in progress show 4 earned.
		int earnedLicenseCount = this.appContext.serverPlayFab.playerData.patentsData.Count - inProgressLicenseCount;
		int count3 = this.appContext.serverPlayFab.datasets.licenseData.Count;
		string text = Localization.instance.GetText("home_licenses_info");
		text = StringExt.Format(text, new object[]
		{
			count,
			count2,
			earnedLicenseCount,
			count3
		});
		this.m_licensesButtonInfo.SetText(text);
		this.m_licenseNotifier.ShowNotification(this.appContext.serverPlayFab.playerData.GetAvailableLicenseNumber());
	}

	/// <summary>
	/// Ignores the passed name and rereads userDisplayName from the player data.
	/// </summary>
	private void PlayerNameChanged(string newPlayerName)
	{
		this.m_playerName.text = this.appContext.serverPlayFab.playerData.userDisplayName;
	}

	/// <summary>
	/// Always sets the name, but loads an avatar only outside the tutorial. A stored avatar URL is
	/// used unless the login is Game Center or Google Play Games. A logged-in Google Play Games
	/// user gets the social image instead. A Game Center login loads no avatar here.
	/// </summary>
	private void UpdatePlayerInfo()
	{
		this.m_playerName.text = this.appContext.serverPlayFab.playerData.userDisplayName;
		bool isGameCenterOrGooglePlay = false;
		if (!this.appContext.serverPlayFab.isTutorial)
		{
			isGameCenterOrGooglePlay = (this.appContext.serverPlayFab.userLogin != null && (this.appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.GAMECENTER || this.appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.GOOGLEPLAYGAMES));
			if (this.appContext.serverPlayFab.userLogin != null && !string.IsNullOrEmpty(this.appContext.serverPlayFab.userLogin.UserInfo.m_avatarURL) && !isGameCenterOrGooglePlay)
			{
				this.StartCoroutine(this.LoadPlayerImageFrom(this.appContext.serverPlayFab.userLogin.UserInfo.m_avatarURL));
			}
			else if (this.appContext.serverPlayFab.userLogin != null && this.appContext.serverPlayFab.userLogin.GetSocialLoginClass().isSocialLoggedIn() && this.appContext.serverPlayFab.userLogin.UserInfo.m_socialLoginType == AbsPlayFabLogin.SocialLoginType.GOOGLEPLAYGAMES)
			{
				this.StartCoroutine(this.LoadImageSocial());
			}
		}
	}

	/// <summary>
	/// Downloads the avatar and makes a sprite from it. After the first failure it asks the login
	/// to update the avatar URL, and it does not ask again until the content reloads.
	/// </summary>
	private IEnumerator LoadPlayerImageFrom(string playerImageURL)
	{
		// The using block disposes the request after the sprite is built or the error is handled.
		using (WWW www = new WWW(playerImageURL))
		{
			yield return www;
			if (www.error == null)
			{
				Texture2D texture = www.texture;
				this.m_playerImage.sprite = AppUtils.GetSpriteNoMipmap(texture, texture.format);
			}
			else if (this.m_retryDownloadAvatar)
			{
				this.m_retryDownloadAvatar = false;
				this.appContext.serverPlayFab.userLogin.UpdateAvatarURL();
			}
		}
		yield break;
	}

	/// <summary>
	/// Polls once per frame until the social platform's local user has an image, then uses it as
	/// the avatar.
	/// </summary>
	private IEnumerator LoadImageSocial()
	{
		while (Social.localUser.image == null)
		{
			yield return null;
		}
		Texture2D texture = Social.localUser.image;
		this.m_playerImage.sprite = AppUtils.GetSpriteNoMipmap(texture, texture.format);
		yield break;
	}

	/// <summary>
	/// The map notifier shows the current number of contracts; it runs on load and whenever
	/// ContractsGenerator reports updated contracts.
	/// </summary>
	private void SetContractNumberCount()
	{
		this.m_mapNotifier.ShowNotification(RW_Main.Contracts.Count);
	}

	private void OnMapButtonClicked()
	{
		RAnalytics.DesignEvents("MAINMENU", "Map", GAEvents.PlayerLevel, null, null);
		this.GoToWorldMap();
	}

	/// <summary>
	/// The home content is hidden before the map is shown.
	/// </summary>
	public void GoToWorldMap()
	{
		this.Hide();
		this.m_worldMapContent.Show(UIContent.QueuePushMode.DEFAULT);
	}

	/// <summary>
	/// Shows the map first, then opens the given airport's activities on it.
	/// </summary>
	public void GoToWorldMap(RW_Airport showAirport)
	{
		this.GoToWorldMap();
		this.m_worldMapContent.ShowAirportActivities(showAirport);
	}

	/// <summary>
	/// Sets this content as the hangar's previous page before centring it on the current rank and
	/// showing it.
	/// </summary>
	private void AirplaneLicensesButtonPressed()
	{
		RAnalytics.DesignEvents("MAINMENU", "Hangar", GAEvents.PlayerLevel, null, null);
		this.Hide();
		this.m_airplanesContent.SetPreviousPage(this);
		this.m_airplanesContent.CenterOnCurrentRank();
		this.m_airplanesContent.Show(UIContent.QueuePushMode.DEFAULT);
	}

	/// <summary>
	/// Reopens the licenses page for the airplane whose exam was just played; comingFromExam is set
	/// before SetData and Show.
	/// </summary>
	private void GoToPlayedExam()
	{
		this.Hide();
		LicensesContent orLoadContentForCurrentPageFromPrefab = this.uiManager.GetOrLoadContentForCurrentPageFromPrefab<LicensesContent>("LicensesContent", this.appContext);
		orLoadContentForCurrentPageFromPrefab.comingFromExam = true;
		orLoadContentForCurrentPageFromPrefab.SetData(SessionMenuValue.AirplaneExamPlayed);
		orLoadContentForCurrentPageFromPrefab.Show(UIContent.QueuePushMode.DEFAULT);
	}

	/// <summary>
	/// Unlike the other pages, this one gets ApplicationContext.current when loaded and is shown at
	/// once with ShowImmediately.
	/// </summary>
	private void AirlineSettingsButtonPressed()
	{
		this.Hide();
		AirlineSettingsContent orLoadContentForCurrentPageFromPrefab = this.uiManager.GetOrLoadContentForCurrentPageFromPrefab<AirlineSettingsContent>("AirlineSettingsContent", ApplicationContext.current);
		orLoadContentForCurrentPageFromPrefab.ShowImmediately();
	}

	/// <summary>
	/// Sends the analytics event before leaving for the profile page.
	/// </summary>
	private void ProfileButtonClicked()
	{
		RAnalytics.DesignEvents("MAINMENU", "Profile", GAEvents.PlayerLevel, null, null);
		this.Hide();
		ProfileContent orLoadContentForCurrentPageFromPrefab = this.uiManager.GetOrLoadContentForCurrentPageFromPrefab<ProfileContent>("ProfileContent");
		orLoadContentForCurrentPageFromPrefab.Show(UIContent.QueuePushMode.DEFAULT);
	}

	/// <summary>
	/// Records the click under the "Events" label and does nothing else.
	/// </summary>
	private void TestFlightButtonPressed()
	{
		RAnalytics.DesignEvents("MAINMENU", "Events", GAEvents.PlayerLevel, null, null);
	}
}
