// Stand-in helper for the game's cloud backend scripts (GameSparks cloud code not available here): reads the game's data tables.
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace GameSparks.Backend {
    /// <summary>
    /// A table is the one uploaded by the data tool (the state's "dataTables"), else
    /// &lt;Application.dataPath&gt;/DataTable/&lt;table&gt;.json; each a JSON array of row objects; a missing
    /// table counts as empty. Fields are matched ignoring case, as the game's own table loader does.
    /// </summary>
    internal static class DataTables {
        public static JArray Table(string name) {
            JArray uploaded = BackendStore.State["dataTables"]?[name] as JArray;
            if (uploaded != null) {
                return uploaded;
            }
            string path = Path.Combine(UnityEngine.Application.dataPath, "DataTable", name + ".json");
            return File.Exists(path) ? (JArray)JsonText.Parse(File.ReadAllText(path)) : new JArray();
        }

        /// <summary>
        /// The row of that uniqueID, or null.
        /// </summary>
        public static JObject Row(string table, string uniqueID) {
            foreach (JObject row in Table(table)) {
                if (Text(row, "uniqueID") == uniqueID) {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// The Value of a GlobalVariables row as a number; 0 when absent.
        /// </summary>
        public static int Global(string key) {
            JObject row = Row("GlobalVariables", key);
            return row == null ? 0 : Int(row, "Value");
        }

        public static string Text(JObject row, string name) {
            JToken token = row.GetValue(name, StringComparison.OrdinalIgnoreCase);
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        public static int Int(JObject row, string name) {
            JValue value = row.GetValue(name, StringComparison.OrdinalIgnoreCase) as JValue;
            return value == null || value.Value == null ? 0 : Convert.ToInt32(value.Value);
        }

        public static bool Flag(JObject row, string name) {
            JValue value = row.GetValue(name, StringComparison.OrdinalIgnoreCase) as JValue;
            return value != null && value.Value != null && Convert.ToBoolean(value.Value);
        }
    }
}
