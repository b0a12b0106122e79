/*
 * Upgrade table of MaxLevel and per-step card, sc and hc costs with XP rewards; upgradeCosts
 * starts as an empty list, not null.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeCostData
{
	public int cardCost;
	public int scCost;
	public int hcCost;
	public int xpReward;

    public UpgradeCostData()
    {

    }
}

public class UpgradeData
{
	public int MaxLevel;
	public List<UpgradeCostData> upgradeCosts = new List<UpgradeCostData>();

    public UpgradeData()
    {

    }
}
