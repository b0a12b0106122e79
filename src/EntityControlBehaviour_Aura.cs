/*
 * Gives allies inside a trigger collider one stat mod from the unit's StatModEffects, chosen by
 * StatModIndex. It takes the mod away when they leave or when the aura is destroyed. Target
 * decides whether the mod goes onto each of the entity's attack handlers or onto its model.
 * EntitiesInAuraRange records who is inside, so the destroy path can undo each application.
 */
using UnityEngine;
using System.Collections.Generic;
using AssemblyCSharp;

public class EntityControlBehaviour_Aura : EntityBehaviourBase<EntityController>
{
    [SerializeField]
    private Collider2D RangeCollider;
    [SerializeField]
    private int StatModIndex;
    [SerializeField]
    private StatModTarget Target;

    public List<Entity> EntitiesInAuraRange;

    public override void UpdateBehaviour()
    {
        
    }

    protected override void OnDestroyBehaviour()
    {
        foreach (Entity entity in EntitiesInAuraRange)
        {
            // Takes this aura's effect off where HandleColliderEntered put it.
            if (Target == StatModTarget.AttackHandlers)
                entity.Model.AttackHandlers.ForEach(handler => handler.RemoveStatMod(Model.EntityConfig.StatModEffects[StatModIndex]));
            else
                entity.Model.RemoveStatMod(Model.EntityConfig.StatModEffects[StatModIndex]);
        }
    }

    protected override void SetBehaviourId()
    {
        BehaviourId = "Aura";
    }

    private Triggerable2DColliderRelay ColliderRelay
    {
        get
        {
            Triggerable2DColliderRelay relay = RangeCollider.gameObject.GetComponent<Triggerable2DColliderRelay>();
            if (relay == null)
            {
                Debug.LogError(": Couldn't find aura range collider relay!");
            }

            return relay;
        }
    }

    public override void Setup(EntityModel model, EntityController controller)
    {
        base.Setup(model, controller);

        EntitiesInAuraRange = new List<Entity>();

        if (ColliderRelay != null)
        {
            ColliderRelay.OnTrigger2DColliderEnter += HandleColliderEntered;
            ColliderRelay.OnTrigger2DColliderExit += HandleColliderLeft;
        }
    }

    private void HandleColliderEntered(Collider2D collider)
    {
        Entity entity = GetEntityFromCollider(collider);
        if (entity == null) return;

        // Only entities on the same player slot are affected.
        if(entity.Model.PlayerSlotBelongingTo != Model.PlayerSlotBelongingTo)
        {
            return;
        }

        switch (Target)
        {
            case StatModTarget.AttackHandlers:
                foreach (AttackHandler handler in entity.Model.AttackHandlers)
                {
                    handler.AddStatMod(Model.EntityConfig.StatModEffects[StatModIndex]);
                }
                break;

            case StatModTarget.Model:
                // Only model mods carry an origin; attack handler mods are added without one.
                entity.Model.AddStatMod(Model.EntityConfig.StatModEffects[StatModIndex], OriginDefinition.GetStandardBehaviourOrigin(BehaviourId, Model.OwnEntity));
                break;

            default:
                break;
        }

        // Added even when Target matches neither case, so the list tracks presence rather than
        // effect.
        EntitiesInAuraRange.Add(entity);
    }

    private void HandleColliderLeft(Collider2D collider)
    {
        Entity entity = GetEntityFromCollider(collider);
        if (entity == null) return;

        // Uses the same slot test as entering, so an entity only loses what it could have gained.
        if (entity.Model.PlayerSlotBelongingTo != Model.PlayerSlotBelongingTo)
        {
            return;
        }

        switch (Target)
        {
            case StatModTarget.AttackHandlers:
                foreach (AttackHandler handler in entity.Model.AttackHandlers)
                {
                    handler.RemoveStatMod(Model.EntityConfig.StatModEffects[StatModIndex]);
                }
                break;

            case StatModTarget.Model:
                entity.Model.RemoveStatMod(Model.EntityConfig.StatModEffects[StatModIndex]);
                break;

            default:
                break;
        }
        EntitiesInAuraRange.Remove(entity);
    }

    private Entity GetEntityFromCollider(Collider2D collider)
    {
        return collider.gameObject.GetComponent<Entity>();
    }
}
