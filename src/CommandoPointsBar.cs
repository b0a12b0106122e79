/*
 * Fill bar for one side's energy points, with one divider between each pair of points. Start
 * subscribes to the level's players-created event. SetupForPlayer then binds to the local player
 * or to its enemy, chosen by PlayerClientTypeToRepresent, and follows that player's energy and max
 * energy. Until then the bar shows empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommandoPointsBar : FillBar
{
	public PlayerClientType PlayerClientTypeToRepresent;

	private Player PlayerToRepresent;

	[SerializeField]
	private List<RectTransform> Splits;

	private float previousMaxEnergy;

	[SerializeField]
	private Text commandoPointTF;

	private void Awake()
	{
	}

	private void Start()
	{
		Level.Instance.OnPlayersCreated += SetupForPlayer;
		SetFill(0f);
	}

	private void SetupForPlayer()
	{
		if (PlayerClientTypeToRepresent == PlayerClientType.Player)
		{
			PlayerToRepresent = Level.Instance.GetPlayerForSlot(GameManager.Instance.PlayerFaction);
		}
		else
		{
			PlayerToRepresent = Level.Instance.GetPlayerForSlot(Player.GetEnemySlotForSlot(GameManager.Instance.PlayerFaction));
		}
		PlayerToRepresent.OnEnergyPointsChanged += UpdateFillWithCP;
		base.MaxValue = PlayerToRepresent.MaxEnergyPoints;
		previousMaxEnergy = base.MaxValue;
		PlayerToRepresent.OnMaxEnergyChanged += maxEnergieChanged;
	}

	private void SetFill(float value)
	{
		// A max of 1 with the given value draws the bar filled to that fraction before any player
		// is known.
		base.MaxValue = 1f;
		base.CurrentValue = value;
		UpdateFill();
	}

	private void UpdateFillWithCP(float value)
	{
		if (commandoPointTF != null)
		{
			// The label shows whole points, cut down rather than rounded: 2.8 shows "2".
			commandoPointTF.text = ((int)value).ToString();
		}
		base.CurrentValue = value;
		UpdateFill();
	}

	private void maxEnergieChanged(float amount)
	{
		setSplits((int)amount);
		base.MaxValue = amount;
	}

	/// <summary>
	/// Places amount - 1 dividers at even fractions of the bar, copying Splits[0] when more are
	/// needed, so the list must hold at least one. An amount of 4 puts them at 0.25, 0.5 and 0.75.
	/// When the max drops, the extra dividers are hidden: going from 6 to 4 hides Splits[3] and
	/// Splits[4].
	/// </summary>
	private void setSplits(int amount)
	{
		for (int i = 0; i < amount - 1; i++)
		{
			if (Splits.Count - 1 < i)
			{
				Splits.Add(UnityEngine.Object.Instantiate(Splits[0], Splits[0].transform.parent));
			}
			if (!Splits[i].gameObject.active)
			{
				Splits[i].gameObject.SetActive(true);
			}
			Splits[i].anchorMin = new Vector2((i + 1) * 1f / amount, 0f);
			Splits[i].anchorMax = new Vector2((i + 1) * 1f / amount, 1f);
		}
		if (amount < previousMaxEnergy)
		{
			for (int j = amount; j < previousMaxEnergy; j++)
			{
				Splits[j - 1].gameObject.SetActive(false);
			}
		}
		previousMaxEnergy = amount;
	}
}
