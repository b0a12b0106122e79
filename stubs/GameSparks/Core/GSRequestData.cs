// Stand-in for GameSparks' GSRequestData (GameSparks SDK not available here): the fields of a request, by name.
using GameSparks.Backend;
using System.Collections.Generic;

namespace GameSparks.Core {
    public class GSRequestData : Dictionary<string, object> {
        /// <summary>
        /// Stores under key the value that the JSON text stands for (object, array or plain value).
        /// </summary>
        public void AddJSONStringAsObject(string key, string json) {
            this[key] = JsonText.Parse(json);
        }
    }
}
