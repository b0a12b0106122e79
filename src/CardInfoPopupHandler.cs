/*
 * Popup with the full details of a unit or commander card: icon, name, description, core stats,
 * weapons and upgrade cost. The unit overload also decides whether the upgrade button can be used.
 * The commander overload leaves unit null, so the upgrade command only logs a warning. "select"
 * hands the card's id to the caller's callback. "upgrade" sends a request to GlobalAppData and
 * closes this popup, and OnUpgradeComplete opens the upgrade result popup if the request reports
 * success.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CardInfoPopupHandler : MonoBehaviour
{
	private unitData unit;

	[SerializeField]
	private CardHandler unitIconHolder;

	[SerializeField]
	private Text unitNameTF;

	[SerializeField]
	private Text unitDescriptionTF;

	[SerializeField]
	private Button selectionButton;

	[SerializeField]
	private Button upgradeButton;

	[SerializeField]
	private GameObject upgradeInfoDisplay;

	[SerializeField]
	private Text upgradeCardCostTF;

	[SerializeField]
	private Text upgradeSCCostTF;

	[SerializeField]
	private CoreStatsDisplayHandler coreUnitStatDisplayHandler;

	[SerializeField]
	private WeaponDisplayElement[] weaponDisplayElements;

	[SerializeField]
	private CardUpgradePopupHandler upgradePopup;

	private Action<string> onSelectCallback;

	/// <summary>
	/// Id passed to the select callback, taken from the unit or commander in whichever Initialise
	/// ran last.
	/// </summary>
	private string callbackID = string.Empty;

	public void Initialise(unitData unit, Action<string> callback, bool bSelectable = true)
	{
		this.unit = unit;
		onSelectCallback = callback;
		callbackID = unit.uniqueID;
		unitIconHolder.Initialise(unit);
		unitNameTF.text = unit.name;
		unitDescriptionTF.text = unit.desc;
		selectionButton.gameObject.SetActive(bSelectable);
		coreUnitStatDisplayHandler.Initialise(unit);
		// Every weapon element is hidden first so that slots filled by an earlier card do not stay
		// visible.
		foreach (WeaponDisplayElement weaponDisplayElement in weaponDisplayElements)
		{
			weaponDisplayElement.gameObject.SetActive(false);
		}
		if (!string.IsNullOrEmpty(unit.attacks))
		{
			char[] separator = new char[1]
			{
				':'
			};
			// attacks holds weapon ids joined by ':'. The j-th id fills the j-th element, so there
			// must be at least as many elements as ids, and each id must be a key in
			// weaponsDictionary.
			string[] weaponIds = unit.attacks.Split(separator);
			for (int j = 0; j < weaponIds.Length; j++)
			{
				attackData attackData = GlobalAppData.instance.weaponsDictionary[weaponIds[j]];
				damageData damageData = GlobalAppData.instance.projectilesDictionary[attackData.damageDataID];
				weaponDisplayElements[j].gameObject.SetActive(true);
				weaponDisplayElements[j].Initialise(damageData, attackData);
			}
		}
		UpgradeInformation upgradeInfo = GlobalAppData.instance.GetUpgradeInfo(unit.uniqueID);
		// The cost of the next level; null at max level, where the checks below don't read it.
		UpgradeCostData upgradeCostData = upgradeInfo.upgInfo;
		// The button works only below max level, with enough owned copies and enough soft
		// currency; for example, 8 owned copies against a card cost of 10 leave it disabled.
		upgradeButton.interactable = (upgradeInfo.cardInfo.level < GlobalAppData.instance.upgrades[upgradeInfo.unit.rarity].MaxLevel && upgradeInfo.cardInfo.owned >= upgradeCostData.cardCost && GlobalAppData.instance.playerProfile.softCurrency >= upgradeCostData.scCost);
		// At max level the cost display is never turned on here; "close" is what hides it and
		// empties its texts.
		if (upgradeInfo.cardInfo.level < GlobalAppData.instance.upgrades[upgradeInfo.unit.rarity].MaxLevel)
		{
			upgradeInfoDisplay.SetActive(true);
			upgradeCardCostTF.text = upgradeCostData.cardCost.ToString();
			upgradeSCCostTF.text = upgradeCostData.scCost.ToString();
		}
	}

	public void Initialise(CommanderData unit, Action<string> callback)
	{
		// Clearing unit makes the upgrade command refuse commander cards.
		this.unit = null;
		onSelectCallback = callback;
		callbackID = unit.uniqueID;
		unitIconHolder.Initialise(unit, null);
		unitNameTF.text = unit.hero_name;
		unitDescriptionTF.text = unit.hero_desc;
	}

	public void OnButtonPressed(string cmd)
	{
		switch (cmd)
		{
		case "close":
			// Resetting the cost display here keeps a later max-level card from showing the
			// previous card's costs.
			upgradeInfoDisplay.SetActive(false);
			upgradeCardCostTF.text = string.Empty;
			upgradeSCCostTF.text = string.Empty;
			base.gameObject.SetActive(false);
			break;
		case "select":
			if (onSelectCallback != null)
			{
				onSelectCallback(callbackID);
			}
			break;
		case "upgrade":
		{
			Debug.Log("I AM TRYING TO UPGRADE");
			if (unit == null)
			{
				Debug.LogWarning("ATTEMPTING TO UPGRADE A NON SUPPORTED UNIT TYPE");
				break;
			}
			// Closes the popup straight away. The upgrade popup appears in the callback once the
			// upgrade has succeeded.
			GlobalAppData.instance.RequestUpgrade(unit.uniqueID, OnUpgradeComplete);
			OnButtonPressed("close");
			break;
		}
		}
	}

	private void OnUpgradeComplete(bool bSuccess, unitData unit)
	{
		// A failed upgrade shows nothing further, because this popup closed when the request was
		// sent.
		if (!bSuccess)
		{
			return;
		}
		upgradePopup.gameObject.SetActive(true);
		upgradePopup.Initialise(unit);
	}
}
