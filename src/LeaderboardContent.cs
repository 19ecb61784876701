/*
 * Shows a leaderboard popup. On load it wires both close buttons to hide the content and sets up
 * the view with four columns. Each time it appears, it starts fetching the "Route" statistic.
 * ValorizeColumnsForEntry builds each row from the entry's position, stat value, flight time and
 * shortened display name. Pausing the app hides the popup.
 */
using PlayFab.ClientModels;
using UnityEngine;

public class LeaderboardContent : UIContent
{
    [SerializeField] private UIBaseButton m_backgroundBackButton = null;
    [SerializeField] private UIBaseButton m_closeButton = null;

    [SerializeField] private LeaderboardView m_leaderboardView;
    [SerializeField] private int m_topCount;
    [SerializeField] private int m_aroundPlayerCount;

    public override void ContentDidLoad()
    {
        m_backgroundBackButton.Init(HandleBackButtonPressed);
        m_closeButton.Init(HandleBackButtonPressed);

        m_leaderboardView.Init(
            title: Localization.Get("leaderboard_title"),
            topCount: m_topCount,
            aroundPlayerCount: m_aroundPlayerCount,
            valorizeColumns: ValorizeColumnsForEntry,
            isPlayerInLeaderboard: IsPlayerInLeaderboard,
            columnsKeysInOrder: new string[] {"leaderboard_position", "leaderboard_routes", "leaderboard_flight_hours", "leaderboard_airline"});
    }

    private string[] ValorizeColumnsForEntry(PlayerLeaderboardEntry entry)
    {
        // Position is zero-based, so the first entry shows "1". The values follow the order of
        // columnsKeysInOrder.
        return new string[] {(entry.Position + 1).ToString(), entry.StatValue.ToString(), GetFlightHours(entry), GetDisplayName(entry)};
    }

    private bool IsPlayerInLeaderboard(int playerResult)
    {
        return true;
    }

    protected override void ContentWillAppear()
    {
        m_leaderboardView.StartLeaderboardFetching("Route", null);
    }

    protected override void ContentWillUnload()
    {
        m_leaderboardView.Dispose();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            m_leaderboardView.OnPause();
            uiManager.HideFullScreenActivityIndicator();
            Hide();
        }
    }

    private int GetStatByKey(PlayerLeaderboardEntry selectedEntry, string statKey)
    {
        StatisticModel sm = selectedEntry.Profile.Statistics.Find(obj => obj.Name == statKey);
        // A statistic missing from the profile counts as 0.
        return sm != null ? sm.Value : 0;
    }

    private string GetDisplayName(PlayerLeaderboardEntry entry)
    {
        string displayName = entry.DisplayName ?? string.Empty;

        // The last four characters are dropped only when the name is longer than four. For
        // example, "Pilot1234" becomes "Pilot", while "Abcd" stays as it is.
        if (displayName.Length > 4)
        {
            displayName = displayName.Remove(displayName.Length - 4);
        }

        return displayName;
    }

    private string GetFlightHours(PlayerLeaderboardEntry entry)
    {
        // Converts seconds to hours with up to two decimals, so 5400 seconds shows as "1.5".
        return StringExt.Format("{0:0.##}", GetStatByKey(entry, "FlightTime") / 3600f);
    }

    public override bool ContentBackNavigation()
    {
        HandleBackButtonPressed();
        // Returning true reports the back navigation as handled here.
        return true;
    }

    private void HandleBackButtonPressed()
    {
        Hide();
    }
}
