/*
 * Sends the player's flight, contract, slot and tournament actions to PlayFab CloudScript
 * functions, and keeps the local player data in step with them. Each public method builds an
 * ExecuteCloudScriptRequest with a function name and an anonymous parameter object. It wraps the
 * request in an APIRequest with success and failure handlers and queues it through the held
 * ServerPlayFab's AddWork. Many methods change local player data, currency or contract lists
 * before queuing, so the client shows the outcome at once. Others change local data only when the
 * server answers. The private Handle methods parse the CloudScript result as a JSON dictionary and
 * apply known keys such as "Slots", "ContractSituation" and "TournamentSubscription".
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds no state besides the target server, so one instance can be reused for every request. Each
/// method reads and writes the player data and datasets reached through that server.
/// </summary>
public class FlightActivityAPI {
    /// <summary>
    /// Every request is queued on this server and all player data is read from it, so after
    /// Redirect both go to the new instance.
    /// </summary>
    private ServerPlayFab m_serverPlayFab;

    /// <summary>
    /// Upper bound on slot activities per AssignActivities CloudScript call; larger lists are split
    /// into batches of this size.
    /// </summary>
    private const int MaxAssignActivities = 70;

    public FlightActivityAPI(ServerPlayFab server) {
        m_serverPlayFab = server;
    }

    /// <summary>
    /// Only requests built after this call use the new server; requests already passed to AddWork
    /// stay with the old one.
    /// </summary>
    public void Redirect(ServerPlayFab server) {
        m_serverPlayFab = server;
    }

    public void StartFlightActivity(RW_FlightActivity activity, bool simulationMode, Action successCallback) {
        StartFlightActivity(activity, simulationMode, successCallback, null);
    }

    /// <summary>
    /// SendActivities is called before anything else, so grind activity data is handed on ahead of
    /// this start request. The license sent is the last one completed for the slot's airplane, and
    /// the slot end time is the activity's expiry date as a timestamp. On success only the caller's
    /// callback runs, and no local state is changed.
    /// </summary>
    public void StartFlightActivity(RW_FlightActivity activity, bool simulationMode, Action successCallback, Action<PlayFabError> failureCallback) {
        GrindActivitiesManager.Instance.SendActivities();

        // Converted to the integer timestamp form the CloudScript parameter uses.
        int slotEndTime = activity.ExpireDate.ToTimeStamp();
        int slotID = activity.GetSlotID();
        LicenseData lastLicense = m_serverPlayFab.playerData.GetLastLicenseCompleted(activity.UserSlot.AirplaneID);
        string licenseID = lastLicense.LicenseID;

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "StartFlightActivity",
            FunctionParameter = new {
                FlightID = activity.UserSlot.FlightID,
                SlotID = slotID,
                LicenseID = licenseID,
                CarrierID = activity.UserSlot.CarrierID,
                ActivityType = (int)activity.Type,
                DepartureAirport = activity.UserSlot.DepartureAirport,
                ArrivalAirport = activity.UserSlot.ArrivalAirport,
                SlotEndTime = slotEndTime,
                SimulationMode = simulationMode
            },
            GeneratePlayStreamEvent = true
        };

        // The CloudScript result is ignored here; only the caller's callback is invoked.
        APIRequest checkSumRequest = new APIRequest(request, (result) => {
            successCallback.InvokeSafe();
        }, failureCallback);

        m_serverPlayFab.AddWork(checkSumRequest);
    }

    public void EndFlightActivity(RW_FlightActivity activity, int achievedFPReward, int achievedSoftReward, bool crashed, int skipRewardReduction, LevelStats stats, Action successCallback) {
        EndFlightActivity(activity, achievedFPReward, achievedSoftReward, crashed, skipRewardReduction, stats, successCallback, null);
    }

    /// <summary>
    /// Updates slot completion and statistics locally, adjusts the reward for a crash, then reports
    /// the end to CloudScript. On success it sends analytics and applies any returned slot data
    /// through HandleActivityEnd. slotsUpdateNeeded is set here and cleared only by
    /// HandleActivityEnd when the server returns a non-empty result.
    /// </summary>
    public void EndFlightActivity(RW_FlightActivity activity, int achievedFPReward, int achievedSoftReward, bool crashed, int skipRewardReduction, LevelStats stats, Action successCallback, Action<PlayFabError> failureCallback) {
        m_serverPlayFab.playerData.slotsUpdateNeeded = true;

        // Stays false for a crash. Otherwise it is true only when the reward in the activity's own
        // currency is above zero and equals its current max. Example: a soft-reward activity with
        // CurrSoftMaxReward 50 and achievedSoftReward 50 gives true, and 40 gives false.
        bool maxRewardOnFP = false;

        if (!crashed) {
            activity.UserSlot.SetAsCompleted();

            if (activity.IsRewardInSoft) {
                // The check above zero stops a zero max matching a zero reward and counting as a
                // first pass.
                maxRewardOnFP = achievedSoftReward > 0 && activity.CurrSoftMaxReward == achievedSoftReward;
            } else {
                maxRewardOnFP = achievedFPReward > 0 && activity.CurrPPMaxReward == achievedFPReward;
            }
        }
               
        int end = RW_Main.TimeUtc.ToTimeStamp();

        int duration = 0;

        // Duration stays 0 when the start timestamp was never set (0) or is not before now.
        // Example: start 1000 and end 1450 give 450.
        if (activity.ActivityGameStartTS != 0 && activity.ActivityGameStartTS < end) {
            duration = Mathf.FloorToInt(end - activity.ActivityGameStartTS);
        }

        int slotID = activity.GetSlotID();

        // Force update on client, DEV-584, VCP-672, TM-2432
        if (!activity.isContractActivity) {
            // Sets the slot's refresh finish to 3600 after the activity's game start, in the
            // timestamp units used here. Contract activities keep their refresh date.
            activity.UserSlot.RefreshFinishDate = activity.ActivityGameStartTS + 3600;
        }

        // Statistics receive the raw achieved rewards, before the crash minimum below is applied.
        m_serverPlayFab.playerData.UpdateStatistics(activity, achievedFPReward, achievedSoftReward, crashed, maxRewardOnFP, duration);

        int softReward = achievedSoftReward;
        int fpReward = achievedFPReward;

        // A crash still pays at least 1 in the activity's reward currency and 0 in the other.
        // Example: a crashed FP activity with achievedFPReward 0 sends FPReward 1 and SoftReward
        // 0.
        if (crashed) {
            if (activity.IsRewardInSoft) {
                softReward = Mathf.Max(achievedSoftReward, 1);
                fpReward = 0;
            } else {
                fpReward = Mathf.Max(achievedFPReward, 1);
                softReward = 0;
            }
        }

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "EndFlightActivity",
            FunctionParameter = new {
                FlightID = activity.UserSlot.FlightID,
                SlotID = slotID,
                FPReward = fpReward,
                SoftReward = softReward,
                Crashed = crashed,
                SkipRewardReduction = skipRewardReduction,
                Duration = duration,
                FirstPassed = maxRewardOnFP,
                Stats = stats.Serialize()
            },
            GeneratePlayStreamEvent = true
        };

        // Analytics inside this handler run only after the server accepts the request, and they
        // use the raw achieved rewards, not the crash-adjusted values sent above.
        APIRequest checkSumRequest = new APIRequest(request, (result) => {
            string activityID = GAEvents.GetActivityID(activity);
            if (!crashed) {
                if (activity.isGrindActivity) {
                    RAnalytics.DesignEvents("MAPACTIVITIES", "OtherFlightWin", GAEvents.HubCount, GAEvents.PlayerLevel, activityID);
                    RAnalytics.DesignEvents("MAPACTIVITIES", "TOtherFlightWin", GAEvents.GetGrindType(activity), GAEvents.HubCount, GAEvents.PlayerLevel);

                    // Only one currency source is recorded for grind wins: FP when any FP was
                    // earned, otherwise soft.
                    if (achievedFPReward > 0) {
                        RAnalytics.SourceResource(RAnalytics.Currencies.FP, achievedFPReward, RAnalytics.ItemTypes.OtherFlight, activityID);
                    } else if (achievedSoftReward > 0) {
                        RAnalytics.SourceResource(RAnalytics.Currencies.Soft, achievedSoftReward, RAnalytics.ItemTypes.OtherFlight, activityID);
                    }
                } else if (activity.isContractActivity) {
                    RAnalytics.DesignEvents("MAPACTIVITIES", "ContractFlightWin", GAEvents.HubCount, GAEvents.PlayerLevel, GAEvents.GetTemplateID(activity));
                    RAnalytics.SourceResource(RAnalytics.Currencies.FP, achievedFPReward, RAnalytics.ItemTypes.Contract, activityID);
                }

                // Sent for every win, in addition to any grind or contract event above.
                RAnalytics.DesignEvents("MAPACTIVITIES", "ActivityDetailWin", activityID, GAEvents.HubCount, GAEvents.PlayerLevel);
            } else {
                if (activity.isGrindActivity) {
                    RAnalytics.DesignEvents("MAPACTIVITIES", "OtherFlightFail", GAEvents.HubCount, GAEvents.PlayerLevel, activityID);
                    RAnalytics.DesignEvents("MAPACTIVITIES", "TOtherFlightFail", GAEvents.GetGrindType(activity), GAEvents.HubCount, GAEvents.PlayerLevel);
                }else if (activity.isContractActivity) {
                    RAnalytics.DesignEvents("MAPACTIVITIES", "ContractFlightFail", GAEvents.HubCount, GAEvents.PlayerLevel, GAEvents.GetTemplateID(activity));
                }

                RAnalytics.DesignEvents("MAPACTIVITIES", "ActivityDetailFail", activityID, GAEvents.HubCount, GAEvents.PlayerLevel);
            }

            // slotID was captured before the request was queued, so the slot updated is the one
            // this activity used.
            HandleActivityEnd(slotID, result, successCallback);
        }, failureCallback);

        m_serverPlayFab.AddWork(checkSumRequest);
    }

    /// <summary>
    /// Parses the CloudScript result and, if it holds a non-null "Slots" entry, replaces the data
    /// for this one slot. slotsUpdateNeeded is cleared only when the result string is non-empty, so
    /// an empty or missing result leaves it set. Achievements are checked and the callback runs in
    /// every case.
    /// </summary>
    private void HandleActivityEnd(int slotID, ExecuteCloudScriptResult result, Action successCallback) {
        object slot = null;
        string res = result.FunctionResult != null ? result.FunctionResult.ToString() : null;

        if (!string.IsNullOrEmpty(res)) {
            // The result is expected to be a JSON object; its "Slots" value is passed on as a
            // string for the player data to parse.
            Dictionary<string, object> jsonResult = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(res);

            if (jsonResult.TryGetValue("Slots", out slot) && slot != null) {
                m_serverPlayFab.playerData.UpdateSlot(slot.ToString(), slotID);
            }

            m_serverPlayFab.playerData.slotsUpdateNeeded = false;
        }

        AchievementsFunctions.CheckAchievements();

        successCallback.InvokeSafe();
    }

    /// <summary>
    /// The bonus is added to the VCS statistic locally before the request is queued, so the
    /// statistic changes even if the request later fails.
    /// </summary>
    public void GetAdsBonusReward(RW_FlightActivity activity, int reward, int bonusReward, Action successCallback = null, Action<PlayFabError> failureCallback = null) {
        m_serverPlayFab.playerData.genericStatistic.UpdateVCSStat(bonusReward);

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "GetAdsBonusReward",
            FunctionParameter = new {
                FlightID = activity.UserSlot.FlightID,
                Reward = reward,
                BonusReward = bonusReward
            },
            GeneratePlayStreamEvent = true
        };

        APIRequest checkSumRequest = new APIRequest(request, (result) => {
            successCallback.InvokeSafe();
        }, failureCallback);

        m_serverPlayFab.AddWork(checkSumRequest);
    }

    public void AssignActivities(List<UserSlotData> activities, Action<ExecuteCloudScriptResult> successCallback) {
        AssignActivities(activities, successCallback, null);
    }

    /// <summary>
    /// Splits the list into batches of at most MaxAssignActivities and queues one request per
    /// batch. Only the batch that reaches the end of the list gets the success callback, while
    /// every batch gets the same failure callback. Example: 150 entries give 3 batches, 0–69,
    /// 70–139 and 140–149, and only the third carries successCallback. An empty list gives 0
    /// batches, so no request is sent and no callback runs.
    /// </summary>
    public void AssignActivities(List<UserSlotData> activities, Action<ExecuteCloudScriptResult> successCallback, Action<PlayFabError> failureCallback) {
        int totalCount = activities.Count;

        // Float division with a ceiling rounds a partial batch up; integer division would drop the
        // remainder.
        int activitiesChunk = Mathf.CeilToInt((float)totalCount / MaxAssignActivities);

        for(int i = 0; i < activitiesChunk; i++) {
            int start = i * MaxAssignActivities;
            // Clamps the last batch to the list's end so GetRange never reads past it.
            int end = Mathf.Min((i + 1) * MaxAssignActivities, totalCount);
            int batchCount = end - start;
            // Only the batch whose end equals the total count is the last one.
            Action<ExecuteCloudScriptResult> localSuccessCallback = (totalCount == end) ? successCallback : null;

            InternalAssingActivities(activities.GetRange(start, batchCount), localSuccessCallback, failureCallback);
        }        
    }

    /// <summary>
    /// Converts each slot to a SlotActivity and sends them all as one serialized JSON string. The
    /// raw CloudScript result is passed straight to the caller's callback.
    /// </summary>
    private void InternalAssingActivities(List<UserSlotData> activities, Action<ExecuteCloudScriptResult> successCallback, Action<PlayFabError> failureCallback) {
        List<SlotActivity> slotActivities = new List<SlotActivity>();

        for (int idx = 0; idx < activities.Count; idx++) {
            slotActivities.Add(new SlotActivity(activities[idx]));
        }

        string json = SlotActivity.Serialize(slotActivities);

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "AssignActivities",
            FunctionParameter = new {
                SlotActivities = json
            },
            GeneratePlayStreamEvent = true
        };

        APIRequest checkSumRequest = new APIRequest(request, successCallback, failureCallback);

        m_serverPlayFab.AddWork(checkSumRequest);
    }

    public void ForceRefreshSlot(RW_FlightActivity activity, Action successCallback) {
        ForceRefreshSlot(activity, successCallback, null);
    }

    /// <summary>
    /// Sends the activity's single slot in the same serialized SlotActivity list format
    /// AssignActivities uses. No local state is changed, and the result is ignored apart from
    /// calling the callback.
    /// </summary>
    public void ForceRefreshSlot(RW_FlightActivity activity, Action successCallback, Action<PlayFabError> failureCallback) {
        List<SlotActivity> slotActivities = new List<SlotActivity>{
            new SlotActivity(activity.UserSlot)
        };

        string json = SlotActivity.Serialize(slotActivities);

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "ForceRefreshSlot",
            FunctionParameter = new { SlotActivities = json },
            GeneratePlayStreamEvent = true
        };

        APIRequest checkSumRequest = new APIRequest(request, (result) => {
            successCallback.InvokeSafe();
        }, failureCallback);

        m_serverPlayFab.AddWork(checkSumRequest);
    }

    public void ReduceRefreshTimeSlot(RW_FlightActivity activity, Action successCallback) {
        ReduceRefreshTimeSlot(activity, successCallback, null);
    }

    /// <summary>
    /// Rebuilds local slot-recharge notifications, shortens this slot's refresh time locally by the
    /// configured AdsToTime, and then asks the server to apply the same reduction.
    /// </summary>
    public void ReduceRefreshTimeSlot(RW_FlightActivity activity, Action successCallback, Action<PlayFabError> failureCallback) {
        // Clears the notifications in group 123 before any are scheduled again below in that same
        // group.
        ApplicationContext.current.notificationsManager.ClearUpdatingNotificationsByGroupID(123);

        List<UserSlotData> userSlots = m_serverPlayFab.playerData.userSlots;

        List<UserSlotData> rechargingSlots = userSlots.FindAll(s => s.isRecharging);

        // Notifications are scheduled only when every slot is recharging. An empty slot list
        // passes this test, and the loop then does nothing.
        if(rechargingSlots.Count == userSlots.Count) {
            for(int i = 0; i < rechargingSlots.Count; i++) {
                UserSlotData slot = rechargingSlots[i];

                // The delay is each slot's refresh finish minus the current server timestamp, read
                // before this activity's refresh time is reduced below.
                ApplicationContext.current.notificationsManager.ScheduleLocalUpdatingForEarliest(
                    slot.RefreshFinishDate - ApplicationContext.current.serverPlayFab.ServerTimeStamp,
                    Localization.Get("push_slot_recharged_title"),
                    Localization.Get("push_slot_recharged_message"),
                    123123,
                    123
                );
            }
        }

        // The local change is made before the request is queued and is not undone if the request
        // fails.
        activity.UserSlot.RefreshFinishDate -= m_serverPlayFab.datasets.configData.AdsToTime;

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "ReduceRefreshTimeSlot",
            FunctionParameter = new { SlotID = activity.UserSlot.SlotID },
            GeneratePlayStreamEvent = true
        };

        APIRequest checkSumRequest = new APIRequest(request, (result) => { successCallback.InvokeSafe(); }, failureCallback);

        m_serverPlayFab.AddWork(checkSumRequest);
    }

    public void AcceptContract(RW_Contract contract, Action successCallback) {
        AcceptContract(contract, successCallback, null);
    }

    /// <summary>
    /// A contract already in userContracts is not sent again: an error is logged and the success
    /// callback still runs. Otherwise the contract is activated locally with the server timestamp
    /// and sent together with its serialized slot activities. The FP cost is reported to analytics
    /// only after the server accepts it.
    /// </summary>
    public void AcceptContract(RW_Contract contract, Action successCallback, Action<PlayFabError> failureCallback) {
        // Matching uses Equals between the stored user contracts and the offered contract.
        bool contractNotFound = m_serverPlayFab.playerData.userContracts.Find(c => c.Equals(contract)) == null;

        if (contractNotFound) {
            // Local activation comes first because the slot activities sent to the server are read
            // from the returned user contract.
            UserContractData userContract = m_serverPlayFab.playerData.LocalActivateContract(contract, m_serverPlayFab.ServerTimeStamp);

            List<SlotActivity> slotActivities = new List<SlotActivity>();

            for (int i = 0; i < userContract.SlotActivities.Count; i++) {
                slotActivities.Add(new SlotActivity(userContract.SlotActivities[i]));
            }

            string json = SlotActivity.Serialize(slotActivities);

            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
                FunctionName = "AcceptContract",
                FunctionParameter = new {
                    ContractID = contract.ContractID,
                    TemplateID = contract.TemplateID,
                    AirplaneID = contract.AirplaneID,
                    AirportHubID = contract.AirportHubID,
                    AirportOthers = contract.AirportOthersString,
                    Duration = contract.Duration,
                    Reward = contract.Reward,
                    RewardAD = contract.RewardAD,
                    RewardVCP = contract.RewardVCP,
                    RouteReward = contract.RouteReward,
                    Cost = contract.Cost,
                    SlotActivities = json
                },
                GeneratePlayStreamEvent = true
            };

            APIRequest checkSumRequest = new APIRequest(request, (result) => {
                RAnalytics.DesignEvents("MAPACTIVITIES", "ContractConfirm", GAEvents.HubCount, GAEvents.PlayerLevel, contract.TemplateID);
                RAnalytics.SinkResource(RAnalytics.Currencies.FP, contract.Cost, RAnalytics.ItemTypes.Contract, contract.TemplateID);

                successCallback.InvokeSafe();
            }, failureCallback);

            m_serverPlayFab.AddWork(checkSumRequest);
        } else {
            Debug.LogError("Contract already active in userContracts " + contract.ContractID);
            successCallback.InvokeSafe();
        }
    }

    public void SkipContract(RW_Contract contract, Action successCallback) {
        SkipContract(contract, successCallback, null);
    }

    /// <summary>
    /// Completes a contract at once for premium currency. It refuses, with an error log but still
    /// calling success, when the contract is already active or its airplane is missing or not
    /// completed. Otherwise it activates the contract locally and deducts the skip cost before the
    /// server confirms.
    /// </summary>
    public void SkipContract(RW_Contract contract, Action successCallback, Action<PlayFabError> failureCallback) {
        bool contractNotFound = m_serverPlayFab.playerData.userContracts.Find(c => c.Equals(contract)) == null;
        AirplaneData userPlane = m_serverPlayFab.datasets.GetAirplane(contract.AirplaneID);

        if (!contractNotFound) {
            Debug.LogError("Contract already active in userContracts " + contract.ContractID);
            successCallback.InvokeSafe();
        } else if (userPlane == null || !userPlane.IsCompleted()) {
            Debug.LogError("Contract airplane " + contract.AirplaneID + " not completed, cannot skip contract");
            successCallback.InvokeSafe();
        } else {
            UserContractData userContract = m_serverPlayFab.playerData.LocalActivateContract(contract, m_serverPlayFab.ServerTimeStamp);

            int skipCost = contract.GetSkipCost();

            // Deducted locally before the request, so the balance changes even if the request
            // fails.
            m_serverPlayFab.playerData.AddPremiumCurrency(-skipCost);

            List<SlotActivity> slotActivities = new List<SlotActivity>();

            for (int i = 0; i < userContract.SlotActivities.Count; i++) {
                // Every slot activity is marked completed on the local user contract before being
                // serialized, so the server receives them already completed.
                userContract.SlotActivities[i].Completed = true;
                slotActivities.Add(new SlotActivity(userContract.SlotActivities[i]));
            }

            string json = SlotActivity.Serialize(slotActivities);

            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
                FunctionName = "SkipContract",
                FunctionParameter = new {
                    ContractID = contract.ContractID,
                    TemplateID = contract.TemplateID,
                    AirplaneID = contract.AirplaneID,
                    AirportHubID = contract.AirportHubID,
                    AirportOthers = contract.AirportOthersString,
                    Duration = contract.Duration,
                    Reward = contract.Reward,
                    RewardAD = contract.RewardAD,
                    RewardVCP = contract.RewardVCP,
                    RouteReward = contract.RouteReward,
                    Cost = contract.Cost,
                    AdditionalCost = skipCost,                    
                    SlotActivities = json
                },
                GeneratePlayStreamEvent = true
            };

            APIRequest checkSumRequest = new APIRequest(request, (result) => {
                RAnalytics.DesignEvents("MAPACTIVITIES", "ContractSkip", GAEvents.HubCount, GAEvents.PlayerLevel, contract.TemplateID);
                RAnalytics.SinkResource(RAnalytics.Currencies.Hard, skipCost, RAnalytics.ItemTypes.Contract, contract.TemplateID);

                successCallback.InvokeSafe();
            }, failureCallback);

            m_serverPlayFab.AddWork(checkSumRequest);
        }
    }

    /// <summary>
    /// Applies the whole collection locally first: it updates contract lists, adds the air route,
    /// removes the user contract and credits the rewards. Then it queues the request. No failure
    /// callback is given. Achievements are checked right after queuing, without waiting for the
    /// server. A contract not found only logs an error and calls success.
    /// </summary>
    public void CollectContract(UserContractData contract, Action successCallback) {
        int idx = m_serverPlayFab.playerData.userContracts.FindIndex(c => c.Equals(contract));

        if (idx != -1) {
            // Outside end of game the contract leaves the available list and the generator. At end
            // of game the generator updates it and keeps it.
            if (!m_serverPlayFab.playerData.IsEndOfGame) {
                m_serverPlayFab.playerData.RemoveAvailableContract(contract.AirplaneID);
                ContractsGenerator.Instance.RemoveContract(contract);
            } else {
                ContractsGenerator.Instance.UpdateContract(contract);
            }

            m_serverPlayFab.playerData.UpdateAirRoutes(new UserAirRouteData(contract, m_serverPlayFab.ServerTimeStamp));
            // Removed by the index found above; this is safe only because nothing earlier in this
            // branch changes userContracts.
            m_serverPlayFab.playerData.userContracts.RemoveAt(idx);

            // Get the current rewards
            int softReward = contract.Reward;
            int premiumReward = contract.RewardVCP;

            // The ad bonus goes to soft currency when the contract pays soft, otherwise to
            // premium. Example: Reward 100 and RewardAD 50 give soft 150. Reward 0, RewardVCP 5
            // and RewardAD 2 give premium 7.
            if (contract.IsADView) {
                if(softReward > 0) {
                    softReward += contract.RewardAD;
                }else {
                    premiumReward += contract.RewardAD;
                }
            }

            // Update locally.
            m_serverPlayFab.playerData.userCurrency.AddSoftCurrency(softReward);
            m_serverPlayFab.playerData.userCurrency.AddPremiumCurrency(premiumReward);

            m_serverPlayFab.playerData.genericStatistic.UpdateDailyRewardStat(contract);
            m_serverPlayFab.playerData.genericStatistic.UpdateVCSStat(softReward);

            // Call API
            ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
                FunctionName = "CollectContract",
                FunctionParameter = new { ContractID = contract.ContractID, IsADView = contract.IsADView },
                GeneratePlayStreamEvent = true
            };

            APIRequest checkSumRequest = new APIRequest(request, (result) => {
                // Analytics record one currency only: soft when positive, otherwise hard with the
                // premium amount, even when that amount is 0.
                if (softReward > 0) {
                    RAnalytics.SourceResource(RAnalytics.Currencies.Soft, softReward, RAnalytics.ItemTypes.Contract, contract.TemplateID);
                } else {
                    RAnalytics.SourceResource(RAnalytics.Currencies.Hard, premiumReward, RAnalytics.ItemTypes.Contract, contract.TemplateID);
                }

                // The server's reply can replace contract situations and slots; see
                // HandlePlayerDataUpdate.
                HandlePlayerDataUpdate(result, successCallback);
            }, null);


            m_serverPlayFab.AddWork(checkSumRequest);

            AchievementsFunctions.CheckAchievements();

        } else {
            Debug.LogError("Contract collected not found on user contracts! " + contract.ContractID);
            successCallback.InvokeSafe();
        }
    }

    /// <summary>
    /// Credits the soft reward and VCS statistic locally before the request. The last-collect time
    /// is recorded only on success, using the server timestamp at the time of the reply.
    /// </summary>
    public void CollectDailyReward(int RewardD, Action successCallback) {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "CollectRewardDaily",
            FunctionParameter = new { SoftReward = RewardD },
            GeneratePlayStreamEvent = true
        };

        m_serverPlayFab.playerData.userCurrency.AddSoftCurrency(RewardD);
        m_serverPlayFab.playerData.genericStatistic.UpdateVCSStat(RewardD);

        APIRequest checkSumRequest = new APIRequest(request, (result) => {
            m_serverPlayFab.playerData.UpdateLastDailyCollect(m_serverPlayFab.ServerTimeStamp);
            RAnalytics.SourceResource(RAnalytics.Currencies.Soft, RewardD, RAnalytics.ItemTypes.Route, GAEvents.HubCount);
            successCallback.InvokeSafe();
        }, null);

        m_serverPlayFab.AddWork(checkSumRequest);
    }

    /// <summary>
    /// Applies a contract-collection reply. A missing or empty result leaves the dictionary empty,
    /// so neither key matches. Unlike HandleActivityEnd, this clears slotsUpdateNeeded even when
    /// nothing was returned.
    /// </summary>
    private void HandlePlayerDataUpdate(ExecuteCloudScriptResult result, Action successCallback) {
        Dictionary<string, object> jsonResult = new Dictionary<string, object>();

        if (result.FunctionResult != null) {
            string res = result.FunctionResult.ToString();

            if (!string.IsNullOrEmpty(res)) {
                jsonResult = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(res);
            }
        }

        object situation = null;
        if (jsonResult.TryGetValue("ContractSituation", out situation) && situation != null) {
            // Contract situations are set before InitContracts, since the generator rebuilds
            // contracts after them.
            m_serverPlayFab.playerData.InitContractSituations(situation.ToString());
            ContractsGenerator.Instance.InitContracts();
        }

        object slots = null;
        if (jsonResult.TryGetValue("Slots", out slots) && slots != null) {
            List<UserSlotData> userSlots = m_serverPlayFab.playerData.userSlots;

            // Non-recharging slots are cleared before the new slot data is applied, so slots the
            // reply leaves out end up empty. Recharging slots keep their local state.
            for (int i = 0; i < userSlots.Count; i++) {
                if (!userSlots[i].isRecharging) {
                    userSlots[i].Clear();
                }
            }

            m_serverPlayFab.playerData.UpdateSlots(slots.ToString());
        }

        m_serverPlayFab.playerData.slotsUpdateNeeded = false;

        successCallback.InvokeSafe();
    }

    /// <summary>
    /// Removes the contract locally and asks the generator to replace it before the request is
    /// queued, so the local change stays even if the request fails. No failure callback is given.
    /// </summary>
    public void RemoveContract(UserContractData contract, Action successCallback) {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "RemoveContract",
            FunctionParameter = new { ContractID = contract.ContractID },
            GeneratePlayStreamEvent = true
        };

        m_serverPlayFab.playerData.userContracts.Remove(contract);

        ContractsGenerator.Instance.ReplaceContract(contract);

        APIRequest checkSumRequest = new APIRequest(request, (result) => {
            successCallback.InvokeSafe();
        }, null);


        m_serverPlayFab.AddWork(checkSumRequest);
    }

    /// <summary>
    /// Subscribes to a challenge at the given rank. On success the reply's "TournamentSubscription"
    /// entry, if present, resets the local subscription.
    /// </summary>
    public void ActivateChallenge(int rank, int challengeID, Action successCallback) {
        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "ActivateChallenge",
            FunctionParameter = new { Rank = rank, ChallengeID = challengeID },
            GeneratePlayStreamEvent = true
        };

        APIRequest checkSumRequest = new APIRequest(request, (result) => {
            HandleActivateChallenge(result, successCallback);
        }, null);

        m_serverPlayFab.AddWork(checkSumRequest);
    }

    /// <summary>
    /// A null or empty result leaves the dictionary empty, so the subscription is not touched, but
    /// the callback still runs.
    /// </summary>
    private void HandleActivateChallenge(ExecuteCloudScriptResult result, Action successCallback) {
        Dictionary<string, object> jsonResult = new Dictionary<string, object>();

        if (result.FunctionResult != null) {
            string res = result.FunctionResult.ToString();

            if (!string.IsNullOrEmpty(res)) {
                jsonResult = PlayFabSimpleJson.DeserializeObject<Dictionary<string, object>>(res);
            }
        }

        object currentChallenge = null;
        if (jsonResult.TryGetValue("TournamentSubscription", out currentChallenge) && currentChallenge != null) {
            m_serverPlayFab.playerData.InitTournamentSubscription(currentChallenge.ToString());
        }

        successCallback.InvokeSafe();
    }

    /// <summary>
    /// The try cost is read before the request is queued and passed to the success handler, so the
    /// amount charged locally is the one sent to the server.
    /// </summary>
    public void StartChallengeActivity(Action successCallback) {
        UserTournamentSubscriptionData tournamentSubscription = m_serverPlayFab.playerData.userTournamentSubscriptionData;

        int challengeID = tournamentSubscription.ChallengeID;
        int tryCost = tournamentSubscription.GetCurrentTryCost();

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "StartChallengeActivity",
            FunctionParameter = new {  ChallengeID = challengeID, Cost = tryCost },
            GeneratePlayStreamEvent = true
        };

        APIRequest checkSumRequest = new APIRequest(request, (result) => {
            HandleStartChallengeActivitySuccess(result, tryCost, successCallback);
        }, null);

        m_serverPlayFab.AddWork(checkSumRequest);
    }

    /// <summary>
    /// Runs only after the server accepts the start. The tries value is read before it is
    /// incremented, so ConfirmRetry fires only when an earlier try exists. Example: the first try
    /// reads 0, sends no retry event, and leaves the count at 1.
    /// </summary>
    private void HandleStartChallengeActivitySuccess(ExecuteCloudScriptResult result, int tryCost, Action successCallback) {
        string tournamentRankID = GAEvents.GetCurrentTournamentRankID();
        string fromPopup = GAEvents.GetTournamentFromPageID();
        int tries = m_serverPlayFab.playerData.userTournamentSubscriptionData.NumberOfTries;

        RAnalytics.DesignEvents("TOURNAMENT", "Confirm", tournamentRankID, fromPopup, GAEvents.PlayerLevel);
        RAnalytics.DesignEvents("TOURNAMENT", "ActConfirm", tournamentRankID, GAEvents.GetCurrentTournamentActivityID(), tries.ToString());

        if (tries > 0) {
            RAnalytics.DesignEvents("TOURNAMENT", "ConfirmRetry", tournamentRankID, tries.ToString(), GAEvents.PlayerLevel);
        }

        // A free try (cost 0) records no sink, but the premium adjustment below still runs with 0.
        if (tryCost > 0) {
            RAnalytics.SinkResource(RAnalytics.Currencies.Hard, tryCost, RAnalytics.ItemTypes.Tournament, tournamentRankID);
        }

        m_serverPlayFab.playerData.AddPremiumCurrency(-tryCost);
        m_serverPlayFab.playerData.userTournamentSubscriptionData.NumberOfTries++;

        successCallback.InvokeSafe();
    }

    /// <summary>
    /// Sends the score with the subscription's challenge ID and version. The raw CloudScript result
    /// goes to the caller, and local state is not changed here.
    /// </summary>
    public void EndChallengeActivity(int score, Action<ExecuteCloudScriptResult> successCallback) {
        UserTournamentSubscriptionData tournamentSubscription = m_serverPlayFab.playerData.userTournamentSubscriptionData;

        int challengeID = tournamentSubscription.ChallengeID;

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "EndChallengeActivity",
            FunctionParameter = new {  ChallengeID = challengeID, Version = tournamentSubscription.Version, Score = score },
            GeneratePlayStreamEvent = true
        };

        APIRequest checkSumRequest = new APIRequest(request, successCallback, null);

        m_serverPlayFab.AddWork(checkSumRequest);
    }

    /// <summary>
    /// The subscription is marked collected right after the request is queued, before the server
    /// answers, so it stays collected locally even if the request fails.
    /// </summary>
    public void CollectChallenge(int vcsReward, int fpsReward, int vcpReward, bool expired, Action successCallback) {
        UserTournamentSubscriptionData tournamentSubscription = m_serverPlayFab.playerData.userTournamentSubscriptionData;

        int challengeID = tournamentSubscription.ChallengeID;

        ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest {
            FunctionName = "CollectChallenge",
            FunctionParameter = new {  ChallengeID = challengeID, Version = tournamentSubscription.Version, VcsRewardAmount = vcsReward, FpsRewardAmount = fpsReward, VcpRewardAmount = vcpReward, Expired = expired },
            GeneratePlayStreamEvent = true
        };

        APIRequest checkSumRequest = new APIRequest(request, (result) => {
            HandleChallengeCollectSuccess(result, vcsReward, fpsReward, vcpReward, successCallback);
        } ,null);

        m_serverPlayFab.AddWork(checkSumRequest);
        tournamentSubscription.SetCollected();
    }

    /// <summary>
    /// The reward amounts are passed in but not applied here. The current challenge is refreshed
    /// from the server, and the caller's callback is handed on to that refresh.
    /// </summary>
    private void HandleChallengeCollectSuccess(ExecuteCloudScriptResult result, int vcsReward, int fpsReward, int vcpReward, Action successCallback
    ) {
        m_serverPlayFab.RefreshCurrentChallenge(successCallback);
    }
}
