/*
 * Handles player-level server actions: creating or recovering a pilot, unlocking an achievement,
 * saving the airline and renaming the player. Most methods build an ExecuteCloudScriptRequest,
 * wrap it with callbacks in an APIRequest and pass it to the current ServerPlayFab's AddWork. The
 * achievement and airline methods change local data before queuing, and nothing here undoes that
 * change if the server call fails. Renaming is a two-step chain: the direct PlayFab display-name
 * call, then on success a local update and a queued DisplayNameChanged cloud script. Redirect
 * swaps the server, and calls made afterwards use the new one.
 */
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;

public class PlayerUtilsAPI
{
    /// <summary>
    /// Raised with the formatted name only after both the PlayFab rename and the DisplayNameChanged
    /// cloud script succeed.
    /// </summary>
    public static event System.Action<string> PlayerNameChanged;

    /// <summary>
    /// Source of AddWork and playerData for every method here; replaced by Redirect.
    /// </summary>
    ServerPlayFab m_serverPlayFab;

    public PlayerUtilsAPI(ServerPlayFab server)
    {
        this.m_serverPlayFab = server;
    }

    public void Redirect(ServerPlayFab server)
    {
        this.m_serverPlayFab = server;
    }

    /// <summary>
    /// Create a Pilot
    /// </summary>
    public void InitPilot(System.Action<ExecuteCloudScriptResult> successCallback, System.Action<PlayFabError> failureCallback)
    {
        // Empty parameter object: this cloud script call sends no arguments.
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "InitPilot",
            FunctionParameter = new { },
            GeneratePlayStreamEvent = true
        };

        APIRequest apiRequest = new APIRequest(request, successCallback, failureCallback);
        this.m_serverPlayFab.AddWork(apiRequest);
    }

    public void RecoverPilot(System.Action<ExecuteCloudScriptResult> successCallback, System.Action<PlayFabError> failureCallback)
    {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "RecoverPilot",
            FunctionParameter = new { },
            GeneratePlayStreamEvent = true
        };

        APIRequest apiRequest = new APIRequest(request, successCallback, failureCallback);
        this.m_serverPlayFab.AddWork(apiRequest);
    }

    /// <summary>
    /// Unlock achievement
    /// </summary>
    public void UnlockAchievement(AchievementInfo achievement, System.Action<ExecuteCloudScriptResult> successCallback)
    {
        // The reward is credited and the achievement advanced before the request is queued, and
        // the request has no failure callback.
        this.m_serverPlayFab.playerData.userCurrency.AddPremiumCurrency(achievement.reward);
        achievement.UnlockNextLevel();
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "UnlockAchievement",
            FunctionParameter = new { CurrentAchievementId = achievement.id },
            GeneratePlayStreamEvent = true
        };

        APIRequest apiRequest = new APIRequest(request, successCallback, null);
        this.m_serverPlayFab.AddWork(apiRequest);
    }

    /// <summary>
    /// Update user airline name
    /// </summary>
    public void UpdateUserAirline(UserAirlineData userAirline, System.Action successCallback)
    {
        UpdateUserAirline(userAirline, successCallback, null);
    }
    
    /// <summary>
    /// Update user airline name
    /// </summary>
    public void UpdateUserAirline(UserAirlineData userAirline, System.Action successCallback, System.Action<PlayFabError> failureCallback)
    {
        // Stored locally before the request goes out; the server result is not used to confirm or
        // revert it.
        RW_Main.AirlineStaticData.AddUserAirlineData(userAirline);

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "UpdateUserAirline",
            FunctionParameter = new { AirlineName = userAirline.Name, C1 = userAirline.C1, C2 = userAirline.C2, C3 = userAirline.C3 },
            GeneratePlayStreamEvent = true
        };

        // Adapts the result-taking APIRequest callback to the caller's parameterless
        // successCallback.
        APIRequest apiRequest = new APIRequest(request, result =>
        {
            ActionExtension.InvokeSafe(successCallback);
        },
        failureCallback);
        this.m_serverPlayFab.AddWork(apiRequest);
    }

    /// <summary>
    /// Update player display name
    /// </summary>
    public void UpdatePlayerName(string newPlayerName, System.Action successCallback, System.Action failureCallback)
    {
        // When a rename is not allowed, no request is made and only failureCallback runs.
        if (m_serverPlayFab.playerData.CanChangeDisplayName)
        {
            PlayFabClientAPI.UpdateUserTitleDisplayName(
               new UpdateUserTitleDisplayNameRequest
               {
                   DisplayName = newPlayerName
               },
               (result) =>
               {
                   RConsole.Log("The player's display name is now: " + result.DisplayName, DebugTags.DEBUG_PLAYFAB);

                   // The formatted name, not the raw PlayFab value, is what gets stored locally
                   // and passed to listeners.
                   string resultName = AppUtils.FormatDisplayName(result.DisplayName);

                   m_serverPlayFab.playerData.userDisplayName = resultName;
                   m_serverPlayFab.playerData.prettyDisplayName = resultName;
                   // The airline name is kept equal to the new display name.
                   m_serverPlayFab.playerData.userAirlineData.Name = m_serverPlayFab.playerData.prettyDisplayName;
                   m_serverPlayFab.playerData.DisplayNameChanged();

                   var request = new ExecuteCloudScriptRequest
                   {
                       FunctionName = "DisplayNameChanged",
                       FunctionParameter = new { },
                       GeneratePlayStreamEvent = true
                   };

                   // If this second call fails, failureCallback runs even though the PlayFab name
                   // and local data have already changed.
                   APIRequest apiRequest = new APIRequest(request, r =>
                   {
                       ActionExtension.InvokeSafe(PlayerNameChanged, resultName);
                       ActionExtension.InvokeSafe(successCallback);
                   }, e =>
                   {
                       ActionExtension.InvokeSafe(failureCallback);
                   });

                   this.m_serverPlayFab.AddWork(apiRequest);
               },
               (error) =>
               {
                   // PlayFab rejected the rename; local player data is left untouched.
                   Debug.LogError("Invalid Player Name: " + error.GenerateErrorReport());
                   ActionExtension.InvokeSafe(failureCallback);
               });
        }
        else
        {
            ActionExtension.InvokeSafe(failureCallback);
        }
    }
}
