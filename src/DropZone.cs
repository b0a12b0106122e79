/*
 * Marks an area where cards or entities may be dropped, keeping the list of player slots allowed
 * to drop there. Setup fills that list: with no entity it stays empty, and with an entity only its
 * owner is allowed, changed when that entity is destroyed according to Type and the last player to
 * deal it damage. When AllowMesh is set, the mesh starts hidden, and Level hand and selection
 * events show it only while the local player holds something, may not drop here and is not holding
 * a spell. The handlers use Mesh, which Start takes from the children when the inspector leaves it
 * unset.
 */
using System.Collections.Generic;
using UnityEngine;

public class DropZone : MonoBehaviour
{
    public Collider2D Collider;
    public bool AllowMesh;
    Entity EntityBoundTo;
    public List<InitialWaypointsForPlayer> InitialWaypointsPerPlayer;
    public MeshRenderer Mesh;

    public DropZoneType Type;
    public PlayerSlot SpecificPlayerToUnlockZone;

    public List<PlayerSlot> PlayersAllowedToDrop;
    /// <summary>
    /// True when the local player's faction is in PlayersAllowedToDrop, the same check the
    /// visibility handlers make.
    /// </summary>
    public bool LocalPlayerCanDropHere
    {
        get
        {
            return PlayersAllowedToDrop.Contains(GameManager.Instance.PlayerFaction);
        }
    }

    public void Start()
	{
		Collider = GetComponentInChildren<Collider2D>();
        if (Mesh == null)
        {
            Mesh = GetComponentInChildren<MeshRenderer>();
        }
        if (AllowMesh)
        {
            Hide();
        }
	}

    /// <summary>
    /// Subscribes to Level events only when AllowMesh is set, so zones without a mesh never change
    /// visibility.
    /// </summary>
    public void Setup(Entity entity)
    {
        if (entity == null)
        {
            // With no bound entity there is no destroy hook, so this list stays empty unless other
            // code adds to it.
            PlayersAllowedToDrop = new List<PlayerSlot>();
            
            if (AllowMesh)
            {
                Level.Instance.OnEntitiesInHandAmoungChanged += HandleEntitiesInHandAmountChanged;
                Level.Instance.OnCardsSelectedAmountChanged += HandleCardsSelectedAmountChanged;
            }
        }
        else
        {
            EntityBoundTo = entity;
            PlayersAllowedToDrop = new List<PlayerSlot>();
            PlayersAllowedToDrop.Add(entity.Model.PlayerSlotBelongingTo);
            // This hook is the only path that changes the list after Setup.
            EntityBoundTo.Model.OnDestroyed += HandleBoundEntityDestroyed;
            if (AllowMesh)
            {
                Level.Instance.OnEntitiesInHandAmoungChanged += HandleEntitiesInHandAmountChanged;
                Level.Instance.OnCardsSelectedAmountChanged += HandleCardsSelectedAmountChanged;
            }
        }
    }

    private void HandleBoundEntityDestroyed(Entity ignoredEntity)
    {
        // Type values not handled here leave the list unchanged.
        switch (Type)
        {
            case DropZoneType.AllowOtherPlayerOnDestroy:
                PlayerSlot victor = EntityBoundTo.Model.LastPlayerDealingDamage;
                // Adds without clearing, so the owner keeps access and a repeat of the owner is
                // harmless to Contains.
                PlayersAllowedToDrop.Add(victor);
                break;
            case DropZoneType.SetToVictorOnDestroy:
                PlayersAllowedToDrop.Clear();
                PlayerSlot victorToDrop = EntityBoundTo.Model.LastPlayerDealingDamage;
                PlayersAllowedToDrop.Add(victorToDrop);
                break;
            case DropZoneType.UnlockForSpecificVictor:
                PlayersAllowedToDrop.Clear();
                PlayerSlot specificVictor = EntityBoundTo.Model.LastPlayerDealingDamage;
                // If the last damage came from another player, the cleared list stays empty and no
                // one may drop here, e.g. SpecificPlayerToUnlockZone Player2 destroyed by Player1.
                if (specificVictor == SpecificPlayerToUnlockZone)
                {
                    PlayersAllowedToDrop.Add(specificVictor);
                }
                break;
        }

        // Once the local player gains access, the warning mesh is hidden.
        if (LocalPlayerCanDropHere)
        {
            SetMeshVisibility(false);
        }
    }

    private void HandleEntitiesInHandAmountChanged(int newAmount)
    {
        bool handIsEmpty = newAmount == 0;
        var alliance = GameManager.Instance.PlayerFaction;
        bool isDropForPlayer = PlayersAllowedToDrop.Contains(alliance);
        bool playerIsHoldingSpell = Level.Instance.PlayerIsHoldingSpell;
        // Example: 3 entities in hand, local player not allowed, no spell held, so the mesh is
        // shown; an empty hand hides it.
        SetMeshVisibility(!handIsEmpty && !isDropForPlayer && !playerIsHoldingSpell);
    }

    /// <summary>
    /// Same rule as the hand handler, so whichever of the two events fired last sets the mesh
    /// state.
    /// </summary>
    private void HandleCardsSelectedAmountChanged(int newAmount)
    {
        bool handIsEmpty = newAmount == 0;
        var alliance = GameManager.Instance.PlayerFaction;
        bool isDropForPlayer = PlayersAllowedToDrop.Contains(alliance);
        bool playerIsHoldingSpell = Level.Instance.PlayerIsHoldingSpell;
        SetMeshVisibility(!handIsEmpty && !isDropForPlayer && !playerIsHoldingSpell);
    }

	public void Show()
    {
        SetMeshVisibility(true);
	}

	public void Hide()
    {
        SetMeshVisibility(false);
	}

    private void SetMeshVisibility(bool newState)
    {
        Mesh.enabled = newState;
    }
}
