/*
 * Serializes through Json and GameDataLoader: deserializing parses to a Dictionary and maps it
 * onto T, and the strategy arguments are ignored.
 */
using System.Collections.Generic;
using Zaltavik;

namespace Zaltavik {
    public class MiniJsonInstance : ISerializer {
        public T DeserializeObject<T>(string json) where T : new() {
            var parsed = Json.Deserialize(json);
            // A non-object JSON root makes this null.
            var dict = parsed as Dictionary<string, object>;
            return GameDataLoader.DictionaryToObject<T>(dict);
        }
        
        public T DeserializeObject<T>(string json, object jsonSerializerStrategy) where T : new()
        {
            return DeserializeObject<T>(json);
        }

        public string SerializeObject(object json) {
            var type = json.GetType();
            // Generic objects such as a List or Dictionary go to Json directly; other objects are
            // first flattened to a dictionary.
            if (type.IsGenericType) {
                return Json.Serialize(json);
            } else {
                Dictionary<string, object> dict = GameDataLoader.ObjectToDictionary(json);
                return Json.Serialize(dict);
            }
        }

        public string SerializeObject(object json, object jsonSerializerStrategy) {
            return SerializeObject(json);
        }
    }
}
