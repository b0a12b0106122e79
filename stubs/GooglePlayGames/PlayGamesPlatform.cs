// Stand-in for Google Play Games' PlayGamesPlatform (sign-in service not available here): a platform that is never signed in.
using GooglePlayGames.BasicApi;
using System;

namespace GooglePlayGames {
    public class PlayGamesPlatform {
        private static PlayGamesPlatform instance;
        private static PlayGamesClientConfiguration configuration;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance {
            get {
                if (instance == null) {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration config) {
            configuration = config;
        }

        public static PlayGamesPlatform Activate() {
            return Instance;
        }

        /// <summary>
        /// There is no sign-in service here, so sign-in always fails.
        /// </summary>
        public void Authenticate(Action<bool> callback) {
            Log("Authenticate: no sign-in service on this machine.");
            if (callback != null) {
                callback(false);
            }
        }

        /// <summary>
        /// Null: a player who is not signed in has no access token.
        /// </summary>
        public string GetAccessToken() {
            return null;
        }

        public void GetServerAuthCode(Action<CommonStatusCodes, string> callback) {
            if (callback != null) {
                callback(CommonStatusCodes.SignInRequired, null);
            }
        }

        private static void Log(string message) {
            if (DebugLogEnabled) {
                UnityEngine.Debug.Log("[PlayGamesPlatform] " + message);
            }
        }
    }
}
