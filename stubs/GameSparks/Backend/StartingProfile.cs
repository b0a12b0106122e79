// Stand-in for the game's cloud backend script that makes a new player's profile (GameSparks cloud code not available here).
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace GameSparks.Backend {
    /// <summary>
    /// Builds the starting profile from the game's data tables, read from
    /// &lt;WARZONE_DATA&gt;/DataTable/&lt;table&gt;.json (WARZONE_DATA defaults to data/ under the current
    /// directory); each table is a JSON array of row objects, field names as in the game's classes.
    /// A missing table or row counts as empty.
    /// </summary>
    internal static class StartingProfile {
        // The layout of the profiles this backend writes.
        private const int ProfileVersion = 1;

        public static JObject Build() {
            Dictionary<string, JToken> globals = new Dictionary<string, JToken>();
            foreach (JObject row in Table("GlobalVariables")) {
                string id = Text(row, "uniqueID");
                if (id != null) {
                    globals[id] = Field(row, "Value");
                }
            }

            int trophies = Number(globals, "StartTrophies", 0);
            List<string> startHand = IdList(globals, "StartHand");

            // Hand 0 gets the first active commander and the start hand; the other deck slots are
            // empty (no commander, no cards).
            string commander = string.Empty;
            var collection = new JObject();
            foreach (JObject row in Table("CommanderData")) {
                if (!Flag(row, "bActive")) {
                    continue;
                }
                if (commander.Length == 0) {
                    commander = Text(row, "uniqueID") ?? string.Empty;
                }
                // Any commander can be chosen, so every active commander's hero unit is owned.
                AddCard(collection, Text(row, "heroUnitInstanceID"));
            }
            foreach (string id in startHand) {
                AddCard(collection, id);
            }
            foreach (string id in IdList(globals, "StartCards")) {
                AddCard(collection, id);
            }

            var hands = new JArray();
            int deckSlots = Math.Max(1, Number(globals, "StartDeckSlots", 1));
            for (int i = 0; i < deckSlots; i++) {
                hands.Add(new JObject {
                    ["generalID"] = i == 0 ? commander : string.Empty,
                    ["unitIDs"] = i == 0 ? new JArray(startHand) : new JArray()
                });
            }

            return new JObject {
                ["version"] = ProfileVersion,
                ["username"] = string.Empty,
                ["xp"] = StartXp(),
                ["trophies"] = trophies,
                ["softCurrency"] = Number(globals, "StartSoftCurrency", 0),
                ["hardCurrency"] = Number(globals, "StartHardCurrency", 0),
                ["arenaLevel"] = StartArena(trophies),
                ["currentHand"] = 0,
                ["hands"] = hands,
                ["cardCollection"] = collection
            };
        }

        /// <summary>
        /// The xpBase of the lowest player level.
        /// </summary>
        private static int StartXp() {
            JObject lowest = null;
            foreach (JObject row in Table("playerLevelConfig")) {
                if (lowest == null || Number(row, "playerLevel") < Number(lowest, "playerLevel")) {
                    lowest = row;
                }
            }
            return lowest == null ? 0 : Number(lowest, "xpBase");
        }

        /// <summary>
        /// The arena whose range GoDown &lt;= trophies &lt; GoUp holds the trophies, else the first
        /// arena listed.
        /// </summary>
        private static int StartArena(int trophies) {
            JArray arenas = Table("arenaData");
            foreach (JObject row in arenas) {
                if (Number(row, "GoDown") <= trophies && trophies < Number(row, "GoUp")) {
                    return Number(row, "Arena");
                }
            }
            return arenas.Count > 0 ? Number((JObject)arenas[0], "Arena") : 0;
        }

        /// <summary>
        /// A card the player has just gained: level 1, one card owned.
        /// </summary>
        private static void AddCard(JObject collection, string id) {
            if (string.IsNullOrEmpty(id) || collection[id] != null) {
                return;
            }
            collection[id] = new JObject { ["uniqueID"] = id, ["level"] = 1, ["owned"] = 1 };
        }

        private static JArray Table(string name) {
            string folder = Environment.GetEnvironmentVariable("WARZONE_DATA");
            if (string.IsNullOrEmpty(folder)) {
                folder = "data";
            }
            string path = Path.Combine(folder, "DataTable", name + ".json");
            return File.Exists(path) ? (JArray)JsonText.Parse(File.ReadAllText(path)) : new JArray();
        }

        // Fields are matched ignoring case, as the game's own table loader does.
        private static JToken Field(JObject row, string name) {
            return row.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        private static string Text(JObject row, string name) {
            JToken token = Field(row, name);
            return token == null || token.Type == JTokenType.Null ? null : token.ToString();
        }

        private static int Number(JObject row, string name) {
            return ToInt(Field(row, name), 0);
        }

        private static int Number(Dictionary<string, JToken> globals, string key, int absent) {
            JToken token;
            return globals.TryGetValue(key, out token) ? ToInt(token, absent) : absent;
        }

        private static int ToInt(JToken token, int absent) {
            JValue value = token as JValue;
            return value == null || value.Value == null ? absent : Convert.ToInt32(value.Value);
        }

        private static bool Flag(JObject row, string name) {
            JValue value = Field(row, name) as JValue;
            return value != null && value.Value != null && Convert.ToBoolean(value.Value);
        }

        /// <summary>
        /// Unit ids separated by ':' as the game's tables write lists; an empty entry is a blank
        /// slot.
        /// </summary>
        private static List<string> IdList(Dictionary<string, JToken> globals, string key) {
            var ids = new List<string>();
            JToken token;
            if (globals.TryGetValue(key, out token) && token.Type == JTokenType.String) {
                foreach (string id in ((string)token).Split(':')) {
                    ids.Add(id.Trim());
                }
            }
            return ids;
        }
    }
}
