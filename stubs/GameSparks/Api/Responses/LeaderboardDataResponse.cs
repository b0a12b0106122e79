// Stand-in for GameSparks' LeaderboardDataResponse (GameSparks SDK not available here): the requested entries of a leaderboard, best first.
using GameSparks.Core;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace GameSparks.Api.Responses {
    public class LeaderboardDataResponse : GSTypedResponse {
        internal LeaderboardDataResponse(JObject data) : base(data) {
        }

        /// <summary>
        /// Null when the answer has no entries list (for example on an error).
        /// </summary>
        public List<_LeaderboardData> Data {
            get {
                JArray entries = data["data"] as JArray;
                if (entries == null) {
                    return null;
                }
                var list = new List<_LeaderboardData>();
                foreach (JToken entry in entries) {
                    list.Add(new _LeaderboardData((JObject)entry));
                }
                return list;
            }
        }

        /// <summary>
        /// One leaderboard entry: the player's name, rank and score fields.
        /// </summary>
        public class _LeaderboardData : GSData {
            internal _LeaderboardData(JObject data) : base(data) {
            }

            public string UserName {
                get { return (string)data["userName"]; }
            }

            public long? Rank {
                get { return (long?)data["rank"]; }
            }
        }
    }
}
