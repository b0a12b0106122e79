/*
 * Drives one card slot in the UI for either a unit or a commander, showing its icon, cost, upgrade
 * progress and a fill overlay for cooldown or missing energy. The unit Initialise overloads style
 * the card by whether the player's collection holds it. An unowned card is greyed and loses its
 * click callback. OnClick passes the unit with the slot index, or the commander's id, to whichever
 * callbacks the earlier Initialise calls left set. The Animator's "Selected" bool shows whether
 * the card is selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CardHandler : MonoBehaviour
{
	[SerializeField]
	private GameObject costDisplay;

	[SerializeField]
	private Text costTF;

	[SerializeField]
	private Image iconHolder;

	[SerializeField]
	private Image cooldownOverlay;

	[SerializeField]
	private int index = -1;

	[SerializeField]
	private Animator selectAnimator;

	[SerializeField]
	private CardUpgradeDisplay upgradeDisplay;

	public bool CurrentSelectState;

	private unitData unit;

	private CommanderData commander;

	private Action<unitData, int> onClickCallback;

	private Action<string> commanderCallback;

	public Vector2 StartingPos;

	public RectTransform RectTransform => base.transform as RectTransform;

	public void Start()
	{
		StartingPos = RectTransform.anchoredPosition;
	}

	public void Initialise(unitData data, Action<unitData, int> callback)
	{
		// Stored before the inner call because that call clears the callback again when the player
		// does not own the card.
		onClickCallback = callback;
		Initialise(data);
	}

	public void Initialise(unitData unit)
	{
		this.unit = unit;
		iconHolder.gameObject.SetActive(true);
		iconHolder.sprite = GlobalAppData.instance.GetUnitIcon(unit.uniqueID);
		SetCooldownOverlayFill(0f);
		if (GlobalAppData.instance.playerProfile.cardCollection.ContainsKey(unit.uniqueID))
		{
			iconHolder.color = Color.white;
			costTF.text = unit.cost.ToString();
			costDisplay.gameObject.SetActive(unit.cost > 0);
			if (upgradeDisplay != null)
			{
				upgradeDisplay.Initialise(unit.uniqueID);
			}
			if (selectAnimator != null)
			{
				selectAnimator.SetInteger("rarityTrigger", unit.rarity);
			}
		}
		else
		{
			// An unowned card with rarity -1 keeps a white icon; an unowned card of any other
			// rarity is greyed.
			iconHolder.color = ((unit.rarity != -1) ? Color.grey : Color.white);
			costDisplay.gameObject.SetActive(false);
			if (upgradeDisplay != null)
			{
				upgradeDisplay.gameObject.SetActive(false);
			}
			onClickCallback = null;
		}
	}

	public void Initialise(CommanderData data, Action<string> callback)
	{
		commander = data;
		commanderCallback = callback;
		costDisplay.SetActive(false);
		iconHolder.gameObject.SetActive(true);
		iconHolder.sprite = GlobalAppData.instance.GetUnitIcon(data.uniqueID);
		if (upgradeDisplay != null)
		{
			upgradeDisplay.gameObject.SetActive(false);
		}
		SetCooldownOverlayFill(0f);
		// A commander that is not active hides the whole card.
		base.gameObject.SetActive(commander.bActive);
	}

	public void SetCooldownOverlayFill(float fillValue)
	{
		if (cooldownOverlay != null)
		{
			cooldownOverlay.fillAmount = fillValue;
		}
	}

	public void SetSelectState(bool newState)
	{
		// The animator is only told about real changes, so setting the same state again does not
		// retrigger it.
		if (CurrentSelectState != newState)
		{
			selectAnimator.SetBool("Selected", newState);
		}
		CurrentSelectState = newState;
	}

	public void SetOverlayFillByEnergyAmount(float energy)
	{
		if (cooldownOverlay != null)
		{
			// The fill is the share of the cost still missing: cost 4 with 1 energy gives 0.75,
			// and energy at or above the cost clamps to 0.
			float fill = 1f - energy / unit.cost;
			fill = Mathf.Clamp(fill, 0f, 1f);
			cooldownOverlay.fillAmount = fill;
		}
	}

	public void OnClick()
	{
		// Both callbacks can fire on one click if earlier unit and commander Initialise calls both
		// left one set.
		if (onClickCallback != null)
		{
			onClickCallback(unit, index);
		}
		if (commanderCallback != null)
		{
			commanderCallback(commander.uniqueID);
		}
	}

	public void SetScaleFactor(float newHandlerScale)
	{
		RectTransform.localScale = new Vector3(newHandlerScale, newHandlerScale, newHandlerScale);
	}
}
