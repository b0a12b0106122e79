/*
 * Applies the unit's configured stat mod effects either to the owning player or to the entity
 * itself, at deploy or when the entity changes sides, depending on AddType. Setup resolves the
 * target player from the entity's slot and hooks the destruction and side-switch events.
 * AddStatMod and RemoveStatMod share the StatModAdded flag, so a removal only follows an add. For
 * an EnergyOverTime player effect it also listens to the player's energy gains and shows an energy
 * element at the entity.
 */
using UnityEngine;
using AssemblyCSharp;

public class EntityControlBehaviour_AddStatMod : EntityBehaviourBase<EntityController>
{
    public AddType AddType;

    private Player TargetPlayer;

    private bool StatModAdded;

    protected override void SetBehaviourId()
    {
        BehaviourId = "AddStatMod";
    }

    public override void Setup(EntityModel model, EntityController controller)
    {
        base.Setup(model, controller);

        // Stays null for neutral entities or when no Level exists, and then Player effects are
        // skipped.
        TargetPlayer = null;

        if (Level.Instance != null)
        {
            if(Model.PlayerSlotBelongingTo != PlayerSlot.Neutral)
            {
                TargetPlayer = Level.Instance.GetPlayerForSlot(Model.PlayerSlotBelongingTo);
            }
        }

        // This event and OnDestroyBehaviour both call RemoveStatMod; the StatModAdded flag makes
        // the second call do nothing.
        model.OnDestroyed += RemoveStatMod;
        model.OnSwitchPlayerSide += HandlePlayerSideSwitched;
    }

    private void HandlePlayerSideSwitched()
    {
        if(AddType == AddType.OnPlayerChange)
        {
            // The slot has already changed by now, so this resolves the new owner before adding.
            TargetPlayer = Level.Instance.GetPlayerForSlot(Model.PlayerSlotBelongingTo);

            AddStatMod();
        }
    }

    protected override void HandleEntityDropped()
    {
        
    }

    public override void UpdateBehaviour()
    {
        
    }

    protected override void OnDestroyBehaviour()
    {
        RemoveStatMod(null);
    }

    private void AddStatMod()
    {
        StatModAdded = true;
        foreach (StatModDefinition statModDefinition in Model.EntityConfig.StatModEffects)
        {
            // The origin tags the effect with this behaviour id and this entity, which
            // HandlePlayerGainedEnergy later matches.
            OriginDefinition origin = OriginDefinition.GetStandardBehaviourOrigin(BehaviourId, Model.OwnEntity);

            switch (statModDefinition.influenceTarget)
            {
                case InfluenceTarget.Player:
                    if (TargetPlayer == null)
                    {
                        return;
                    }
                    TargetPlayer.AddStatMod(statModDefinition, origin);

                    if(statModDefinition.StatName == "EnergyOverTime")
                    {
                        TargetPlayer.OnGainedEnergyFromStatMod += HandlePlayerGainedEnergy;
                    }

                    return;
                case InfluenceTarget.Self:
                    Model.AddStatMod(statModDefinition, origin);
                    return;
                default:
                    break;
            }
        }
    }

    private void HandlePlayerGainedEnergy(OriginDefinition origin)
    {
        // The player event fires for every energy stat mod, so only gains whose origin is this
        // behaviour on this entity show one energy element here.
        if(origin.Type == OriginType.Behaviour && origin.BehaviourId == BehaviourId && origin.OriginBehaviourEntity == Model.OwnEntity)
        {
            IngameUI.Instance.CreateEnergyElement(Model.OwnEntity.transform.position.ToVector2(), Model.PlayerSlotBelongingTo, 1);
        }
    }

    private void RemoveStatMod(Entity ignoredEntity)
    {
        // Mirrors AddStatMod: returns after the first Player or Self effect, and removes only once
        // after an add (a ghost never adds), so add and remove stay symmetric.
        if (!StatModAdded)
        {
            return;
        }
        StatModAdded = false;
        foreach (StatModDefinition statModDefinition in Model.EntityConfig.StatModEffects)
        {
            switch (statModDefinition.influenceTarget)
            {
                case InfluenceTarget.Player:
                    if (TargetPlayer != null)
                    {
                        TargetPlayer.RemoveStatMod(statModDefinition);
                    }

                    return;
                case InfluenceTarget.Self:
                    Model.RemoveStatMod(statModDefinition);
                    return;
                default:
                    break;
            }
        }
    }

    protected override void HandleEntityDeployed()
    {
        if (AddType == AddType.OnDeployed)
        {
            AddStatMod();
        }
    }

    protected override void HandleUnitDesroyed(Entity destroyedEntity)
    {
        if (TargetPlayer != null)
        {
            // Drops the energy listener when the entity is destroyed; removing a handler that was
            // never added has no effect.
            TargetPlayer.OnGainedEnergyFromStatMod -= HandlePlayerGainedEnergy;
        }
    }
}
