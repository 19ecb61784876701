using System;
using System.Collections.Generic;
using PlayFab.Json;

/// <summary>
/// One tournament challenge: its type (a RW_ChallengeType name), the airplane and hub it is flown
/// with, the time of day of the flight (UTC) and its weather.
/// </summary>
[Serializable]
public class ChallengeData
{
    public int TournamentID;
    public int Rank;
    public string ChallengeType = string.Empty;
    public string AirplaneID = string.Empty;
    public string Hub = string.Empty;

    public int Hour;
    public int Minute;

    public string Weather = RW_WeatherType.Clear.ToString();
    public string Clouds = RW_CloudType.None.ToString();
    public float CloudsBase = 1500f;
    public int Wind;
    public int WindDirection;

    /// <summary>
    /// Returns null when the "Challenge" key is missing.
    /// </summary>
    public static List<ChallengeData> getObjectFromTitleData(Dictionary<string, string> JsonData)
    {
        string jsonString = string.Empty;
        if (JsonData.TryGetValue("Challenge", out jsonString))
        {
            return PlayFabSimpleJson.DeserializeObject<List<ChallengeData>>(jsonString);
        }
        return null;
    }

    /// <summary>
    /// Today's date on the server at the challenge hour, in UTC.
    /// </summary>
    public DateTime GetChallengeTime()
    {
        DateTime today = DateTime.UtcNow.Date;
        ApplicationContext app = ApplicationContext.current;
        if (app != null && app.serverPlayFab != null)
        {
            today = app.serverPlayFab.ServerDateTime.Date;
        }
        return DateTime.SpecifyKind(today, DateTimeKind.Utc).AddHours(Hour).AddMinutes(Minute);
    }

    /// <summary>
    /// Unknown weather or cloud names fall back to clear sky with no clouds.
    /// </summary>
    public RW_Weather GetChallengeWeather()
    {
        RW_WeatherType weatherType = RW_WeatherType.Clear;
        RW_CloudType cloudType = RW_CloudType.None;
        if (!string.IsNullOrEmpty(Weather) && Enum.IsDefined(typeof(RW_WeatherType), Weather))
        {
            weatherType = (RW_WeatherType)Enum.Parse(typeof(RW_WeatherType), Weather);
        }
        if (!string.IsNullOrEmpty(Clouds) && Enum.IsDefined(typeof(RW_CloudType), Clouds))
        {
            cloudType = (RW_CloudType)Enum.Parse(typeof(RW_CloudType), Clouds);
        }
        return new RW_Weather(GetChallengeTime(), weatherType, cloudType, CloudsBase, Wind, WindDirection);
    }

    public override string ToString()
    {
        return "[ChallengeData: TournamentID={0}, Rank={1}, ChallengeType={2}, AirplaneID={3}, Hub={4}]".Format(
            TournamentID, Rank, ChallengeType, AirplaneID, Hub);
    }
}
