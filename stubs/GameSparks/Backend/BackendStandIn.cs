// Stand-in for the game's cloud backend scripts (GameSparks cloud code not available here): answers the client's requests in-process.
using Newtonsoft.Json.Linq;
using System;

namespace GameSparks.Backend {
    /// <summary>
    /// Every answer is computed from the request and the stored state (BackendStore), under its lock. Like the
    /// client SDK, this process has one session: the player of the last device authentication.
    /// An answer holds either "error" (an object naming what went wrong) or the result fields.
    /// </summary>
    internal static class BackendStandIn {
        private static string sessionPlayerId;

        public static JObject Answer(JObject request) {
            using IDisposable held = BackendStore.Lock();
            string requestClass = (string)request["@class"];
            if (requestClass == ".DeviceAuthenticationRequest") {
                return DeviceAuthentication(request);
            }

            JObject player = sessionPlayerId == null ? null : BackendStore.Players[sessionPlayerId] as JObject;
            if (player == null) {
                return Error("authentication", "NOTAUTHORIZED");
            }

            switch (requestClass) {
                case ".AccountDetailsRequest":
                    return AccountDetails(player);
                case ".LogEventRequest":
                    return LogEvent(player, request);
                case ".LeaderboardDataRequest":
                    return LeaderboardData(request);
                default:
                    return Error("@class", "UNKNOWN");
            }
        }

        /// <summary>
        /// One account per device id: a new device id creates an account (newPlayer true).
        /// </summary>
        private static JObject DeviceAuthentication(JObject request) {
            string deviceId = (string)request["deviceId"];
            if (string.IsNullOrEmpty(deviceId)) {
                return Error("deviceId", "REQUIRED");
            }

            string playerId = null;
            foreach (var entry in BackendStore.Players) {
                if ((string)entry.Value["deviceId"] == deviceId) {
                    playerId = entry.Key;
                    break;
                }
            }

            bool newPlayer = playerId == null;
            if (newPlayer) {
                playerId = Guid.NewGuid().ToString("N");
                BackendStore.Players[playerId] = new JObject { ["deviceId"] = deviceId };
                BackendStore.Save();
            }

            sessionPlayerId = playerId;
            return new JObject {
                ["@class"] = ".AuthenticationResponse",
                ["authToken"] = Guid.NewGuid().ToString("N"),
                ["userId"] = playerId,
                ["newPlayer"] = newPlayer
            };
        }

        /// <summary>
        /// scriptData.custom is the stored profile; it is absent while the account has none.
        /// </summary>
        private static JObject AccountDetails(JObject player) {
            var scriptData = new JObject();
            if (player["profile"] != null) {
                scriptData["custom"] = player["profile"].DeepClone();
            }
            return new JObject {
                ["@class"] = ".AccountDetailsResponse",
                ["userId"] = sessionPlayerId,
                ["scriptData"] = scriptData
            };
        }

        private static JObject LogEvent(JObject player, JObject request) {
            var scriptData = new JObject();
            switch ((string)request["eventKey"]) {
                case "CC_CreateNewUser":
                    // A starting profile for an account that has none; a stored one is kept.
                    if (player["profile"] == null) {
                        player["profile"] = StartingProfile.Build();
                        BackendStore.Save();
                    }
                    break;
                case "CC_UpdateUserData":
                    JObject userData = request["userData"] as JObject;
                    if (userData == null) {
                        return Error("userData", "REQUIRED");
                    }
                    player["profile"] = userData;
                    BackendStore.Save();
                    break;
                case "CC_Heartbeat":
                    player["lastHeartbeat"] = DateTime.UtcNow.ToString("o");
                    BackendStore.Save();
                    break;
                case "CC_GetLuckyBoxStatus":
                    return ScriptData(LuckyBoxes.Status(player));
                case "CC_CollectLuckyBox":
                    return ScriptData(LuckyBoxes.Collect(player, request));
                case "CC_OpenLuckyBox":
                    return ScriptData(LuckyBoxes.Open(player, request));
                case "CC_UpdateMatchResult":
                    return ScriptData(MatchResults.Update(player, request));
                case "CC_GetSeasonInfo":
                    return ScriptData(Seasons.Info());
                case "CC_UpdateLeaderboardScore":
                    return ScriptData(Seasons.UpdateScore(player, request));
                case "CC_UpdateDataTable":
                    return ScriptData(UpdateDataTable(request));
                default:
                    return Error("eventKey", "INVALID");
            }
            return new JObject {
                ["@class"] = ".LogEventResponse",
                ["scriptData"] = scriptData
            };
        }

        /// <summary>
        /// An event script's answer (EventAnswer): an error as it is, else the response's script data.
        /// </summary>
        private static JObject ScriptData(JObject answer) {
            if (answer["error"] != null) {
                return answer;
            }
            return new JObject {
                ["@class"] = ".LogEventResponse",
                ["scriptData"] = answer
            };
        }

        /// <summary>
        /// The data tool's upload: "data" (a sheet as JSON text) is stored in the state's
        /// "dataTables" under "tableName", replacing the table stored before.
        /// </summary>
        private static JObject UpdateDataTable(JObject request) {
            string tableName = (string)request["tableName"];
            if (string.IsNullOrEmpty(tableName)) {
                return EventAnswer.Refused("tableName", "REQUIRED");
            }
            JToken table;
            try {
                table = JsonText.Parse((string)request["data"] ?? "");
            } catch (Newtonsoft.Json.JsonReaderException) {
                return EventAnswer.Refused("data", "INVALID");
            }
            JObject state = BackendStore.State;
            if (state["dataTables"] == null) {
                state["dataTables"] = new JObject();
            }
            state["dataTables"][tableName] = table;
            BackendStore.Save();
            return new JObject();
        }

        /// <summary>
        /// The stored leaderboard lists its entries best first; the answer takes the first
        /// entryCount of them and numbers them from rank 1.
        /// </summary>
        private static JObject LeaderboardData(JObject request) {
            string shortCode = (string)request["leaderboardShortCode"];
            JArray board = shortCode == null ? null : BackendStore.State["leaderboards"][shortCode] as JArray;
            if (board == null) {
                return Error("leaderboardShortCode", "INVALID");
            }

            long count = (long?)request["entryCount"] ?? board.Count;
            var entries = new JArray();
            for (int i = 0; i < board.Count && i < count; i++) {
                JObject entry = (JObject)board[i].DeepClone();
                entry["rank"] = i + 1;
                entries.Add(entry);
            }
            return new JObject {
                ["@class"] = ".LeaderboardDataResponse",
                ["leaderboardShortCode"] = shortCode,
                ["data"] = entries
            };
        }

        private static JObject Error(string field, string reason) {
            return new JObject { ["error"] = new JObject { [field] = reason } };
        }
    }
}
