using UnityEngine;

public class unitData : IUniqueId
{
    public unitData()
    {
    }

    public string uniqueID { get; set; } //unit

    public bool bActive { get; set; } //is_active

    public string name { get; set; } //full native name

    public string desc { get; set; } //full native name

    public int tier { get; set; } //tier 1

    public int level { get; set; } //unit stats stage 1

    public string type { get; set; } //infantry, melee, 14.000

    public string cardType { get; set; } //order, memory

    public int count { get; set; }  //for Barbarians	6

    public float deployTime { get; set; } //secs 1

    public int cost { get; set; } //energy 3

    public float moveSpeed { get; set; } //speed 1.5

    public int maxHealth { get; set; } //health 805

    public float lifetime { get; set; } //secs 5

    public string attacks { get; set; } //attack data, attack data, attack data
    public int rarity { get; set; }
    public string statModEffects { get; set; }//stat mod data, stat mod data, stat mod data

    public string statModRange { get; set; } //6, 6, 2

    public string prefabId { get; set; }

    public int aggroRange { get; set; }

    public float stopAtRange { get; set; }

    public float weight { get; set; }

    public int arena { get; set; }

    public string spawnUnitId { get; set; }

    public int spawnLevel { get; set; }

    public string AIInfo { get; set; }

    /// <summary>
    /// Health scales by 10% per card level above 1 and is rounded, e.g. 805 at level 3 gives 805 *
    /// 1.21 = 974.
    /// </summary>
    public int TotalMaxHealthForLocalPlayer
    {
        get
        {
            // Called before the lookup so the collection has an entry for this id and the indexer
            // below doesn't throw.
            GlobalAppData.instance.playerProfile.TestIfCardWithIdIsInCardCollection(uniqueID);
            int cardLevel = GlobalAppData.instance.playerProfile.cardCollection[uniqueID].level;
            // Level 1 or below is not clamped: level 0 gives 805 / 1.1, rounded to 732.
            return Mathf.RoundToInt(((float)maxHealth) * (Mathf.Pow(1.1f, ((float)(cardLevel - 1)))));
        }
    }

    public int TotalMaxHealth(int level)
    {
        return Mathf.RoundToInt(((float)maxHealth) * (Mathf.Pow(1.1f, ((float)(level - 1)))));
    }

    /// <summary>
    /// Spawned units gain one level per card level above 1, e.g. spawnLevel 2 at level 4 gives 5.
    /// </summary>
    public int TotalSpawnLevel(int level)
    {
        return spawnLevel + (level-1);
    }
}
