/*
 * One selectable hand slot: it shows the hand's general icon and, when clicked, reports the hand's
 * data together with the slot's fixed index. The highlight is turned on and off separately through
 * ToggleHighlight.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HandSelectorHandler : MonoBehaviour
{
	[SerializeField]
	private Image icon;

	[SerializeField]
	private int index;

	[SerializeField]
	private Image selectedHighlight;

	private HandData data;

	private bool bSelected;

	private Action<HandData, int> onClickCallback;

	public void Initialise(HandData data, bool bSelected, Action<HandData, int> callback)
	{
		this.data = data;
		this.bSelected = bSelected;
		onClickCallback = callback;
		Debug.Log("HAND SLOT : " + index + " : " + bSelected);
		// An empty general id keeps whatever sprite the icon already had.
		if (!string.IsNullOrEmpty(data.generalID))
		{
			icon.sprite = GlobalAppData.instance.GetUnitIcon(data.generalID);
		}
	}

	public void ToggleHighlight(bool bActive)
	{
		selectedHighlight.enabled = bActive;
	}

	public void OnButtonClick()
	{
		if (onClickCallback != null)
		{
			onClickCallback(data, index);
		}
	}
}
