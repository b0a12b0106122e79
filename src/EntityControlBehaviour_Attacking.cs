/*
 * Drives the entity's attack handlers. Each handler is set up with the weapon config matching its
 * WeaponType. Handlers are ticked every update once the behaviour is activated and enabled and the
 * entity is not stunned. Primary handlers may fire only while the model's action state is
 * Attacking, and secondary ones from deployment on. ActivationType decides whether attacking is
 * active from the start or only after the first damage taken.
 */
using UnityEngine;
using System.Collections.Generic;

public class EntityControlBehaviour_Attacking : EntityBehaviourBase<EntityController>
{
    private const string LOG_TAG = "EntityControlBehaviour_Attacking";

    public AttackActivationType ActivationType;

    private bool IsActivated = false;
    private bool HandlersAllowedToAttack = false;

    protected override void SetBehaviourId()
    {
        BehaviourId = "Attacking";
    }

    public override void Setup(EntityModel model, EntityController behaviourHandler)
    {
        base.Setup(model, behaviourHandler);

        ConnectEvents();

        // Any activation type other than Always starts inactive, and only the damage handler below
        // can activate it later.
        IsActivated = (ActivationType == AttackActivationType.Always) ? true : false;
        
        if(Model.AttackHandlers == null || Model.AttackHandlers.Count == 0)
        {
            Debug.LogError("EntityControlBehaviour_Attacking: No attack handlers defined for attack behaviour!");
            return;
        }

		HandlersAllowedToAttack = false;
        // Non-master clients let every handler attack from the start.
        if (GameManager.IsMultiplayer && PhotonNetwork.isMasterClient == false)
        {
            HandlersAllowedToAttack = true;

        }

        foreach (var attackHandler in Model.AttackHandlers)
        {
            // Every handler's WeaponType must exist in WeaponConfigs, which holds Primary for the
            // first attack id and Secondary for later ones.
            AttackConfig attackConfig = GetConfigForAttack(attackHandler.WeaponType);
            attackHandler.Setup(attackConfig, Model);

            attackHandler.AttackingAllowed = HandlersAllowedToAttack;
        }

        if(ActivationType == AttackActivationType.OnDamageTaken)
        {
            Model.OnEntityDamaged += HandleEntityDamaged;
        }
    }

    void HandleEntityDamaged(float value, bool selfDamage)
    {
        // Unsubscribes on the first hit, so activation happens only once.
        Model.OnEntityDamaged -= HandleEntityDamaged;
        IsActivated = true;

    }

    private void ConnectEvents()
    {
        Model.OnCurrentActionStateChanged += HandleEntityActionStateChanged;
    }

    private void HandleEntityActionStateChanged(EntityActionState newState)
    {
        if(IsEnabled == false)
        {
            return;
        }

        switch (newState)
        {
            case EntityActionState.Attacking:
                HandleStartAttacking();
                break;
            default:
                // Every state other than Attacking stops the primary handlers.
                HandleStopAttacking();
                break;
        }
    }

    public AttackConfig GetConfigForAttack(WeaponType weaponType)
    {
        return Model.EntityConfig.WeaponConfigs[weaponType];
    }

    public override void UpdateBehaviour()
    {
        if(IsEnabled == false || Model.IsStunned || IsActivated == false)
        {
            return;
        }

        UpdateAttackHandlers();
    }

    private void HandleStartAttacking()
    {
        SetAttackHandlersAllowedToAttack(true);
    }

    private void HandleStopAttacking()
    {
        SetAttackHandlersAllowedToAttack(false);
    }

    private void SetAttackHandlersAllowedToAttack(bool newState)
    {
        HandlersAllowedToAttack = newState;

        // Only primary handlers follow the action state.
        List<AttackHandler> primaryAttacks = Model.AttackHandlers.FindAll(x => x.WeaponType == WeaponType.Primary);

        foreach (AttackHandler attackHandler in primaryAttacks)
        {
            attackHandler.AttackingAllowed = newState;
        }
    }

    private void UpdateAttackHandlers()
    {
        if (IsEnabled == false)
        {
            return;
        }

        foreach (var attackHandler in Model.AttackHandlers)
        {
            attackHandler.UpdateAttack();
        }
    }

    protected override void HandleEntityDropped()
    {
        
    }

    protected override void BehaviourEnabled()
    {
    }

    protected override void HandleEntityDeployed()
    {
        // Secondary handlers are allowed from deployment on, and this class never turns them off.
        List<AttackHandler> secondaryAttacks = Model.AttackHandlers.FindAll(x => x.WeaponType == WeaponType.Secondary);

        foreach (AttackHandler attackHandler in secondaryAttacks)
        {
			attackHandler.AttackingAllowed = true;
        }
    }
}
