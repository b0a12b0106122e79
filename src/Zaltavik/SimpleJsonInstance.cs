/*
 * Forwards every call to the static SimpleJson methods, casting the untyped strategy argument to
 * IJsonSerializerStrategy.
 */
using SimpleJson;
using Zaltavik;

namespace Zaltavik {
    public class SimpleJsonInstance : ISerializer {
        public T DeserializeObject<T>(string json) where T : new() {
            return SimpleJson.SimpleJson.DeserializeObject<T>(json);
        }

        public T DeserializeObject<T>(string json, object jsonSerializerStrategy) where T : new() {
            // A non-null strategy of another type throws InvalidCastException; null passes
            // through.
            return SimpleJson.SimpleJson.DeserializeObject<T>(json, (IJsonSerializerStrategy)jsonSerializerStrategy);
        }

        public object DeserializeObject(string json) {
            // Returns SimpleJson's untyped result for callers with no target type.
            return SimpleJson.SimpleJson.DeserializeObject(json);
        }

        public string SerializeObject(object json) {
            // Same as the overload below with a null strategy.
            return SimpleJson.SimpleJson.SerializeObject(json, null);
        }

        public string SerializeObject(object json, object jsonSerializerStrategy) {
            return SimpleJson.SimpleJson.SerializeObject(json, (IJsonSerializerStrategy)jsonSerializerStrategy);
        }
    }
}
