// Stand-in for GameSparks' GSData (GameSparks SDK not available here): read access to a JSON object sent by the backend.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core {
    public class GSData {
        protected readonly JObject data;

        internal GSData(JObject data) {
            this.data = data;
        }

        /// <summary>
        /// The whole object as JSON text.
        /// </summary>
        public string JSON {
            get { return data.ToString(Formatting.None); }
        }

        /// <summary>
        /// The object under key, or null when key holds none.
        /// </summary>
        public GSData GetGSData(string key) {
            JObject child = data[key] as JObject;
            return child == null ? null : new GSData(child);
        }

        /// <summary>
        /// The number under key, or null when key holds none.
        /// </summary>
        public long? GetNumberValue(string key) {
            JToken token = data[key];
            if (token == null || (token.Type != JTokenType.Integer && token.Type != JTokenType.Float)) {
                return null;
            }
            return (long)token;
        }
    }
}
