using UnityEngine;

/// <summary>
/// One row per player level; xpBase is the XP at this level, xpNext the amount to reach the next.
/// </summary>
public class playerLevelConfig
{
    public playerLevelConfig()
    {

    }

    public int playerLevel { get; set; } //playerlevel

    public int xpBase { get; set; } //xp base (current level)

    public int xpNext { get; set; } //xp next (to next level)

    public int chestsPerDay { get; set; } //daily chest

    public int herounitLevel { get; set; }

    public float hitPoints { get; set; } //hp

    public float damage { get; set; } //dmg

    public string unlock { get; set; } //unlock
}
