// Stand-in for the SimpleJson library (not available here): hands typed (de)serialization on to Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace SimpleJson {
    public static class SimpleJson {
        // Strings stay strings (no date guessing); values typed as object become JsonObject,
        // JsonArray or plain numbers, strings and bools.
        private static readonly JsonSerializerSettings defaultSettings = new JsonSerializerSettings {
            DateParseHandling = DateParseHandling.None,
            Converters = { new UntypedValueConverter() }
        };

        public static T DeserializeObject<T>(string json) {
            return JsonConvert.DeserializeObject<T>(json, defaultSettings);
        }

        public static T DeserializeObject<T>(string json, IJsonSerializerStrategy jsonSerializerStrategy) {
            return JsonConvert.DeserializeObject<T>(json, SettingsOf(jsonSerializerStrategy));
        }

        /// <summary>
        /// Parses JSON into untyped values: JsonObject, JsonArray, long, double, string, bool or null.
        /// </summary>
        public static object DeserializeObject(string json) {
            using (var reader = new JsonTextReader(new StringReader(json))) {
                reader.DateParseHandling = DateParseHandling.None;
                return UntypedValueConverter.ToUntyped(JToken.ReadFrom(reader));
            }
        }

        /// <summary>
        /// A null strategy uses the default mapping.
        /// </summary>
        public static string SerializeObject(object json, IJsonSerializerStrategy jsonSerializerStrategy) {
            return JsonConvert.SerializeObject(json, SettingsOf(jsonSerializerStrategy));
        }

        private static JsonSerializerSettings SettingsOf(IJsonSerializerStrategy strategy) {
            if (strategy == null || strategy.SerializerSettings == null) {
                return defaultSettings;
            }
            return strategy.SerializerSettings;
        }
    }
}
