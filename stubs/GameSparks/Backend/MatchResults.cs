// Stand-in for the game's cloud backend script of match results (GameSparks cloud code not available here): trophies and the battle box gauge.
using Newtonsoft.Json.Linq;
using System;

namespace GameSparks.Backend {
    /// <summary>
    /// CC_UpdateMatchResult: "win" (the game's MatchResultType: 0 lost, 1 won, 2 draw), "myTrophies",
    /// "enemyTrophies" and "towers". A win earns 30 trophies and a loss costs 30, each moved by a
    /// twentieth of the trophy gap (more for beating a stronger opponent, less for losing to one) and
    /// kept between 10 and 50; a draw changes nothing. The stored count never goes below zero. The
    /// towers fill the battle box gauge. Answers the new total and the change.
    /// </summary>
    internal static class MatchResults {
        public static JObject Update(JObject player, JObject request) {
            JObject profile = player["profile"] as JObject;
            int? win = (int?)request["win"];
            int? mine = (int?)request["myTrophies"];
            int? enemy = (int?)request["enemyTrophies"];
            if (profile == null || win == null || mine == null || enemy == null || win < 0 || win > 2) {
                return EventAnswer.Refused("win", "INVALID");
            }
            int gap = enemy.Value - mine.Value;
            int change = win == 1 ? Math.Clamp(30 + gap / 20, 10, 50) : win == 0 ? -Math.Clamp(30 - gap / 20, 10, 50) : 0;
            int before = (int?)profile["trophies"] ?? 0;
            int total = Math.Max(0, before + change);
            profile["trophies"] = total;
            LuckyBoxes.FillBattleGauge(player, (int?)request["towers"] ?? 0);
            BackendStore.Save();
            return EventAnswer.Result(new JObject { ["totalTrophies"] = total, ["earnedTrophies"] = total - before });
        }
    }
}
