using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Damage values here are level 1 bases; the Total* members apply level scaling.
/// </summary>
public class damageData : IUniqueId
{
    public damageData()
    {
    }

    public string uniqueID { get; set; } //damageData

    public float speed { get; set; } //10

    public int damage { get; set; } //80

    public int towerDamage { get; set; } //80

    public float areaDamageRadius { get; set; } //1

    public float slowFactor { get; set; } //1

    public bool bStun { get; set; } //TRUE

    //C: DoT
    public float duration { get; set; } //0 - damage duration in seconds (0 means no DoT)

    public int ticks { get; set; } //10 - how often damage is applied in the given duration (10 means 10 times at the given frequenzy)

    public float frequenzy { get; set; } //1 - how often damage is applied in seconds - so total damage applied is (duration after construction) * frequenzy (1.5/0.5 = 1 - damage will be applied every second until the timer reaches 2.0)

    public float damagePerTickInPercent { get; set; } //50 - the amount of damage that is dealt in one tick is the delt damage *percentage (this makes the delt damage very unpredictable)

    public string statMod { get; set; } //IceAttackStatMod

    public int TotalDamageForLocalPlayer
    {
        get
        {
            // Maps this id to its card id by replacing the first two characters with "ud"; ids
            // shorter than two characters throw.
            string cardID = "ud" + uniqueID.Remove(0, 2);
            GlobalAppData.instance.playerProfile.TestIfCardWithIdIsInCardCollection(cardID); //creates a dummy entry if the card ain't in the players card collection yet
            int cardLevel = GlobalAppData.instance.playerProfile.cardCollection[cardID].level;
            // Same 1.1^(level-1) curve as unit health, e.g. 80 at level 2 gives 88.
            return Mathf.RoundToInt (((float)damage) * (Mathf.Pow(1.1f, ((float)(cardLevel-1)))));
        }
    }

    public int TotalTowerDamageForLocalPlayer
    {
        get
        {
            string cardID = "ud" + uniqueID.Remove(0, 2);
            GlobalAppData.instance.playerProfile.TestIfCardWithIdIsInCardCollection(cardID);
            int cardLevel = GlobalAppData.instance.playerProfile.cardCollection[cardID].level;
            return Mathf.RoundToInt(((float)towerDamage) * (Mathf.Pow(1.1f, ((float)(cardLevel - 1)))));
        }
    }

    /// <summary>
    /// Takes an explicit level so damage can be computed for cards not in the local collection.
    /// </summary>
    public int TotalDamage(int level)
    {
        return Mathf.RoundToInt(((float)damage) * (Mathf.Pow(1.1f, ((float)(level - 1)))));
    }

    public int TotalTowerDamage(int level)
    {
        return Mathf.RoundToInt(((float)towerDamage) * (Mathf.Pow(1.1f, ((float)(level - 1)))));
    }
}
