// Stand-in for GameSparks' typed response base (GameSparks SDK not available here): the backend's answer to one request.
using GameSparks.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Api.Responses {
    public abstract class GSTypedResponse {
        protected readonly JObject data;

        internal GSTypedResponse(JObject data) {
            this.data = data;
        }

        public bool HasErrors {
            get { return data["error"] != null; }
        }

        /// <summary>
        /// What went wrong, field by field; null when the request succeeded.
        /// </summary>
        public GSData Errors {
            get { return ObjectAt("error"); }
        }

        /// <summary>
        /// The data the backend scripts attached to the answer; null when they attached none.
        /// </summary>
        public GSData ScriptData {
            get { return ObjectAt("scriptData"); }
        }

        private GSData ObjectAt(string key) {
            JObject obj = data[key] as JObject;
            return obj == null ? null : new GSData(obj);
        }

        public override string ToString() {
            return data.ToString(Formatting.None);
        }
    }
}
