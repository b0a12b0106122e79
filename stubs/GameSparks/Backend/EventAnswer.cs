// Stand-in helper for the game's cloud backend scripts (GameSparks cloud code not available here): what an event script answers.
using Newtonsoft.Json.Linq;

namespace GameSparks.Backend {
    /// <summary>
    /// An event answers either script data holding its "result", or an error naming what was refused.
    /// </summary>
    internal static class EventAnswer {
        public static JObject Result(JToken result) {
            return new JObject { ["result"] = result };
        }

        public static JObject Refused(string field, string reason) {
            return new JObject { ["error"] = new JObject { [field] = reason } };
        }
    }
}
