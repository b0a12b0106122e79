/*
 * One row of the card upgrade table per cardLevel, listing for each rarity (common, rare, epic,
 * special) an amount, a gold value and an XP value. The sample row shows level 1 with 1 common
 * card, 10 gold and 10 XP.
 */
using UnityEngine;

public class cardUpgradeMatrix
{
    public cardUpgradeMatrix()
    {
    }

    public int cardLevel { get; set; } //1

    public int common_Amount { get; set; } //1

    public int common_Gold { get; set; } //10

    public int common_XP { get; set; } //10

    public int rare_Amount { get; set; } //2

    public int rare_Gold { get; set; } //20

    public int rare_XP { get; set; } //20

    public int epic_Amount { get; set; } //2

    public int epic_Gold { get; set; } //20

    public int epic_XP { get; set; } //20

    public int special_Amount { get; set; } //20

    public int special_Gold { get; set; } //200

    public int special_XP { get; set; } //200
}
