// Stand-in for the game's cloud backend scripts of the lucky boxes (GameSparks cloud code not available here): box timers, collecting and opening boxes.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace GameSparks.Backend {
    /// <summary>
    /// A player's boxes are kept beside the profile (player.luckyBox). Each kind has a timer: the time
    /// at which all its boxes are back. A box is there for every refill period not still pending
    /// (maximum - ceil(remaining / period)); taking one moves the timer a period past max(now, timer).
    /// Free boxes: freeBoxMaximum, one every freeBoxRefillSpeed minutes. Loot boxes (the reward of a
    /// won match, collected then opened): chestsPerDay of the player's level, spread over a day.
    /// Battle boxes: maxBattleBoxCount, one every battleBoxCooldownTime / maxBattleBoxCount minutes,
    /// each once the gauge of destroyed towers is full. Store boxes: the visible boxStore rows, for
    /// their priceSC and priceHC. A box gives what its boxStore row says: scMin..scMax coins raised by
    /// percentage (the bonus rate), hc gems, and `cards` different active cards of its arena or below,
    /// 1..cardAmount of each; all credited to the stored profile.
    /// </summary>
    internal static class LuckyBoxes {
        // The gauge a battle box needs (the game's LuckyBox.MAX_BATTLEBOX); CC_UpdateMatchResult fills it.
        public const int BattleGauge = 5;

        private static readonly string[] rarityNames = { "common", "rare", "epic", "special" };
        private static readonly Random random = new Random();

        public static JObject Status(JObject player) {
            JObject boxes = Boxes(player);
            return EventAnswer.Result(new JObject {
                ["freeBoxTimer"] = boxes["freeBoxTimer"],
                ["freeBoxMaximum"] = DataTables.Global("freeBoxMaximum"),
                ["lootBoxTimer"] = boxes["lootBoxTimer"],
                ["battleBoxGauge"] = boxes["battleBoxGauge"],
                ["battleBoxTimer"] = boxes["battleBoxTimer"]
            });
        }

        /// <summary>
        /// The reward box of a won match ("lbi_03_" + arenaLevel), while the day's loot boxes last;
        /// otherwise a result without an item.
        /// </summary>
        public static JObject Collect(JObject player, JObject request) {
            JObject boxes = Boxes(player);
            string id = "lbi_03_" + (int?)request["arenaLevel"];
            if (DataTables.Row("boxStore", id) == null) {
                return EventAnswer.Refused("arenaLevel", "INVALID");
            }
            int perDay = ChestsPerDay((JObject)player["profile"]);
            if (!Take(boxes, "lootBoxTimer", perDay, 24 * 60 * 60 / perDay)) {
                return EventAnswer.Result(new JObject());
            }
            ((JArray)boxes["collected"]).Add(id);
            BackendStore.Save();
            return EventAnswer.Result(new JObject { ["item"] = new JObject { ["boxID"] = id } });
        }

        /// <summary>
        /// slotType as the game's LuckyBox.SlotType: 1 free, 2 loot, 3 battle, 4 store.
        /// </summary>
        public static JObject Open(JObject player, JObject request) {
            JObject boxes = Boxes(player);
            JObject profile = (JObject)player["profile"];
            string id = (string)request["idBox"];
            JObject row = id == null ? null : DataTables.Row("boxStore", id);
            if (row == null || profile == null) {
                return EventAnswer.Refused("idBox", "INVALID");
            }
            string kind = DataTables.Text(row, "boxID");
            switch ((int?)request["slotType"] ?? 0) {
                case 1:
                    if (kind != "free_box") {
                        return EventAnswer.Refused("idBox", "INVALID");
                    }
                    if (!Take(boxes, "freeBoxTimer", DataTables.Global("freeBoxMaximum"), DataTables.Global("freeBoxRefillSpeed") * 60)) {
                        return EventAnswer.Refused("slotType", "NOT_READY");
                    }
                    break;
                case 2:
                    JToken collected = null;
                    foreach (JToken entry in (JArray)boxes["collected"]) {
                        if ((string)entry == id) {
                            collected = entry;
                        }
                    }
                    if (collected == null) {
                        return EventAnswer.Refused("idBox", "NOT_COLLECTED");
                    }
                    collected.Remove();
                    break;
                case 3:
                    int count = DataTables.Global("maxBattleBoxCount");
                    if (kind != "battle_box") {
                        return EventAnswer.Refused("idBox", "INVALID");
                    }
                    if ((int)boxes["battleBoxGauge"] < BattleGauge || !Take(boxes, "battleBoxTimer", count, DataTables.Global("battleBoxCooldownTime") * 60 / count)) {
                        return EventAnswer.Refused("slotType", "NOT_READY");
                    }
                    boxes["battleBoxGauge"] = (int)boxes["battleBoxGauge"] - BattleGauge;
                    break;
                case 4:
                    int priceSC = DataTables.Int(row, "priceSC");
                    int priceHC = DataTables.Int(row, "priceHC");
                    if (DataTables.Int(row, "visible") != 1) {
                        return EventAnswer.Refused("idBox", "INVALID");
                    }
                    if ((int)profile["softCurrency"] < priceSC || (int)profile["hardCurrency"] < priceHC) {
                        return EventAnswer.Refused("costSC", "INSUFFICIENT");
                    }
                    profile["softCurrency"] = (int)profile["softCurrency"] - priceSC;
                    profile["hardCurrency"] = (int)profile["hardCurrency"] - priceHC;
                    break;
                default:
                    return EventAnswer.Refused("slotType", "INVALID");
            }
            JObject contents = Contents(row, profile);
            contents["boxID"] = id;
            contents["name"] = kind;
            BackendStore.Save();
            return EventAnswer.Result(contents);
        }

        /// <summary>
        /// Draws the box's contents and credits them to the profile.
        /// </summary>
        private static JObject Contents(JObject row, JObject profile) {
            float bonusRate = DataTables.Int(row, "percentage") / 100f;
            int sc = (int)Math.Round(random.Next(DataTables.Int(row, "scMin"), DataTables.Int(row, "scMax") + 1) * (1 + bonusRate));
            int hc = DataTables.Int(row, "hc");
            profile["softCurrency"] = (int)profile["softCurrency"] + sc;
            profile["hardCurrency"] = (int)profile["hardCurrency"] + hc;

            var cards = new List<JObject>();
            foreach (JObject unit in DataTables.Table("unitData")) {
                if (DataTables.Flag(unit, "bActive") && DataTables.Int(unit, "cost") > 0 && DataTables.Int(unit, "arena") <= DataTables.Int(row, "arena")) {
                    cards.Add(unit);
                }
            }
            var drops = new JObject();
            JObject collection = (JObject)profile["cardCollection"];
            for (int i = 0; i < DataTables.Int(row, "cards") && cards.Count > 0; i++) {
                JObject unit = cards[random.Next(cards.Count)];
                cards.Remove(unit);
                string id = DataTables.Text(unit, "uniqueID");
                int amount = random.Next(1, DataTables.Int(row, "cardAmount") + 1);
                string rarity = rarityNames[Math.Min(Math.Max(DataTables.Int(unit, "rarity"), 0), rarityNames.Length - 1)];
                if (drops[rarity] == null) {
                    drops[rarity] = new JArray();
                }
                ((JArray)drops[rarity]).Add(new JObject { ["id"] = id, ["amount"] = amount });
                if (collection[id] == null) {
                    collection[id] = new JObject { ["uniqueID"] = id, ["level"] = 1, ["owned"] = 0 };
                }
                collection[id]["owned"] = (int)collection[id]["owned"] + amount;
            }
            return new JObject { ["sc"] = sc, ["hc"] = hc, ["cardDrops"] = drops, ["bonusRate"] = bonusRate };
        }

        /// <summary>
        /// Towers destroyed in a match fill the battle box gauge, up to full (CC_UpdateMatchResult).
        /// </summary>
        public static void FillBattleGauge(JObject player, int towers) {
            JObject boxes = Boxes(player);
            boxes["battleBoxGauge"] = Math.Min(BattleGauge, (int)boxes["battleBoxGauge"] + Math.Max(0, towers));
        }

        /// <summary>
        /// The player's box state; a new player starts with every box there and an empty gauge.
        /// </summary>
        private static JObject Boxes(JObject player) {
            if (player["luckyBox"] == null) {
                string now = Clock.Stamp(DateTime.Now);
                player["luckyBox"] = new JObject {
                    ["freeBoxTimer"] = now,
                    ["lootBoxTimer"] = now,
                    ["battleBoxTimer"] = now,
                    ["battleBoxGauge"] = 0,
                    ["collected"] = new JArray()
                };
                BackendStore.Save();
            }
            return (JObject)player["luckyBox"];
        }

        /// <summary>
        /// Takes one box of the kind whose timer is named, if one is there.
        /// </summary>
        private static bool Take(JObject boxes, string timer, int maximum, int periodSeconds) {
            DateTime now = DateTime.Now;
            DateTime end = Clock.Time((string)boxes[timer]);
            double remaining = (end - now).TotalSeconds;
            int available = remaining > 0 ? maximum - (int)Math.Ceiling(remaining / periodSeconds) : maximum;
            if (available <= 0) {
                return false;
            }
            boxes[timer] = Clock.Stamp((end > now ? end : now).AddSeconds(periodSeconds));
            return true;
        }

        /// <summary>
        /// chestsPerDay of the playerLevelConfig row whose xp range (xpBase inclusive, xpNext
        /// exclusive) holds the profile's xp; at least 1.
        /// </summary>
        private static int ChestsPerDay(JObject profile) {
            int xp = profile == null ? 0 : (int)profile["xp"];
            foreach (JObject level in DataTables.Table("playerLevelConfig")) {
                if (xp >= DataTables.Int(level, "xpBase") && xp < DataTables.Int(level, "xpNext")) {
                    return Math.Max(1, DataTables.Int(level, "chestsPerDay"));
                }
            }
            return 1;
        }
    }
}
