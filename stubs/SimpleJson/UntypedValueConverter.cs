// Stand-in for SimpleJson's untyped values (SimpleJson not available here): turns JSON read into an object-typed place into JsonObject/JsonArray/primitives.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace SimpleJson {
    /// <summary>
    /// Reads JSON into object-typed places, recursively, as JsonObject, JsonArray, null or the
    /// token's primitive value; with CanWrite false, Newtonsoft.Json writes such values without
    /// this converter.
    /// </summary>
    internal class UntypedValueConverter : JsonConverter {
        public override bool CanConvert(Type objectType) {
            return objectType == typeof(object);
        }

        public override bool CanWrite {
            get { return false; }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            return ToUntyped(JToken.ReadFrom(reader));
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            throw new NotSupportedException();
        }

        internal static object ToUntyped(JToken token) {
            switch (token.Type) {
                case JTokenType.Object:
                    var obj = new JsonObject();
                    foreach (JProperty property in ((JObject)token).Properties()) {
                        obj[property.Name] = ToUntyped(property.Value);
                    }
                    return obj;
                case JTokenType.Array:
                    var array = new JsonArray();
                    foreach (JToken item in (JArray)token) {
                        array.Add(ToUntyped(item));
                    }
                    return array;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
