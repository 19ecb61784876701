/*
 * Logs in to PlayFab as the existing account bound to DestinationDeviceID, by custom id or by
 * Android device id, without creating one. It then runs the cloud script function SwitchPlayer
 * with SourcePlayFabID as NewID and logs whether its boolean result reports success. Everything
 * happens once from Start; the two login callbacks chain into the cloud call, and one error
 * handler serves both requests.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using UnityEngine;

public class ClonePFUser : MonoBehaviour
{
    /// <summary>
    /// Chooses custom-id login instead of Android device-id login.
    /// </summary>
    [SerializeField]
    private bool isCustom = false;
    
    [SerializeField]
    private string DestinationDeviceID = "YOUR_DESTINATION_DEVICE_ID";

    [SerializeField]
    private string SourcePlayFabID = "YOUR_SOURCE_PLAYFAB_ID";
    private string DestinationPlayFabID = String.Empty;

    void Start()
    {
        // An empty id stops here before any network call.
        if (String.IsNullOrEmpty(DestinationDeviceID))
        {
            Debug.Log("ATTENZIONE! Necessario inserire un Device ID valido nella variabile DestinationDeviceID");
            return;
        }

        // The title id is set globally before any client API call is made.
        PlayFabSettings.TitleId = "YOUR_TITLE_ID";

        if (isCustom)
        {
            LoginWithCustomIDRequest request = new LoginWithCustomIDRequest
            {
                TitleId = "YOUR_TITLE_ID",
                CustomId = DestinationDeviceID,
                CreateAccount = false,
                InfoRequestParameters = null
            };

            PlayFabClientAPI.LoginWithCustomID(request, OnLoginSuccess, OnCloudError);
        }
        else
        {
            LoginWithAndroidDeviceIDRequest androidRequest = new LoginWithAndroidDeviceIDRequest
            {
                TitleId = "YOUR_TITLE_ID",
                AndroidDeviceId = DestinationDeviceID,
                AndroidDevice = SystemInfo.deviceModel,
                OS = SystemInfo.operatingSystem,
                CreateAccount = false,
                InfoRequestParameters = null
            };
            PlayFabClientAPI.LoginWithAndroidDeviceID(androidRequest, OnLoginSuccess, OnCloudError);
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Runs only after a successful login; the stored id is used just in the log messages.
    /// </summary>
    protected void OnLoginSuccess(LoginResult result)
    {
        DestinationPlayFabID = result.PlayFabId;

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
        {
            FunctionName = "SwitchPlayer",
            FunctionParameter = new { NewID = SourcePlayFabID },
            GeneratePlayStreamEvent = true
        };
        PlayFabClientAPI.ExecuteCloudScript(request, OnCloudResult, OnCloudError, null, null);
    }

    private void OnCloudResult(ExecuteCloudScriptResult result)
    {
        // Expects the cloud function to return a boolean; its value chooses the success or failure
        // message.
        if (((bool)result.FunctionResult))
        {
            Debug.Log("Clonato utente: " + SourcePlayFabID + " su utente: " + DestinationPlayFabID);
            Debug.Log("Ricordati di ripristinare a string.Empty la variabile DestinationDeviceID");
        }
        else
        {
            Debug.Log("ATTENZIONE! Clonazione utente: " + SourcePlayFabID + " su utente: " + DestinationPlayFabID + " FALLITA");
        }
    }

    /// <summary>
    /// Serves both login and cloud-call failures. With CreateAccount false, a device id tied to no
    /// account arrives here as AccountNotFound.
    /// </summary>
    private void OnCloudError(PlayFabError error)
    {
        Debug.Log(error.GenerateErrorReport());

        if (error.Error == PlayFabErrorCode.AccountNotFound)
        {
            Debug.Log("Verificare che il DestinationDeviceID (" + DestinationDeviceID + ") sia collegato ad un utente PlayFab esistente");
        }
    }
}
