/*
 * Forwards each backend request, unchanged, to a single shared IBackendAPI, which is a
 * GameSparksAPI. No method returns a value: results come back through the result callback and
 * failures through the error callback, which receives a string. Every method passes its request
 * and both callbacks straight through, so behaviour such as retries or threading rests entirely
 * with that implementation.
 */
using System;
using Zaltavik;

/// <summary>
/// The backend the game talks to: every call is handed to GameSparksAPI, which answers through the
/// given callbacks.
/// </summary>
public static class BackendAPIWrapper
{
    /// <summary>
    /// Built by the static initializer when the class is first used, so all callers share one
    /// instance for the life of the program.
    /// </summary>
    private static readonly IBackendAPI api = new GameSparksAPI();

    public static void Initialize()
    {
        api.Initialize();
    }

    /// <summary>
    /// Leaving errorCallback out passes null through to the implementation. The same holds for
    /// every method below.
    /// </summary>
    public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<string> errorCallback = null)
    {
        api.LoginWithCustomID(request, resultCallback, errorCallback);
    }

    public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<string> errorCallback = null)
    {
        api.GetUserData(request, resultCallback, errorCallback);
    }

    public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<string> errorCallback = null)
    {
        api.UpdateUserData(request, resultCallback, errorCallback);
    }

    public static void CollectLuckyBox(CollectLuckyBoxRequest request, Action<CollectLuckyBoxResult> resultCallback, Action<string> errorCallback = null)
    {
        api.CollectLuckyBox(request, resultCallback, errorCallback);
    }

    public static void OpenLuckyBox(OpenLuckyBoxRequest request, Action<OpenLuckyBoxResult> resultCallback, Action<string> errorCallback = null)
    {
        api.OpenLuckyBox(request, resultCallback, errorCallback);
    }

    public static void GetLuckyBoxStatus(GetLuckyBoxStatusRequest request, Action<GetLuckyBoxStatusResult> resultCallback, Action<string> errorCallback = null)
    {
        api.GetLuckyBoxStatus(request, resultCallback, errorCallback);
    }

    public static void PostMatchResult(PostMatchResultRequest request, Action<PostMatchResultResult> resultCallback, Action<string> errorCallback = null)
    {
        api.PostMatchResult(request, resultCallback, errorCallback);
    }

    public static void PostLeaderboardScore(PostLeaderboardScoreRequest request, Action<PostLeaderboardScoreResult> resultCallback, Action<string> errorCallback = null)
    {
        api.PostLeaderboardScore(request, resultCallback, errorCallback);
    }

    public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<string> errorCallback = null)
    {
        api.GetLeaderboard(request, resultCallback, errorCallback);
    }

    /// <summary>
    /// Unlike the other calls, its result callback is a plain Action with no result object, so
    /// success carries no data.
    /// </summary>
    public static void PostHeartbeat(PostHeartbeatRequest request, Action resultCallback, Action<string> errorCallback = null)
    {
        api.PostHeartbeat(request, resultCallback, errorCallback);
    }
}
