/*
 * Networked unit component that keeps its model in step across Photon clients. Update runs
 * UpdateSync, where the master client broadcasts each attack handler's target and a lifeline on a
 * fixed interval. Other clients kill the unit if no lifeline arrives within the window. The Send
 * and Sync methods route target, aggro, last damaging slot and health changes through RPCs in
 * multiplayer. Health and the last damaging slot are set directly in single player.
 */
using UnityEngine;

public class Entity : Photon.PunBehaviour
{
	[System.NonSerialized]
	public string EntityId;
	public EntityModel Model;
	public EntityController Controller;
	public EntityView View;

	float CurrentSyncTime;
	float SyncWindow = 0.25f; //sync each quarter second

	float TimeSinceLastLifeLine;
	float LifeLineWindow = 20f; //kill when no life line in 20 sek

	public void AssignID()
	{
		PhotonViewIdGenerator.AssignIdToEntity(this);
	}

	public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
	{

	}

	public void UpdateSync()
	{
		// The lifeline count is skipped while the player holds the unit, so a dragged unit is not
		// killed for silence.
		if (GameManager.IsMultiplayer && !PhotonNetwork.isMasterClient && Model.CurrentActionState != EntityActionState.HeldByPlayer)
		{
			//client is checking if in lifelineWindow i received a lifeline
			TimeSinceLastLifeLine += Time.deltaTime;

			if (TimeSinceLastLifeLine >= LifeLineWindow)
			{
                Model.Kill();
			}

		}

		if (GameManager.IsSinglePlayer || !PhotonNetwork.isMasterClient)
		{
			return;
		}

		if (Model.CurrentActionState == EntityActionState.HeldByPlayer || Model.IsGhost) //drag-drop
		{
			return;
		}

		// Subtracting the window keeps the leftover time. For example, frames of 0.1 s reach 0.3,
		// send, and carry 0.05 into the next window.
		CurrentSyncTime += Time.deltaTime;

		if (CurrentSyncTime < SyncWindow)
		{
			return;
		}
		CurrentSyncTime -= SyncWindow;

		foreach (AttackHandler attackHandler in Model.AttackHandlers)
		{
			// The index is the handler's position in AttackHandlers, and receivers look it up in
			// their own list, so all clients need the same handler order. A value of -1 means no
			// target.
			int index = Model.AttackHandlers.IndexOf(attackHandler);
			int targetViewId = -1;
			if (attackHandler.CurrentAttackTarget != null)
			{
				targetViewId = attackHandler.CurrentAttackTarget.photonView.viewID;
			}

			// Units that lost their photonView are removed instead of sending.
			if (photonView == null)
			{
				if (this != null && !Model.IsGhost)
				{
					Model.Remove();
				}
				return;
			}

			photonView.RPC("RPCSyncAttackHandlerTarget", PhotonTargets.All, index, targetViewId);
		}

		photonView.RPC("RPCSendLifeLine", PhotonTargets.All);
	}

	[PunRPC]
	public void RPCSendLifeLine()
	{
		TimeSinceLastLifeLine = 0f;
	}

	public void SyncAttackHandlerTarget(AttackHandler handler, Entity targetEntity)
	{
		// Compares with Unity's overloaded null, which is true once the component has been
		// destroyed.
		if (this == null)
		{
			return;
		}

		// Only the master broadcasts target changes, and it sends nothing while the unit is held
		// by the player.
		if (PhotonNetwork.isMasterClient)
		{
			if (Model.CurrentActionState == EntityActionState.HeldByPlayer)
			{
				return;
			}
			int index = Model.AttackHandlers.IndexOf(handler);
			int targetViewId = -1;
			if (targetEntity != null)
			{
				targetViewId = targetEntity.photonView.viewID;
			}
			photonView.RPC("RPCSyncAttackHandlerTarget", PhotonTargets.All, index, targetViewId);
		}
	}

	[PunRPC]
	public void RPCSyncAttackHandlerTarget(int handlerIndex, int targetViewId)
	{
		// The master already holds these targets, because it computed them from its own range
		// triggers.
		if (PhotonNetwork.isMasterClient)
		{ //dont handle the attack requests it issued itself, only update idle castles
			return;
		}
		// Indexes outside the receiver's handler list are ignored.
		if (handlerIndex < 0 || handlerIndex >= Model.AttackHandlers.Count)
		{
			return;
		}
		AttackHandler handler = Model.AttackHandlers[handlerIndex];
		Entity entityTarget = Level.Instance.GetEntityWithPhotonId(targetViewId);
		handler.SyncCurrentTarget(entityTarget);
	}

	public void SyncAggroTarget(Entity targetEntity)
	{
		if (this == null)
		{
			return;
		}

		if (PhotonNetwork.isMasterClient)
		{
			if (Model.CurrentActionState == EntityActionState.HeldByPlayer)
			{
				return;
			}
			int targetViewId = -1;
			if (targetEntity != null)
			{
				targetViewId = targetEntity.photonView.viewID;
			}

			if (photonView == null)
			{
				if (this != null && !Model.IsGhost)
				{
					Model.Remove();
				}
				return;
			}

			photonView.RPC("RPCSyncAggroTarget", PhotonTargets.All, targetViewId);
		}
	}

	[PunRPC]
	public void RPCSyncAggroTarget(int targetViewid)
	{
		if (PhotonNetwork.isMasterClient)
		{ //dont handle the attack requests it issued itself, only update idle castles
			return;
		}
		Entity entityTarget = Level.Instance.GetEntityWithPhotonId(targetViewid);
		Model.CurrentAggroTarget = entityTarget;

	}

	public void SendPlayerDealingDamage(PlayerSlot slotDealingDamage)
	{
		if (this == null)
		{
			return;
		}

		if (GameManager.IsMultiplayer)
		{
			// In multiplayer only the master announces who dealt damage, and it reaches everyone,
			// itself included, through the RPC.
			if (PhotonNetwork.isMasterClient)
			{
				photonView.RPC("RPCSyncLastPlayerDealingDamage", PhotonTargets.All, slotDealingDamage);
			}
		}
		else
		{
			Model.LastPlayerDealingDamage = slotDealingDamage;
		}
	}

	[PunRPC]
	public void RPCSyncLastPlayerDealingDamage(PlayerSlot slotDealingDmg)
	{
		Model.LastPlayerDealingDamage = slotDealingDmg;
	}

	public void SendSetHealth(float value, bool selfDamage)
	{
		if (this == null)
		{
			return;
		}
		if (GameManager.IsMultiplayer)
		{
			if (photonView == null)
			{
				if (this != null && !Model.IsGhost)
				{
					Model.Remove();
				}
				return;
			}

			// In multiplayer the health change is applied on every client, the sender included,
			// through the RPC.
			photonView.RPC("RPCSetHealth", PhotonTargets.All, value, selfDamage);
		}
		else
		{
			Model.SyncSetHealth(value, selfDamage);
		}
	}

	[PunRPC]
	public void RPCSetHealth(float value, bool selfDamage)
	{
		Model.SyncSetHealth(value, selfDamage);
	}

	public void Update()
	{
		UpdateSync();
	}
}
