/*
 * Shows a card's level and its progress toward the next upgrade: owned copies against the card
 * cost for the current level, a fill bar, and an icon that appears once enough copies are owned.
 * Cards with negative rarity, and cards at max level, hide the whole display.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardUpgradeDisplay : MonoBehaviour
{
	[SerializeField]
	private Text levelTF;

	[SerializeField]
	private Image upgradeIcon;

	[SerializeField]
	private Image fillbarGraphic;

	[SerializeField]
	private Text upgradeTF;

	public void Initialise(string id)
	{
		if (GlobalAppData.instance.playerProfile.cardCollection.ContainsKey(id))
		{
			UpgradeInformation upgradeInfo = GlobalAppData.instance.GetUpgradeInfo(id);
			if (upgradeInfo.unit.rarity < 0)
			{
				base.gameObject.SetActive(false);
			}
			else if (upgradeInfo.cardInfo.level < GlobalAppData.instance.upgrades[upgradeInfo.unit.rarity].MaxLevel)
			{
				base.gameObject.SetActive(true);
				// Costs are indexed by the current level; for example, 7 owned against a cost of
				// 10 shows "7 / 10", fills the bar to 0.7 and keeps the icon hidden.
				UpgradeCostData upgradeCostData = GlobalAppData.instance.upgrades[upgradeInfo.unit.rarity].upgradeCosts[upgradeInfo.cardInfo.level];
				upgradeTF.text = upgradeInfo.cardInfo.owned.ToString() + " / " + upgradeCostData.cardCost.ToString();
				fillbarGraphic.fillAmount = Mathf.Clamp01((float)upgradeInfo.cardInfo.owned / upgradeCostData.cardCost);
				upgradeIcon.gameObject.SetActive(upgradeInfo.cardInfo.owned >= upgradeCostData.cardCost);
			}
			else
			{
				base.gameObject.SetActive(false);
			}
			// The level text is set even when the display was just hidden.
			levelTF.text = "LEVEL " + upgradeInfo.cardInfo.level;
		}
		else
		{
			// A card outside the collection only logs, and the display keeps whatever it showed
			// before.
			Debug.LogWarning("UPGRADE HANDLER : CARD NOT IN COLLECTION: " + id);
		}
	}
}
