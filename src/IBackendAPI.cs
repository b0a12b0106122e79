/*
 * Declares the backend contract: Initialize, login by custom id, user data read and update, lucky
 * box collect, open and status, match results, leaderboard post and read, and heartbeat. Each call
 * takes a request object and reports success through a typed result callback.
 */
using Zaltavik;
using System;

interface IBackendAPI
{
    void Initialize();

    /// <summary>
    /// The error callback defaults to null, so callers may omit it and implementations can receive
    /// null.
    /// </summary>
    void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<string> errorCallback = null);
    void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<string> errorCallback = null);
    void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<string> errorCallback = null);

    void CollectLuckyBox(CollectLuckyBoxRequest request, Action<CollectLuckyBoxResult> resultCallback, Action<string> errorCallback = null);
    void OpenLuckyBox(OpenLuckyBoxRequest request, Action<OpenLuckyBoxResult> resultCallback, Action<string> errorCallback = null);
    void GetLuckyBoxStatus(GetLuckyBoxStatusRequest request, Action<GetLuckyBoxStatusResult> resultCallback, Action<string> errorCallback = null);

    void PostMatchResult(PostMatchResultRequest request, Action<PostMatchResultResult> resultCallback, Action<string> errorCallback = null);
    void PostLeaderboardScore(PostLeaderboardScoreRequest request, Action<PostLeaderboardScoreResult> resultCallback, Action<string> errorCallback = null);
    void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<string> errorCallback = null);

    /// <summary>
    /// Unlike the other calls, success here carries no result object, only a parameterless
    /// callback.
    /// </summary>
    void PostHeartbeat(PostHeartbeatRequest request, Action resultCallback, Action<string> errorCallback = null);
}
