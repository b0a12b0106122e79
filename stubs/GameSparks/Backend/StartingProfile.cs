// Stand-in for the game's cloud backend script that makes a new player's profile (GameSparks cloud code not available here).
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace GameSparks.Backend {
    /// <summary>
    /// Builds the starting profile from the game's data tables (DataTables). A missing table or row
    /// counts as empty.
    /// </summary>
    internal static class StartingProfile {
        // The layout of the profiles this backend writes.
        private const int ProfileVersion = 1;

        public static JObject Build() {
            JObject handRow = DataTables.Row("GlobalVariables", "StartHand");
            List<string> startHand = IdList(handRow == null ? null : DataTables.Text(handRow, "Value"));

            // Hand 0 gets the first active commander and the start hand; the other deck slots are
            // empty (no commander, no cards).
            string commander = string.Empty;
            var collection = new JObject();
            foreach (JObject row in DataTables.Table("CommanderData")) {
                if (!DataTables.Flag(row, "bActive")) {
                    continue;
                }
                if (commander.Length == 0) {
                    commander = DataTables.Text(row, "uniqueID") ?? string.Empty;
                }
                // Any commander can be chosen, so every active commander's hero unit is owned.
                AddCard(collection, DataTables.Text(row, "heroUnitInstanceID"));
            }
            foreach (string id in startHand) {
                AddCard(collection, id);
            }

            var hands = new JArray();
            int deckSlots = Math.Max(1, DataTables.Global("StartDeckSlots"));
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
                ["trophies"] = 0,
                ["softCurrency"] = DataTables.Global("StartSoftCurrency"),
                ["hardCurrency"] = DataTables.Global("StartHardCurrency"),
                ["arenaLevel"] = StartArena(0),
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
            foreach (JObject row in DataTables.Table("playerLevelConfig")) {
                if (lowest == null || DataTables.Int(row, "playerLevel") < DataTables.Int(lowest, "playerLevel")) {
                    lowest = row;
                }
            }
            return lowest == null ? 0 : DataTables.Int(lowest, "xpBase");
        }

        /// <summary>
        /// The arena whose range GoDown &lt;= trophies &lt; GoUp holds the trophies, else the first
        /// arena listed.
        /// </summary>
        private static int StartArena(int trophies) {
            JArray arenas = DataTables.Table("arenaData");
            foreach (JObject row in arenas) {
                if (DataTables.Int(row, "GoDown") <= trophies && trophies < DataTables.Int(row, "GoUp")) {
                    return DataTables.Int(row, "Arena");
                }
            }
            return arenas.Count > 0 ? DataTables.Int((JObject)arenas[0], "Arena") : 0;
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

        /// <summary>
        /// Unit ids separated by ':' as the game's tables write lists; an empty entry is a blank
        /// slot.
        /// </summary>
        private static List<string> IdList(string text) {
            var ids = new List<string>();
            if (text != null) {
                foreach (string id in text.Split(':')) {
                    ids.Add(id.Trim());
                }
            }
            return ids;
        }
    }
}
