/*
 * Popup describing a commander: its own card, the card of its hero unit, its name, description and
 * ability text. Clicking the hero unit card opens a CardInfoPopupHandler for that unit, and
 * choosing "select" there only closes it again. "select" here reports the commander's id to the
 * caller and closes, while "close" only closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class CommanderInfoPopupHandler : MonoBehaviour
{
	[SerializeField]
	private CardHandler commanderDisplay;

	[SerializeField]
	private CardHandler heroUnitDisplay;

	[SerializeField]
	private Text commanderNameTF;

	[SerializeField]
	private Text commanderDescTF;

	[SerializeField]
	private Text commanderAbilityDescTF;

	private CommanderData commander;

	[SerializeField]
	private CardInfoPopupHandler cardInfoDisplay;

	private Action<string> callback;

	public void Initialise(CommanderData commander, Action<string> callback)
	{
		this.commander = commander;
		this.callback = callback;
		commanderDisplay.Initialise(commander, null);
		heroUnitDisplay.Initialise(GlobalAppData.instance.unitsDictionary[commander.heroUnitInstanceID], ShowUnitInfo);
		commanderNameTF.text = commander.hero_name;
		commanderDescTF.text = commander.hero_desc;
		commanderAbilityDescTF.text = commander.energieMechanic_desc;
	}

	private void ShowUnitInfo(unitData unit, int index)
	{
		cardInfoDisplay.gameObject.SetActive(true);
		// CloseUnitInfo ignores the id it is given, so selecting in the unit popup just hides that
		// popup.
		cardInfoDisplay.Initialise(unit, CloseUnitInfo);
	}

	private void CloseUnitInfo(string id)
	{
		cardInfoDisplay.gameObject.SetActive(false);
	}

	public void OnButtonPressed(string cmd)
	{
		switch (cmd)
		{
		case "select":
			if (callback != null)
			{
				callback(commander.uniqueID);
			}
			// The popup closes even when no callback was set.
			base.gameObject.SetActive(false);
			break;
		case "close":
			base.gameObject.SetActive(false);
			break;
		}
	}
}
