// Stand-in for the MiniJSON library (not available here): hands untyped JSON on to Newtonsoft.Json through SimpleJson's stand-in.
using Newtonsoft.Json;

namespace Zaltavik {
    /// <summary>
    /// Deserialize gives Dictionary&lt;string, object&gt; (objects), List&lt;object&gt; (arrays), string, long
    /// (whole numbers), double, bool or null; strings are never read as dates; zero characters after the
    /// text (what is left of a fixed-size read buffer) are ignored; text that is not JSON gives null.
    /// </summary>
    public static class Json {
        public static object Deserialize(string json) {
            try {
                return json == null ? null : SimpleJson.SimpleJson.DeserializeObject(json.TrimEnd('\0'));
            } catch (JsonReaderException) {
                return null;
            }
        }

        public static string Serialize(object obj) {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
