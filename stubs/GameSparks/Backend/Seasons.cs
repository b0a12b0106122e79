// Stand-in for the game's cloud backend scripts of the ladder seasons (GameSparks cloud code not available here): season info and the trophies leaderboard.
using Newtonsoft.Json.Linq;
using System;

namespace GameSparks.Backend {
    /// <summary>
    /// A season runs SeasonDays from its start, then its leaderboard stays as it ended for BreakDays;
    /// the next season starts at the first request after that, with an empty leaderboard. The first
    /// season starts at the first request. State: "season": { start, end }, and the leaderboard
    /// "TrophiesLeaderboard" in "leaderboards": one entry per player { userId, userName, trophies },
    /// best first.
    /// </summary>
    internal static class Seasons {
        public const string Leaderboard = "TrophiesLeaderboard";
        private const int SeasonDays = 7;
        private const int BreakDays = 1;

        /// <summary>
        /// nextTriggeringTime: the season's end while it runs, else the earliest start of the next.
        /// </summary>
        public static JObject Info() {
            DateTime end = Clock.Time((string)Current()["end"]);
            bool running = DateTime.Now < end;
            return EventAnswer.Result(new JObject {
                ["isRunning"] = running,
                ["nextTriggeringTime"] = Clock.Stamp(running ? end : end.AddDays(BreakDays))
            });
        }

        /// <summary>
        /// The player's entry takes the posted trophies and the profile's name; refused after the
        /// season's end.
        /// </summary>
        public static JObject UpdateScore(JObject player, JObject request) {
            int? trophies = (int?)request["trophies"];
            if (trophies == null) {
                return EventAnswer.Refused("trophies", "REQUIRED");
            }
            if (DateTime.Now >= Clock.Time((string)Current()["end"])) {
                return EventAnswer.Refused("season", "ENDED");
            }
            string userId = ((JProperty)player.Parent).Name;
            JArray board = (JArray)BackendStore.State["leaderboards"][Leaderboard];
            foreach (JToken entry in board) {
                if ((string)entry["userId"] == userId) {
                    entry.Remove();
                    break;
                }
            }
            int place = 0;
            while (place < board.Count && (int)board[place]["trophies"] >= trophies.Value) {
                place++;
            }
            board.Insert(place, new JObject {
                ["userId"] = userId,
                ["userName"] = (string)player["profile"]?["username"],
                ["trophies"] = trophies.Value
            });
            BackendStore.Save();
            return EventAnswer.Result(new JObject { ["rank"] = place + 1 });
        }

        private static JObject Current() {
            JObject state = BackendStore.State;
            JObject season = state["season"] as JObject;
            DateTime now = DateTime.Now;
            if (season == null || now >= Clock.Time((string)season["end"]).AddDays(BreakDays)) {
                season = new JObject { ["start"] = Clock.Stamp(now), ["end"] = Clock.Stamp(now.AddDays(SeasonDays)) };
                state["season"] = season;
                state["leaderboards"][Leaderboard] = new JArray();
                BackendStore.Save();
            }
            return season;
        }
    }
}
