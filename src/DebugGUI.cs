/*
 * A debug panel that changes live match state. A D key press from the shared input handler, or a
 * UI button, shows or hides the Content panel. The public handlers are meant for buttons and act
 * through the level and card singletons: they change energy and AI, reshuffle card cycles, end the
 * match, set the clock, or leave the room. The lag simulator and Photon stats toggles each keep
 * their own flag and create or find their helper object by name, so the flag and the label stay in
 * step only while nothing else creates or removes those named objects.
 */
using System.Collections.Generic;
using TrueSync;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Used to collect debug input from UI
/// </summary>
public class DebugGUI : MonoBehaviour
{
	public GameObject Content;
	public Text ToggleAIText;

	private bool isLagSimulating;
	private bool isShowingPhotonStats;

	private void Start()
	{
		//this check is since it was registered from the scene start
		if (InputHandler.Instance != null)
		{
			// The handler is attached only when the input handler singleton already exists at
			// Start; otherwise the D shortcut stays inactive and only the button can toggle the
			// panel.
			InputHandler.Instance.OnKeyDown += HandleKeyDown;
		}

		//hide the button by default
		SetDebugMenuState(false);
	}

	private void HandleKeyDown(KeyCode kcode)
	{
		if (kcode == (KeyCode.D))
		{
			ToggleDebugMenue();
		}
	}

	public void ToggleDebugMenue()
	{
		// The current state comes from activeInHierarchy, so if a parent is inactive the panel
		// counts as hidden and the toggle switches it on.
		SetDebugMenuState(!Content.activeInHierarchy);
	}

	private void SetDebugMenuState(bool newState)
	{
		Content.gameObject.SetActive(newState);
	}

	public void OnGive10EnergyToPlayer(int playerSlot)
	{
		// Slot 0 is player one; any other value, not only 1, goes to player two.
		if (playerSlot == 0)
		{
			Level.Instance.Player1.AdjustEnergyPoints(10);
		}
		else
		{
			Level.Instance.Player2.AdjustEnergyPoints(10);
		}
	}

	public void OnGive100HeroEnergyToPlayer(int playerSlot)
	{
		if (playerSlot == 0)
		{
			Level.Instance.Player1.FillupHeroEnergyByAmount(100f);
		}
		else
		{
			Level.Instance.Player2.FillupHeroEnergyByAmount(100);
		}
	}

	public void OnToggleAI()
	{
		// The AI flag is flipped before the label is built, so GetAIState reads the new value.
		Level.Instance.Player2.AI.Enabled = !Level.Instance.Player2.AI.Enabled;
		ToggleAIText.text = "ToggleAI " + GetAIState();
	}

	public void OnToggleLagSim()
	{
		GameObject go = GameObject.Find("ToggleLagSim");
		// If the button named ToggleLagSim is not found, nothing changes, not even the flag.
		if (go)
		{
			Text txt = go.GetComponentInChildren<Text>();
			isLagSimulating = !isLagSimulating;
			txt.text = "Toggle Lag Simulator " + (isLagSimulating ? "On" : "Off");
			if (isLagSimulating)
			{
				//spawn the sim
				GameObject simGo = new GameObject("LagSimulator");
				simGo.AddComponent<PhotonLagSimulationGui>();
			}
			else
			{
				// The object is found by name, so any object called LagSimulator would be removed.
				GameObject simGo = GameObject.Find("LagSimulator");
				if (simGo)
				{
					Destroy(simGo);
				}
			}
		}
	}

	public void OnTogglePhotonStats()
	{
		GameObject go = GameObject.Find("TogglePhotonStats");
		if (go)
		{
			Text txt = go.GetComponentInChildren<Text>();
			// As with the lag toggle, the flag only flips when the button object named
			// TogglePhotonStats exists.
			isShowingPhotonStats = !isShowingPhotonStats;
			txt.text = "Toggle Photon Stats " + (isShowingPhotonStats ? "On" : "Off");
			if (isShowingPhotonStats)
			{
				//spawn the stats display
				GameObject statsGO = new GameObject("PhotonStats");
				statsGO.AddComponent<PhotonStatsGui>();
			}
			else
			{
				GameObject statsGO = GameObject.Find("PhotonStats");
				if (statsGO)
				{
					Destroy(statsGO);
				}
			}
		}
	}

	private string GetAIState()
	{
		bool isOff = !Level.Instance.Player2.AI.Enabled;
		if (!isOff)
		{
			return "On";
		}
		else
		{
			return "Off";
		}
	}

	public void SpawnRandomUnit()
	{
		Level.Instance.Player2.AI.SpawnRandomUnit();
	}

	public void OnShuffleCards()
	{
		PlayerCardsHandler.Instance.InitNewCardCycle();
	}

	public void OnShuffleAllCards()
	{
		PlayerCardsHandler.Instance.CreateCardCycleOfAllActiveUnits();
	}

	public void OnWinGame()
	{
		//we dont have a easy hook for the who won condition, so we'll just take out their general
		List<Entity> entitiesList = Level.Instance.Player2.OwnedEntities;
		// Ends the match by killing the opponent's entity with this id. Find returns null if no
		// such entity is owned.
		Entity entity = entitiesList.Find(x => x.EntityId == "ud_0_01");
		entity.Model.Kill();
	}

	public void OnLoseGame()
	{
		//we dont have a easy hook for the who lost condition, so we'll just take out their general
		List<Entity> entitiesList = Level.Instance.Player1.OwnedEntities;
		Entity entity = entitiesList.Find(x => x.EntityId == "ud_0_01");
		entity.Model.Kill();
	}

	public void SetTimeToOvertime()
	{
		Level.Instance.SetGameTime(175f);
	}

	public void SetTimeToEnd()
	{
        // Moves the clock back by 5 from its current GameTime; for example, 100 becomes 95.
        Level.Instance.SetGameTime(Level.Instance.GameTime - 5f);
	}

	public void LeaveGame()
	{
		GameManager.Instance.LeaveRoom();
	}
}
