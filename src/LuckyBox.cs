/*
 * Holds box timer strings and works out how many free, loot and battle boxes are ready and how
 * long until the next. Each timer is parsed as the time when every box is full again: remaining
 * seconds are split into whole refill intervals, and a partial interval counts as one more missing
 * box. Free and battle intervals come from GlobalVariableDictionary minutes turned into seconds,
 * and the loot interval spreads 24 hours over chestsPerDay. Only the battle timer may be null or
 * empty; the others go straight to DateTime.Parse.
 */
using System;
using UnityEngine;

public class LuckyBox
{
    public enum SlotType
    {
        None,
        Free,
        Loot,
        Battle,
        Store
    }

    public class LuckyBoxStatus
    {
        /// <summary>
        /// The gauge maximum is this constant 5, separate from maxBattleBoxCount.
        /// </summary>
        private const int MAX_BATTLEBOX = 5;

        public string freeBoxTimer { get; set; }
        public int freeBoxMaximum { get; set; }
        public string lootBoxTimer { get; set; }
        public int battleBoxGauge { get; set; }
        public string battleBoxTimer { get; set; }

        public int GetRemainingTimeForFreeBox()
        {
            DateTime endTime = DateTime.Parse(freeBoxTimer);
            DateTime now = DateTime.Now;
            // Negative once the end time has passed; seconds are truncated toward zero.
            return (int)endTime.Subtract(now).TotalSeconds;
        }

        public int GetRemainingTimeForNextFreeBox()
        {
            int remainingTime = GetRemainingTimeForFreeBox();
            if (remainingTime > 0)
            {
                GlobalVariableDictionary globals = GlobalAppData.instance.globalVariableDictionary;
                int refreshTime = globals.freeBoxRefillSpeed() * 60;
                // The remainder is the time until the next box, e.g. 4000 s left with a 30 minute
                // (1800 s) refill gives 400.
                return remainingTime % refreshTime;
            }
            return 0;
        }

        public int GetAvailableFreeBoxAmount()
        {
            GlobalVariableDictionary globals = GlobalAppData.instance.globalVariableDictionary;
            // Uses the global maximum, not the freeBoxMaximum property.
            int max = globals.freeBoxMaximum();
            int refreshTime = globals.freeBoxRefillSpeed() * 60;
            int remainingTime = GetRemainingTimeForFreeBox();
            if (remainingTime > 0)
            {
                int remainder = 0;
                int missingBoxes = Math.DivRem(remainingTime, refreshTime, out remainder);

                // With max 3, refill 1800 s and 4000 s left, DivRem gives 2 remainder 400, so 3 -
                // 2 - 1 = 0; this result is not clamped.
                int availableBoxes = max - missingBoxes - (remainder > 0 ? 1 : 0);
                return availableBoxes;
            }
            return max;
        }

        private int GetRemainingTimeForLootBox()
        {
            DateTime endTime = DateTime.Parse(lootBoxTimer);
            DateTime now = DateTime.Now;
            return (int)endTime.Subtract(now).TotalSeconds;
        }

        public int GetRemainingTimeForNextLootBox()
        {
            // get chest count
            playerLevelConfig levelInfo = GlobalAppData.instance.GetPlayerLevelInfo();
            int chestsPerDay = levelInfo.chestsPerDay;
            // restore (next fill) all chests in 24 hours
            int chestCycleSeconds = 24 * 60 * 60; // 24h interval
            // Integer division, so 4 chests a day gives a 21600 s interval; a chestsPerDay of 0
            // would throw here.
            int refreshTime = chestCycleSeconds / chestsPerDay;
            int remainingTime = GetRemainingTimeForLootBox();
            if (remainingTime > 0)
            {
                return remainingTime % refreshTime;
            }
            return 0;
        }

        public int GetAvailableLootBoxAmount()
        {
            // get chest count
            playerLevelConfig levelInfo = GlobalAppData.instance.GetPlayerLevelInfo();
            int chestsPerDay = levelInfo.chestsPerDay;
            // restore (next fill) all chests in 24 hours
            int chestCycleSeconds = 24 * 60 * 60; // 24h interval
            int refreshTime = chestCycleSeconds / chestsPerDay;
            int remainingTime = GetRemainingTimeForLootBox();
            if (remainingTime > 0)
            {
                int remainder = 0;
                int missingBoxes = Math.DivRem(remainingTime, refreshTime, out remainder);
                int availableBoxes = chestsPerDay - missingBoxes - (remainder > 0 ? 1 : 0);
                // Unlike the free and battle counts, this is clamped to 0..chestsPerDay; 4 a day
                // with 30000 s left gives 1 remainder 8400, so 4 - 1 - 1 = 2.
                return Math.Min(chestsPerDay, Math.Max(0, availableBoxes));
            }
            return chestsPerDay;
        }

        // BattleBox

        public int GetRemainingTimeForBattleBox()
        {
            // An empty timer counts as now, so remaining time is about zero and every battle box
            // reads as ready.
            DateTime endTime = DateTime.Now;
            if (!String.IsNullOrEmpty(battleBoxTimer))
                endTime = DateTime.Parse(battleBoxTimer);

            DateTime now = DateTime.Now;
            return (int)endTime.Subtract(now).TotalSeconds;
        }

        public int GetRemainingTimeForNextBattleBox()
        {
            int remainingTime = GetRemainingTimeForBattleBox();
            if (remainingTime > 0)
            {
                GlobalVariableDictionary globals = GlobalAppData.instance.globalVariableDictionary;
                // The cooldown is turned into seconds before it is divided by the box count, e.g.
                // 10 * 60 / 4 = 150.
                int refreshTime = globals.battleBoxCooldownTime() * 60 / globals.maxBattleBoxCount();
                return remainingTime % refreshTime;
            }
            return 0;
        }

        public int GetCollectableBattleBoxAmount()
        {
            GlobalVariableDictionary globals = GlobalAppData.instance.globalVariableDictionary;
            int max = globals.maxBattleBoxCount();
            int refreshTime = globals.battleBoxCooldownTime() * 60 / globals.maxBattleBoxCount();
            int remainingTime = GetRemainingTimeForBattleBox();
            if (remainingTime > 0)
            {
                int remainder = 0;
                int missingBoxes = Math.DivRem(remainingTime, refreshTime, out remainder);
                // With max 4 and a 10 minute cooldown the interval is 150 s; 200 s left gives 1
                // remainder 50, so 4 - 1 - 1 = 2.
                int availableBoxes = max - missingBoxes - (remainder > 0 ? 1 : 0);
                return availableBoxes;
            }
            return max;
        }

        public bool IsBattleBoxLocked()
        {
            // Locked only when the count is exactly 0.
            return (0 == GetCollectableBattleBoxAmount());
        }

        public int GetBattleBoxGauge()
        {
            return battleBoxGauge;
        }

        public int GetMaxBattleBoxGauge()
        {
            return MAX_BATTLEBOX;
        }
    }
}
