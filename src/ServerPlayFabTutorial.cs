using System;
using System.Collections.Generic;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using static CJM.CommonJobs;

/// <summary>
/// The local session the tutorial runs on, before the player has an account. The game tables come
/// from the title data; the player starts with empty data, and CloudScript calls are answered here
/// with an empty result on the next frame. Once the tutorial is completed, the next call creates the
/// account (ApplicationContext.TutorialCompletedLogin) and is sent to the new live session.
/// </summary>
public class ServerPlayFabTutorial : ServerPlayFab
{
    private const string TUTORIAL_DISPLAY_NAME = "Guest";

    private bool m_accountRequested;
    private bool m_disposed;
    private readonly List<APIRequest> m_waitingForAccount = new List<APIRequest>();

    public ServerPlayFabTutorial() : base()
    {
        this.isTutorial = true;

        licenseAPI = new LicenseAPI(this);
        flightActivityAPI = new FlightActivityAPI(this);
        playerUtilsAPI = new PlayerUtilsAPI(this);
    }

    public override void Initialize()
    {
        RConsole.Log("ServerPlayFabTutorial.Initialize", DebugTags.DEBUG_PLAYFAB);
        isInitialized = false;

        serverLoginTimeStamp = DateTime.UtcNow.ToTimeStamp();
        SetRealTimeSinceStartupOffset(-Time.realtimeSinceStartup);

        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest(), (result) =>
        {
            if (m_disposed)
            {
                return;
            }

            try
            {
                datasets = new Datasets();
                datasets.Init(result.Data ?? new Dictionary<string, string>());
                playerData = new PlayerData(TUTORIAL_DISPLAY_NAME, string.Empty, datasets);
                ServerPlayFabGame.InitPlayerData(playerData, null, null, null);
            }
            catch (Exception e)
            {
                PlayFabError error = new PlayFabError();
                error.ErrorMessage = "Unable to build the tutorial session: " + e.Message;
                RConsole.Log(error.ErrorMessage, DebugTags.DEBUG_PLAYFAB);
                ServerPlayFab.InitializationFailed.InvokeSafe(error);
                return;
            }

            isInitialized = true;
            ServerPlayFab.InitializationSuccess.InvokeSafe();
        }, (error) =>
        {
            RConsole.Log("ServerPlayFabTutorial title data failed: " + error.GenerateErrorReport(), DebugTags.DEBUG_PLAYFAB);
            ServerPlayFab.InitializationFailed.InvokeSafe(error);
        });
    }

    /// <summary>
    /// There is no tournament in the tutorial.
    /// </summary>
    public override void RefreshCurrentChallenge(Action onRefreshCompleted)
    {
        NextFrameExecutionJob.Start(() => onRefreshCompleted.InvokeSafe());
    }

    public override void AddWork(APIRequest request)
    {
        if (request == null || m_disposed)
        {
            return;
        }

        if (!isTutorialCompleted)
        {
            // The tutorial keeps its progress locally; the call succeeds with an empty result, which
            // the handlers that read one take as nothing to apply.
            NextFrameExecutionJob.Start(() =>
            {
                if (!m_disposed)
                {
                    request.Succeed(new ExecuteCloudScriptResult { FunctionName = request.FunctionName, FunctionResult = string.Empty });
                }
            });
            return;
        }

        if (!m_accountRequested)
        {
            // The first call after the tutorial creates the account; the request is sent by the new
            // session once it is initialized.
            m_accountRequested = true;
            ServerPlayFab.InitializationSuccess += ForwardWaitingRequests;
            ApplicationContext.current.TutorialCompletedLogin(request, null, (error) =>
            {
                m_accountRequested = false;
                ServerPlayFab.InitializationSuccess -= ForwardWaitingRequests;
                request.Fail(error);
                FailWaitingRequests(error);
            });
        }
        else
        {
            m_waitingForAccount.Add(request);
        }
    }

    public override string getUserPlayFabId()
    {
        return string.Empty;
    }

    public override string getUserSocialAccountId()
    {
        return string.Empty;
    }

    public override void Dispose()
    {
        m_disposed = true;
        m_waitingForAccount.Clear();
        ServerPlayFab.InitializationSuccess -= ForwardWaitingRequests;
        if (playerData != null)
        {
            base.Dispose();
        }
    }

    private void ForwardWaitingRequests()
    {
        ServerPlayFab.InitializationSuccess -= ForwardWaitingRequests;
        ServerPlayFab current = ApplicationContext.current != null ? ApplicationContext.current.serverPlayFab : null;
        List<APIRequest> waiting = new List<APIRequest>(m_waitingForAccount);
        m_waitingForAccount.Clear();
        for (int i = 0; i < waiting.Count; i++)
        {
            if (current != null && current != this)
            {
                current.AddWork(waiting[i]);
            }
        }
    }

    private void FailWaitingRequests(PlayFabError error)
    {
        List<APIRequest> waiting = new List<APIRequest>(m_waitingForAccount);
        m_waitingForAccount.Clear();
        for (int i = 0; i < waiting.Count; i++)
        {
            waiting[i].Fail(error);
        }
    }
}
