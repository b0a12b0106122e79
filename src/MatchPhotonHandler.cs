/*
 * Shares each player's arena level, name, player level and commander id at match start, through
 * Photon RPCs in multiplayer or by writing local values straight into Level and GameManager
 * otherwise. Start subscribes to Level's init-finished event, which is forwarded to
 * GameManager.HandleLevelLoaded, and runs the three syncs; OnDestroy unsubscribes.
 */
using UnityEngine;
using Photon;

/// <summary>
/// Script to handle all photon calls inside the game's scene.
/// </summary>
public class MatchPhotonHandler : PunBehaviour  {

	/// <summary>
	/// Required method for photon view.
	/// </summary>
	/// <param name="stream">Stream.</param>
	/// <param name="info">Info.</param>
	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{
	}

	private void Start()
	{
		Level.Instance.OnInitFinished += HandleLevelLoadFinsished;

		SyncPlayerLevelAndHero();
		SyncPlayerName();

		SyncArenaLevel();
	}

	private void SyncArenaLevel()
	{
		if (GameManager.IsMultiplayer)
		{
			// PhotonTargets.All includes the sender, so each client runs this RPC for its own
			// value and for the opponent's.
			photonView.RPC("RPCSyncArenaLevel", PhotonTargets.All, GlobalAppData.instance.getArenaLevel());
		}
		else
		{
			Level.Instance.SyncedArenaLevel = GlobalAppData.instance.getArenaLevel();
		}
	}

	[PunRPC]
	void RPCSyncArenaLevel(int level)
	{
		// Keeps the highest level received; example: local 3 and remote 5 leave both clients at 5.
		if (Level.Instance.SyncedArenaLevel < level)
		{
			Level.Instance.SyncedArenaLevel = level;
		}
	}

	private void SyncPlayerName()
	{
		if (GameManager.IsMultiplayer)
		{
			photonView.RPC("RPCSyncPlayerName", PhotonTargets.All, GameManager.Instance.PlayerFaction, GlobalAppData.instance.playerProfile.username);
		}
		else
		{
			GameManager.Instance.LocalPlayerUserName = GlobalAppData.instance.playerProfile.username;
			GameManager.Instance.OpponentPlayerUserName = "AINormal";
		}
	}

	[PunRPC]
	public void RPCSyncPlayerName(PlayerSlot playerFaction, string name)
	{
		// The sender's slot decides whether the name is stored as local or opponent.
		if (playerFaction == GameManager.Instance.PlayerFaction)
		{
			GameManager.Instance.LocalPlayerUserName = name;
		}
		else
		{
			GameManager.Instance.OpponentPlayerUserName = name;
		}
	} 


	private void SyncPlayerLevelAndHero()
	{
		// Sync the player level and commander settings
		if (GameManager.IsMultiplayer)
		{
			photonView.RPC("RPCSyncPlayerLevel", PhotonTargets.All, GameManager.Instance.PlayerFaction, GlobalAppData.instance.GetPlayerLevelInfo().playerLevel);
			int handIndex = GlobalAppData.instance.playerProfile.currentHand;
			photonView.RPC("RPCSyncPlayerHeroId", PhotonTargets.All, GameManager.Instance.PlayerFaction, GlobalAppData.instance.playerProfile.hands[handIndex].generalID);
			
		}
		else
		{
			// Single player sets only the local level; no hero id is synced on this path.
			Level.Instance.SetPlayerLevel(GameManager.Instance.PlayerFaction,  GlobalAppData.instance.GetPlayerLevelInfo().playerLevel);
		}
	}

	[PunRPC]
	public void RPCSyncPlayerLevel(PlayerSlot playerFaction, int level)
	{
		Level.Instance.SetPlayerLevel(playerFaction, level);
	}

	[PunRPC]
	public void RPCSyncPlayerHeroId(PlayerSlot playerFaction, string heroId)
	{
		Level.Instance.SetPlayerHeroId(playerFaction, heroId);
	}

	public void OnDestroy()
	{
		Level.Instance.OnInitFinished -= HandleLevelLoadFinsished;
	}

	private void HandleLevelLoadFinsished()
	{
		if(GameManager.Instance != null)
			GameManager.Instance.HandleLevelLoaded();
	}
}
