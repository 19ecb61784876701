using System;
using PlayFab;
using PlayFab.ClientModels;

/// <summary>
/// One CloudScript call waiting in a server's work queue: the request and the callbacks its result
/// or error is handed to. Either callback may be null.
/// </summary>
public class APIRequest
{
    private readonly ExecuteCloudScriptRequest m_request;
    private readonly Action<ExecuteCloudScriptResult> m_successCallback;
    private readonly Action<PlayFabError> m_failureCallback;

    public APIRequest(ExecuteCloudScriptRequest request, Action<ExecuteCloudScriptResult> successCallback, Action<PlayFabError> failureCallback)
    {
        m_request = request;
        m_successCallback = successCallback;
        m_failureCallback = failureCallback;
    }

    public ExecuteCloudScriptRequest Request { get { return m_request; } }

    public string FunctionName { get { return m_request != null ? m_request.FunctionName : string.Empty; } }

    /// <summary>
    /// The result goes to the caller as it is; callers check result.Error themselves.
    /// </summary>
    public void Succeed(ExecuteCloudScriptResult result)
    {
        m_successCallback.InvokeSafe(result);
    }

    public void Fail(PlayFabError error)
    {
        m_failureCallback.InvokeSafe(error);
    }
}
