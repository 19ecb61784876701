using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Contains all functions related to start license process and license finishing
/// </summary>
public class LicenseAPI
{
    private ServerPlayFab m_serverPlayFab;

    /// <summary>
    /// Raised only when a finish, enable or buy response arrives while Master.IsInMenu() is true.
    /// </summary>
    public static event System.Action LicenseCompleted;
    /// <summary>
    /// Raised alongside LicenseCompleted, and only when the response carried a ContractSituation.
    /// </summary>
    public static event System.Action AircraftsUpdated;

    public LicenseAPI(ServerPlayFab server)
    {
        this.m_serverPlayFab = server;
    }

    /// <summary>
    /// Repoints this API at another server instance, so later calls use its clock, datasets, player
    /// data and work queue. ServerPlayFab.RedirectAPIs calls this.
    /// </summary>
    public void Redirect(ServerPlayFab server)
    {
        this.m_serverPlayFab = server;
    }

    #region Start License

    /// <summary>
    /// Starts the unlock license process using the server for the actual server-run time countdown process.
    /// Call this function if you are getting the airplane using normal currency (not premium).
    /// </summary>
    /// <param name="licenseID"> ID of the license you want to unlock </param>
    /// <param name="successCallback"> Function that gets called on the successful instance of the server processing the request </param>
    /// <returns> returns whether the license unlocking was able to be started or not </returns>
    public bool StartUnlockLicense(string licenseID, System.Action<ExecuteCloudScriptResult> successCallback)
    {
        return this.StartUnlockLicense(licenseID, successCallback, null);
    }

    /// <summary>
    /// Starts the unlock license process using the server for the actual server-run time countdown process.
    /// Call this function if you are getting the airplane using normal currency (not premium).
    /// </summary>
    /// <param name="licenseID"> ID of the license you want to unlock </param>
    /// <param name="successCallback"> Function that gets called on the successful instance of the server processing the request </param>
    /// <param name="failureCallback"> Function that gets called on the failed instance of the server processing the request </param>
    /// <returns> returns whether the license unlocking was able to be started or not </returns>
    public bool StartUnlockLicense(string licenseID, System.Action<ExecuteCloudScriptResult> successCallback, System.Action<PlayFabError> failureCallback)
    {
        // Local player data is changed before the cloud call is queued, so the UI sees the
        // purchase at once. True is returned only when that local change was made and the request
        // was handed to AddWork.
        bool success = false;

        // Start time of the countdown, in seconds: the login timestamp plus elapsed real time,
        // rounded up.
        int currentServerTime = this.m_serverPlayFab.ServerTimeStamp;
        LicenseData license = this.m_serverPlayFab.datasets.GetLicenseData(licenseID);
        PurchasingUtils.StatusInfo vcsInfo = PurchasingUtils.CheckSoftCurrencyForLicense(license.VCS);

        // Checks if there is a specific aircraft for purchase, that the aircraft has not been unlocked yet, and that the player has sufficient currency
        if (license != null && license.GetLicenseStatus() == LicenseData.LicenseStatus.AVAILABLE)
        {
            // Zero means soft currency alone covers VCS. A positive value is the premium needed to
            // cover the shortfall. A negative value matches neither branch, so nothing is charged
            // or sent.
            if (vcsInfo.premiumForBuySoftCurrencyNeeded == 0)    // User has enough soft currency for license
            {
                UserLicenseData userLicenseData = new UserLicenseData(license, currentServerTime,
                    UserLicenseData.LicenseExamStatus.NotCompleted);
                this.m_serverPlayFab.playerData.LocalStartUserLicenseVCS(userLicenseData, license.VCS);
                success = true;
            }
            else if (vcsInfo.premiumForBuySoftCurrencyNeeded > 0)    // User has enough premium currency for license
            {
                UserLicenseData userLicenseData = new UserLicenseData(license, currentServerTime,
                UserLicenseData.LicenseExamStatus.NotCompleted);
                // All remaining soft currency is spent and the rest is paid in premium. For
                // example, VCS 1000 with 700 soft spends the 700 plus
                // premiumForBuySoftCurrencyNeeded premium for the other 300.
                this.m_serverPlayFab.playerData.LocalStartUserLicenseVCS(userLicenseData, this.m_serverPlayFab.playerData.userCurrency.SoftCurrency);
                this.m_serverPlayFab.playerData.AddPremiumCurrency(-vcsInfo.premiumForBuySoftCurrencyNeeded);
                success = true;
            }

            // Only do the api request if the user can actually unlock the license (is able to purchase the license)
            if (success)
            {
                ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
                {
                    FunctionName = "StartUnlockLicense",
                    FunctionParameter = new { LicenseID = licenseID },
                    GeneratePlayStreamEvent = true
                };

                APIRequest apiRequest = new APIRequest(request, successCallback, failureCallback);
                this.m_serverPlayFab.AddWork(apiRequest);
            }
        }

        // False when the license is unknown, not AVAILABLE, or the currency check matched neither
        // branch; no request is queued then.
        return success;
    }

    #endregion

    #region Finish License

    /// <summary>
    /// Attemps to start the final process of license unlocking by either using premium currency to instantly unlock it,
    /// or checking if the countdown timer is over and finishing the license then
    /// </summary>
    /// <param name="licenseID"> The id of the license that you are trying to finish </param>
    /// <param name="usePremiumCurrency"> Whether or not you are trying to don this using premium currency </param>
    /// <param name="forceUnlock"> Whether or not you are using premium to force unlock this airplane, even if it has not been started yet </param>
    /// <param name="successCallback"> Function to call if the server successfully unlocks the license </param>
    /// <returns> Whether or not the function was able to finish starting the process to finish the license </returns>
    public bool FinishUnlockLicense(string licenseID, bool usePremiumCurrency, bool forceUnlock,
        System.Action<ExecuteCloudScriptResult> successCallback)
    {
        return this.FinishUnlockLicense(licenseID, usePremiumCurrency, forceUnlock, successCallback, null);
    }

    /// <summary>
    /// Attemps to start the final process of license unlocking by either using premium currency to instantly unlock it,
    /// or checking if the countdown timer is over and finishing the license then
    /// </summary>
    /// <param name="licenseID"> The id of the license that you are trying to finish </param>
    /// <param name="usePremiumCurrency"> Whether or not you are trying to don this using premium currency </param>
    /// <param name="forceUnlock"> Whether or not you are using premium to force unlock this airplane, even if it has not been started yet </param>
    /// <param name="successCallback"> Function to call if the server successfully unlocks the license </param>
    /// <param name="failureCallback"> Function to call if something goes wrong with the request </param>
    /// <returns> Whether or not the function was able to finish starting the process to finish the license </returns>
    public bool FinishUnlockLicense(string licenseID, bool usePremiumCurrency, bool forceUnlock,
        System.Action<ExecuteCloudScriptResult> successCallback, System.Action<PlayFabError> failureCallback)
    {
        bool success = false;

        int currentServerTime = this.m_serverPlayFab.ServerTimeStamp;
        LicenseData license = this.m_serverPlayFab.datasets.GetLicenseData(licenseID);

        // Any status other than COMPLETED passes, including licenses that were never started.
        if (license != null && license.GetLicenseStatus() != LicenseData.LicenseStatus.COMPLETED)
        {
            // Attempt to force using premium currency to unlock the airplane even if it hasn't been started
            if (usePremiumCurrency && forceUnlock)
            {
                UserLicenseData userLicenseData = this.m_serverPlayFab.playerData.GetUserLicenseData(licenseID);
                int premiumCost = 0;

                // With no user license yet, it is created, started and finished locally at no
                // cost, and the whole price is VCPUnlock.
                if(userLicenseData == null)    // Create new user license
                {
                    userLicenseData = new UserLicenseData(license, currentServerTime, UserLicenseData.LicenseExamStatus.NotCompleted);
                    this.m_serverPlayFab.playerData.LocalStartUserLicenseVCS(userLicenseData, 0);
                    this.m_serverPlayFab.playerData.LocalFinishUserLicense(licenseID, 0);

                    premiumCost = license.VCPUnlock;
                }
                else    // Use old user license data
                {
                    // An existing license pays what is left of the instant-finish cost plus the
                    // exam skip, because this path also enables it. For example, 20 remaining plus
                    // VCPSkipExam 15 charges 35.
                    premiumCost = this.m_serverPlayFab.playerData.GetFinishLicenseInstantCost(license);
                    premiumCost += license.VCPSkipExam;
                    this.m_serverPlayFab.playerData.LocalFinishUserLicense(licenseID, 0);
                }

                // Premium is charged only through LocalEnableUserLicense below. A nonzero result
                // leaves success false, so no request is sent.
                if (PurchasingUtils.CheckPremiumCurrency(premiumCost) == 0)
                {
                    this.m_serverPlayFab.playerData.LocalEnableUserLicense(licenseID, premiumCost);
                    success = true;
                }
            }
            else if (usePremiumCurrency)    // Attempt to use premium to force the license to finish
            {
                // Finishes the countdown only. The exam still needs EnableLicense.
                int cost = this.m_serverPlayFab.playerData.GetFinishLicenseInstantCost(license);

                if (PurchasingUtils.CheckPremiumCurrency(cost) == 0)
                {
                    this.m_serverPlayFab.playerData.LocalFinishUserLicense(licenseID, cost);
                    success = true;
                }
            }
            else if (currentServerTime >= this.m_serverPlayFab.playerData.GetEndTime(license))  // Try to finish the license normally without premium
            {
                this.m_serverPlayFab.playerData.LocalFinishUserLicense(licenseID, 0);
                success = true;
            }

            if (success)
            {
                // Only the ID and flags are sent, no price.
                ExecuteCloudScriptRequest finishUnlockRequest = new ExecuteCloudScriptRequest
                {
                    FunctionName = "FinishUnlockLicense",
                    FunctionParameter = new { LicenseID = licenseID, UsePremiumCurrency = usePremiumCurrency, ForceUnlock = forceUnlock },
                    GeneratePlayStreamEvent = true
                };

                // Wrapped so that contract, slot and achievement updates and the static events run
                // before the caller's callback.
                APIRequest request = new APIRequest(finishUnlockRequest, (ExecuteCloudScriptResult result) =>
                {
                    this.HandleLicenseUnlockSuccess(result, successCallback);
                },
                failureCallback);
                this.m_serverPlayFab.AddWork(request);
            }
        }

        return success;
    }

    /// <summary>
    /// Called once the license has succesfully been confirmed to be unlocked and has been obtained
    /// </summary>
    /// <param name="result"> The initial request results sent from the server </param>
    /// <param name="successCallback"> The final function to call in this process once data has been loaded </param>
    private void HandleLicenseUnlockSuccess(ExecuteCloudScriptResult result, System.Action<ExecuteCloudScriptResult> successCallback)
    {
        // The function result is read as JSON text. Empty text skips the contract refresh, but
        // achievements, events and the callback below still run.
        string resultText = result.FunctionResult.ToString();
        bool updateAircraftUI = false;

        if (!string.IsNullOrEmpty(resultText))
        {
            Dictionary<string, object> functionResults = PlayFab.Json.PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(resultText, null);
            object obj = null;

            // A non-null ContractSituation replaces local contract state, so the generator and
            // slots are rebuilt from it.
            if (functionResults.TryGetValue("ContractSituation", out obj) && obj != null)
            {
                updateAircraftUI = true;
                string json = obj.ToString();
                m_serverPlayFab.playerData.InitContractSituations(json);

                // Refresh contracts in generator
                ContractsGenerator.Instance.InitContracts();

                var slots = m_serverPlayFab.playerData.userSlots;
                int slotsCount = slots.Count;

                // Every slot that is not recharging is cleared.
                for (int i = 0; i < slotsCount; ++i)
                {
                    // Don't clear slots that are still going
                    if (slots[i].isRecharging)
                    {
                        continue;
                    }

                    slots[i].Clear();
                }

                if (Master.IsInMenu())
                {
                    GrindActivitiesManager.Instance.RefreshActivities();
                }
            }
        }
        // Runs on every successful response, whatever it contains.
        AchievementsFunctions.CheckAchievements();
        if (Master.IsInMenu())
        {
            ActionExtension.InvokeSafe(LicenseCompleted);

            if (updateAircraftUI)
            {
                ActionExtension.InvokeSafe(AircraftsUpdated);
            }
        }

        // The caller's callback comes last, after all local data and UI refreshes above.
        ActionExtension.InvokeSafe(successCallback, result);
    }

    #endregion

    #region Enable License

    /// <summary>
    /// Attempts to enable the license once its exam time is over, or instantly using premium currency
    /// </summary>
    /// <param name="licenseID"> ID of the license you want to enable </param>
    /// <param name="usePremiumCurrency"> Whether or not to use premium currency to instantly skip the exam </param>
    /// <param name="successCallback"> Function to call if successful in enabling the license </param>
    /// <returns> Whether or not this function was successful in starting the license obtainment </returns>
    public bool EnableLicense(string licenseID, bool usePremiumCurrency, System.Action<ExecuteCloudScriptResult> successCallback)
    {
        return this.EnableLicense(licenseID, usePremiumCurrency, successCallback, null);
    }

    /// <summary>
    /// Attempts to enable the license once its exam time is over, or instantly using premium currency
    /// </summary>
    /// <param name="licenseID"> ID of the license you want to enable </param>
    /// <param name="usePremiumCurrency"> Whether or not to use premium currency to instantly skip the exam </param>
    /// <param name="successCallback"> Function to call if successful in enabling the license </param>
    /// <param name="failureCallback"> Funciton to call if something goes wrong with the request </param>
    /// <returns> Whether or not this function was successful in starting the license obtainment </returns>
    public bool EnableLicense(string licenseID, bool usePremiumCurrency, System.Action<ExecuteCloudScriptResult> successCallback, System.Action<PlayFabError> failureCallback)
    {
        bool success = false;

        int currentServerTime = this.m_serverPlayFab.ServerTimeStamp;
        LicenseData license = this.m_serverPlayFab.datasets.GetLicenseData(licenseID);

        // Same gate as finishing: any status except COMPLETED.
        if (license != null && license.GetLicenseStatus() != LicenseData.LicenseStatus.COMPLETED)
        {
            if (usePremiumCurrency)
            {
                // Skipping the exam costs exactly VCPSkipExam.
                if(PurchasingUtils.CheckPremiumCurrency(license.VCPSkipExam) == 0)
                {
                    this.m_serverPlayFab.playerData.LocalEnableUserLicense(licenseID, license.VCPSkipExam);
                    success = true;
                }
            }
            else if (currentServerTime >= this.m_serverPlayFab.playerData.GetEndTime(license))
            {
                this.m_serverPlayFab.playerData.LocalEnableUserLicense(licenseID, 0);
                success = true;
            }

            if (success)
            {
                // The flag is sent twice: as PremiumOption (1 = premium, 2 = no premium) and as
                // the UsePremiumCurrency boolean.
                int premiumUse = usePremiumCurrency ? 1 : 2;

                ExecuteCloudScriptRequest finishUnlockRequest = new ExecuteCloudScriptRequest
                {
                    FunctionName = "EnableLicense",
                    FunctionParameter = new { LicenseID = licenseID, PremiumOption = premiumUse, UsePremiumCurrency = usePremiumCurrency },
                    GeneratePlayStreamEvent = true
                };

                APIRequest request = new APIRequest(finishUnlockRequest, (ExecuteCloudScriptResult result) =>
                {
                    this.HandleLicenseUnlockSuccess(result, successCallback);
                },
                failureCallback);
                this.m_serverPlayFab.AddWork(request);
            }
        }

        return success;
    }

    /// <summary>
    /// Ad allows user to finish license cooldown/training faster by a set amount of time
    /// </summary>
    /// <param name="licenseID"></param>
    /// <param name="successCallback"></param>
    public void ReduceUnlockLicenseTime(string licenseID, System.Action<ExecuteCloudScriptResult> successCallback)
    {
        this.ReduceUnlockLicenseTime(licenseID, successCallback, null);
    }

    public void ReduceUnlockLicenseTime(string licenseID, System.Action<ExecuteCloudScriptResult> successCallback, System.Action<PlayFabError> failureCallback)
    {
        // No local checks here; the request is always queued, even for an unknown license.
        ExecuteCloudScriptRequest finishUnlockRequest = new ExecuteCloudScriptRequest
        {
            FunctionName = "ReduceUnlockLicenseTime",
            FunctionParameter = new { LicenseID = licenseID },
            GeneratePlayStreamEvent = true
        };

        APIRequest request = new APIRequest(finishUnlockRequest, successCallback, failureCallback);
        this.m_serverPlayFab.AddWork(request);
        // The local countdown is shortened by configData.AdsToTime only after the reduce request
        // has been handed to AddWork.
        this.m_serverPlayFab.playerData.LocalReduceUserLicenseTime(licenseID, this.m_serverPlayFab.datasets.configData.AdsToTime);

        int cooldown = this.m_serverPlayFab.playerData.GetRemainingTime(this.m_serverPlayFab.datasets.GetLicenseData(licenseID));

        // If the reduction used up the remaining time, a free finish follows with no callbacks.
        // Its own end-time check still decides whether a second request is queued.
        if(cooldown <= 0)
        {
            FinishUnlockLicense(licenseID, false, false, null);
        }
    }

    #endregion

    #region Buy Aircraft
    
    /// <summary>
    /// Buy aircraft instantly
    /// </summary>
    public void BuyAircraft(string licenseID, System.Action<ExecuteCloudScriptResult> successCallback, bool usePremiumCurrency = false)
    {
        // Unlike StartUnlockLicense, this returns nothing. When the checks fail, neither callback
        // is ever called.
        BuyAircraft(licenseID, successCallback, null, usePremiumCurrency);
    }
    
    /// <summary>
    /// Buy aircraft instantly
    /// </summary>
    public void BuyAircraft(string licenseID, System.Action<ExecuteCloudScriptResult> successCallback, System.Action<PlayFabError> failureCallback, bool usePremiumCurrency = false)
    {
        int currentServerTime = this.m_serverPlayFab.ServerTimeStamp;
        LicenseData license = this.m_serverPlayFab.datasets.GetLicenseData(licenseID);
        PurchasingUtils.StatusInfo vcsInfo = PurchasingUtils.CheckSoftCurrencyForLicense(license.VCS);
        bool success = false;

        // Checks if there is a specific aircraft for purchase, that the aircraft has not been unlocked yet, and that the player has sufficient currency
        if (license != null && license.IsZero && license.GetLicenseStatus() == LicenseData.LicenseStatus.AVAILABLE)
        {
            if (!usePremiumCurrency)
            {
                if (vcsInfo.premiumForBuySoftCurrencyNeeded == 0)    // User has enough soft currency for license
                {
                    UserLicenseData userLicenseData = new UserLicenseData(license, currentServerTime,
                        UserLicenseData.LicenseExamStatus.NotCompleted);
                    this.m_serverPlayFab.playerData.LocalStartUserLicenseVCS(userLicenseData, license.VCS);
                    success = true;
                }
                else if (vcsInfo.premiumForBuySoftCurrencyNeeded > 0)    // User has enough premium currency for license
                {
                    UserLicenseData userLicenseData = new UserLicenseData(license, currentServerTime,
                    UserLicenseData.LicenseExamStatus.NotCompleted);
                    this.m_serverPlayFab.playerData.LocalStartUserLicenseVCS(userLicenseData, this.m_serverPlayFab.playerData.userCurrency.SoftCurrency);
                    this.m_serverPlayFab.playerData.AddPremiumCurrency(-vcsInfo.premiumForBuySoftCurrencyNeeded);
                    success = true;
                }
            }
            else    // Use premium totally for buying aircraft
            {
                UserLicenseData userLicenseData = new UserLicenseData(license, currentServerTime,
                        UserLicenseData.LicenseExamStatus.NotCompleted);

                // VCPUnlock is used when positive, otherwise the soft price is converted. For
                // example, VCPUnlock 0 with VCS 5000 charges ConvertVcsToVcp(5000).
                int premiumCost = license.VCPUnlock > 0 ? license.VCPUnlock : PurchasingUtils.ConvertVcsToVcp(license.VCS);
                this.m_serverPlayFab.playerData.LocalStartUserLicenseVCP(userLicenseData, premiumCost);
                success = true;
            }

            if(success)
            {
                // Finished and enabled locally at no extra cost, so the aircraft skips both the
                // countdown and the exam.
                this.m_serverPlayFab.playerData.LocalFinishUserLicense(licenseID, 0);
                this.m_serverPlayFab.playerData.LocalEnableUserLicense(licenseID, 0);
                
                // Only do the api request if the user can actually unlock the license (is able to purchase the license)
                ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
                {
                    FunctionName = "BuyAircraft",
                    FunctionParameter = new { LicenseID = licenseID, UsePremiumCurrency = usePremiumCurrency },
                    GeneratePlayStreamEvent = true
                };

                APIRequest apiRequest = new APIRequest(request, (ExecuteCloudScriptResult result) =>
                {
                    this.HandleLicenseUnlockSuccess(result, successCallback);
                },
                failureCallback);

                this.m_serverPlayFab.AddWork(apiRequest);
            }
        }
    }

    #endregion
}
