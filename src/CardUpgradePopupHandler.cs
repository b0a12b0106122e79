/*
 * Popup shown after a unit upgrade, listing each stat with a before and an after value. Values
 * that depend on level (health, damage, tower damage) are computed for the previous level and
 * compared with the local player's current totals. Every other stat passes the same value twice.
 * Only the unit's first attack is shown, and a unit without attacks blanks the weapon rows.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardUpgradePopupHandler : MonoBehaviour
{
	[SerializeField]
	private CardHandler unitCard;

	[SerializeField]
	private Text unitName;

	[SerializeField]
	private UpgradePopupLevelDisplay levelDisplay;

	[SerializeField]
	private UpgradePopupStatDisplay healthStat;

	[SerializeField]
	private UpgradePopupStatDisplay deployStat;

	[SerializeField]
	private UpgradePopupStatDisplay lifetimeStat;

	[SerializeField]
	private UpgradePopupStatDisplay speedStat;

	[SerializeField]
	private GameObject weaponStatHeader;

	[SerializeField]
	private UpgradePopupStatDisplay rangeStat;

	[SerializeField]
	private UpgradePopupStatDisplay rateStat;

	[SerializeField]
	private UpgradePopupStatDisplay damageStat;

	[SerializeField]
	private UpgradePopupStatDisplay towerDamageStat;

	[SerializeField]
	private UpgradePopupStatDisplay damageRadiusStat;

	/// <summary>
	/// Runs after an upgrade, so the collection already holds the new level. previousLevel is the level
	/// before it, used to show before and after values.
	/// </summary>
	public void Initialise(unitData unit)
	{
		int level = GlobalAppData.instance.playerProfile.cardCollection[unit.uniqueID].level;
		int previousLevel = level - 1;
		// The card cost given to the level display is the one read for previousLevel; a card now
		// at level 1 reads the entry for level 0.
		UpgradeInformation upgradeInfo = GlobalAppData.instance.GetUpgradeInfo(unit.uniqueID, previousLevel);
		levelDisplay.Initialise(level, upgradeInfo.upgInfo.cardCost, null);
		unitName.text = unit.name;
		unitCard.Initialise(unit);
		// The after value; the row shows it next to the health computed for previousLevel.
		int totalMaxHealthForLocalPlayer = unit.TotalMaxHealthForLocalPlayer;
		int health = unit.TotalMaxHealth(previousLevel);
		healthStat.Initialise("MAX HEALTH", health, totalMaxHealthForLocalPlayer);
		deployStat.Initialise("DEPLOY TIME", unit.deployTime, unit.deployTime);
		lifetimeStat.Initialise("LIFETIME", unit.lifetime, unit.lifetime);
		speedStat.Initialise("SPEED", unit.moveSpeed, unit.moveSpeed);
		if (!string.IsNullOrEmpty(unit.attacks))
		{
			char[] separator = new char[1]
			{
				':'
			};
			string[] attackIds = unit.attacks.Split(separator);
			// Only the first id before any ':' is used, even when the unit lists several weapons.
			attackData attackData = GlobalAppData.instance.weaponsDictionary[attackIds[0]];
			damageData damageData = GlobalAppData.instance.projectilesDictionary[attackData.damageDataID];
			weaponStatHeader.SetActive(true);
			rangeStat.Initialise("RANGE", attackData.range, attackData.range);
			rateStat.Initialise("FIRE RATE", attackData.attackSpeed, attackData.attackSpeed);
			damageStat.Initialise("DAMAGE", damageData.TotalDamage(previousLevel), damageData.TotalDamageForLocalPlayer);
			towerDamageStat.Initialise("TOWER DAMAGE", damageData.TotalTowerDamage(previousLevel), damageData.TotalTowerDamageForLocalPlayer);
			damageRadiusStat.Initialise("DAMAGE RADIUS", damageData.areaDamageRadius, damageData.areaDamageRadius);
		}
		else
		{
			weaponStatHeader.SetActive(false);
			// Each weapon row is still initialised, with an empty label and zeros, rather than
			// left as the previous unit set it.
			rangeStat.Initialise(string.Empty, 0f, 0f);
			rateStat.Initialise(string.Empty, 0f, 0f);
			damageStat.Initialise(string.Empty, 0f, 0f);
			towerDamageStat.Initialise(string.Empty, 0f, 0f);
			damageRadiusStat.Initialise(string.Empty, 0f, 0f);
		}
	}

	public void Close()
	{
		base.gameObject.SetActive(false);
	}
}
