using UnityEngine;

#pragma warning disable 0649
/// <summary>
/// The player's profile: name, airline, level and rank, how far the player has come (airplanes,
/// licences, airports) and the career statistics. Closing it returns to the home page.
/// </summary>
public class ProfileContent : UIContent
{
	[SerializeField] private UIBaseButton m_backgroundBackButton;
	[SerializeField] private UIBaseButton m_closeButton;

	[Header("Player")]
	[SerializeField] private TextLocalized m_titleText;
	[SerializeField] private TextLocalized m_playerNameText;
	[SerializeField] private TextLocalized m_airlineText;
	[SerializeField] private TextLocalized m_levelText;
	[SerializeField] private RankView m_rankView;

	[Header("Progress")]
	[SerializeField] private ProfileActivityStatusView m_airplanesStatus;
	[SerializeField] private ProfileActivityStatusView m_licensesStatus;
	[SerializeField] private ProfileActivityStatusView m_airportsStatus;

	[Header("Statistics")]
	[SerializeField] private TextLocalized m_routesText;
	[SerializeField] private TextLocalized m_moneyEarnedText;
	[SerializeField] private TextLocalized m_ppEarnedText;
	[SerializeField] private TextLocalized m_flightHoursText;
	[SerializeField] private TextLocalized m_takeoffsText;
	[SerializeField] private TextLocalized m_landingsText;
	[SerializeField] private TextLocalized m_flightsCompleteText;
	[SerializeField] private TextLocalized m_challengesText;
	[SerializeField] private TextLocalized m_activitiesSuccessText;
	[SerializeField] private TextLocalized m_activitiesPerfectText;

	public override void ContentDidLoad()
	{
		m_backgroundBackButton.Init(HandleBackButtonPressed);
		m_closeButton.Init(HandleBackButtonPressed);
		m_titleText.SetKey(LocalizationKeys.Profile.Title);
	}

	protected override void ContentWillAppear()
	{
		RAnalytics.DesignEvents(GAEvents.Profile.EVENT_NAME, GAEvents.Profile.VIEW, GAEvents.PlayerLevel);
		Refresh();
	}

	public override bool ContentBackNavigation()
	{
		HandleBackButtonPressed();
		return true;
	}

	private void Refresh()
	{
		if (!appContext.isServerPlayfabInitialized)
		{
			return;
		}

		PlayerData playerData = appContext.serverPlayFab.playerData;
		Datasets datasets = appContext.serverPlayFab.datasets;

		m_playerNameText.SetText(playerData.prettyDisplayName);
		m_airlineText.SetText(StringExt.Format("{0} {1}", Localization.instance.GetText(LocalizationKeys.Profile.UserAirline), playerData.userAirlineData != null ? playerData.userAirlineData.Name : string.Empty));
		m_levelText.SetText(StringExt.Format("{0} {1}", Localization.instance.GetText(LocalizationKeys.Profile.LVL), playerData.level));
		m_rankView.Init(atlas, playerData.rank);

		m_airplanesStatus.Init(LocalizationKeys.LicenseKeys.TitleAirplane, playerData.GetAvailableAirplaneIndexes().Count, datasets.airplanesData.Count);
		m_licensesStatus.Init(LocalizationKeys.LicenseKeys.Licenses, playerData.patentsData.Count, datasets.licenseData.Count);
		m_airportsStatus.Init(LocalizationKeys.Profile.Airports, playerData.userAirports.Count, RW_Main.AirportStaticData.Airports.FindAll(a => a.IsManaged).Count);

		StatisticData stats = playerData.genericStatistic;
		if (stats == null)
		{
			return;
		}

		SetStat(m_routesText, LocalizationKeys.Profile.RouteUnlocked, playerData.routes.ToString());
		SetStat(m_moneyEarnedText, LocalizationKeys.Profile.MoneyEarned, AppUtils.FormatPrettyCurrencies(stats.SoftCurrencyEarned));
		SetStat(m_ppEarnedText, LocalizationKeys.Profile.PPEarned, AppUtils.FormatPrettyCurrencies(stats.PilotPointsEarned));
		// FlightTime is in seconds, shown in hours with up to two decimals.
		SetStat(m_flightHoursText, LocalizationKeys.Profile.FlightHours, StringExt.Format("{0:0.##}", stats.FlightTime / 3600f));
		SetStat(m_takeoffsText, LocalizationKeys.Profile.Takeoffs, stats.TotTakeoff.ToString());
		SetStat(m_landingsText, LocalizationKeys.Profile.Landings, stats.TotLanding.ToString());
		SetStat(m_flightsCompleteText, LocalizationKeys.Profile.FlightsComplete, stats.FlightComplete.ToString());
		SetStat(m_challengesText, LocalizationKeys.Profile.Challenges, stats.Challenge.ToString());
		SetStat(m_activitiesSuccessText, LocalizationKeys.Profile.ActivitiesSuccess, StringExt.Format("{0}/{1}", Mathf.Max(0, stats.TotActivities - stats.Crash), stats.TotActivities));
		SetStat(m_activitiesPerfectText, LocalizationKeys.Profile.ActivitiesPerfect, stats.PerfectActivity.ToString());
	}

	private void SetStat(TextLocalized text, string labelKey, string value)
	{
		text.SetText(StringExt.Format("{0}: {1}", Localization.instance.GetText(labelKey), value));
	}

	private void HandleBackButtonPressed()
	{
		RAnalytics.DesignEvents(GAEvents.Profile.EVENT_NAME, GAEvents.Profile.EXIT, GAEvents.PlayerLevel);
		Hide();
		UIContent home = uiManager.GetContentByName(UIContentName.HomeContent);
		if (home != null)
		{
			home.Show();
		}
	}
}
#pragma warning restore 0649
