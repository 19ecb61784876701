/*
 * Serializable snapshot of a player's profile, covering identity strings, level, garage and banner
 * counts, currencies, leaderboard ranks, turbo and life values and boosts, deserialized from one
 * JSON object.
 */
using System;
using PlayFab.Json;

[System.Serializable]
public class UserProfileData
{
	#region Constants

	public const int USER_NAME_LENGHT = 6;

	#endregion
	
	#region Fields
	
	public string PlayFabID = string.Empty;
	public string UserName = string.Empty;
	public string DisplayName = string.Empty;
	public string LastLogin = string.Empty;
	public int level;
	public int Hangar;
	public int NumGarage;
	public int GarageMaxSize;
	public int NumBanners;
	public long Money; /** egold. Due to overflow with ints we should define this var as long **/
	public int Gold;
	public int TopRankRoutes;
	public int TopRankLevel;
	public int TopRankModesAchievements;
	public int TopRankRouteAchievements;
	public int TopRankChallenge;
	public int SelectedRoute;
	public int TurboTimeRemainingSec;
	public int LifeRefreshCost;

    /// <summary>
    /// The four boost fields start at 0, so an object built without them reports no boost amount
    /// and no boost seconds.
    /// </summary>
    public int BoostEGold = 0;
    public int BoostEGoldSeconds = 0;
    public int BoostPoints = 0;
    public int BoostPointsSeconds = 0;

	#endregion
	
	#region Constructor

	public UserProfileData() { }
	
	#endregion
	
	#region Public and protected methods

	/// <summary>
	/// Null or empty input returns null rather than a default profile, so callers must handle a
	/// missing profile before reading any field.
	/// </summary>
	public static UserProfileData getObjectFromTitleData(string JsonData)
	{		
		if (string.IsNullOrEmpty(JsonData))
			return null; 

		var UserProfile = PlayFabSimpleJson.DeserializeObject<UserProfileData>(JsonData);
		return UserProfile;
	}
	
	
	#endregion
}
