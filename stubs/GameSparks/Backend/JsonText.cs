// Stand-in helper for the game's cloud backend (GameSparks cloud not available here): parses JSON text keeping strings as written.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace GameSparks.Backend {
    internal static class JsonText {
        /// <summary>
        /// Date-like strings stay strings, so stored texts (timers, times) come back unchanged.
        /// </summary>
        public static JToken Parse(string json) {
            using (var reader = new JsonTextReader(new StringReader(json))) {
                reader.DateParseHandling = DateParseHandling.None;
                return JToken.ReadFrom(reader);
            }
        }
    }
}
