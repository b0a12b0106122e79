using UnityEngine;

/// <summary>
/// Unit ids and levels are parallel lists in strings; entry n of unitLevel belongs to entry n of
/// unitData.
/// </summary>
public class missionData : IUniqueId
{
    public missionData()
    {
    }

    public string uniqueID { get; set; }

    public int arena { get; set; } //0, 0

    public string enemyName { get; set; } //Name of the enemy in the stage

    public string commander { get; set; } //id of the commander

    public string unitData { get; set; } //unit id, unit id, unit id, unit id, unit id, unit id, unit id, unit id, unit id, unit id

    public string unitLevel { get; set; } //Level, Level, Level, Level, Level, Level, Level, Level, Level, Level

    /// <summary>
    /// Multipliers scale energy gain for each side in this mission.
    /// </summary>
    public float playerEnergyMultiplier { get; set; } //Mulitplier

    public float enemyEnergyMultiplier { get; set; } //Mulitplier

    public float playerHeroEngeryMultiplier { get; set; } //Mulitplier

    public float enemyHeroEneryMultiplier { get; set; } //Mulitplier

    public string reward { get; set; } //item, item

}
