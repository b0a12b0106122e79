/*
 * Sends backend client requests by handing each to AlmeliaAPI.MakeApiCall with a fixed relative
 * route, the request object and the caller's callbacks. Initialize stores the base address in the
 * static AlmeliaAPISettings. Only login runs without authentication; the user-data calls and
 * TestError send with the login session.
 */
using System;
using UnityEngine;

namespace Zaltavik {
    public class AlmeliaClientAPI : IBackendAPI {

        public AlmeliaClientAPI() { }

        /// <summary>
        /// Sets a static value, so it affects every instance and any other reader of
        /// AlmeliaAPISettings.
        /// </summary>
        public void Initialize() {

            AlmeliaAPISettings.BaseUrl = "https://intranet.backend.example:3100";
        }

        /// <summary>
        /// Results arrive only through the callbacks; errorCallback may be omitted and is then
        /// passed on as null.
        /// </summary>
        public void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback,
            Action<string> errorCallback = null) {
            // The request's customID is overwritten below with this device's unique identifier, so
            // one device always logs in under one ID.
            const string url = "/Client/LoginWithCustomID";

            // set defaults:
            request.customID = SystemInfo.deviceUniqueIdentifier;

            // AuthType.None because no login session exists before this call.
            AlmeliaAPI.MakeApiCall(url, request, AlmeliaAPI.AuthType.None, resultCallback, errorCallback);
        }

        public void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<string> errorCallback = null) {
            const string url = "/Client/GetUserData";
            AlmeliaAPI.MakeApiCall(url, request, AlmeliaAPI.AuthType.LoginSession, resultCallback, errorCallback);
        }

        public void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<string> errorCallback = null) {
            const string url = "/Client/UpdateUserData";
            AlmeliaAPI.MakeApiCall(url, request, AlmeliaAPI.AuthType.LoginSession, resultCallback, errorCallback);
        }

        public void CollectLuckyBox(CollectLuckyBoxRequest request, Action<CollectLuckyBoxResult> resultCallback,
            Action<string> errorCallback = null) {


        }

        public void OpenLuckyBox(OpenLuckyBoxRequest request, Action<OpenLuckyBoxResult> resultCallback,
            Action<string> errorCallback = null) {


        }

        public void GetLuckyBoxStatus(GetLuckyBoxStatusRequest request, Action<GetLuckyBoxStatusResult> resultCallback,
            Action<string> errorCallback = null) {
        }

        public void PostMatchResult(PostMatchResultRequest request, Action<PostMatchResultResult> resultCallback, Action<string> errorCallback = null) {
        }

        public void PostLeaderboardScore(PostLeaderboardScoreRequest request,
            Action<PostLeaderboardScoreResult> resultCallback, Action<string> errorCallback = null) {
        }

        public void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback,
            Action<string> errorCallback = null) {
        }

        public void PostHeartbeat(PostHeartbeatRequest request, Action resultCallback,
            Action<string> errorCallback = null) {
        }

        /// <summary>
        /// Reuses the session-authenticated path of the user-data calls with its own route.
        /// </summary>
        public void TestError(TestErrorRequest request, Action<TestErrorResult> resultCallback, Action<string> errorCallback = null) {
            const string url = "/Client/TestError";
            AlmeliaAPI.MakeApiCall(url, request, AlmeliaAPI.AuthType.LoginSession, resultCallback, errorCallback);
        }
    }
}
