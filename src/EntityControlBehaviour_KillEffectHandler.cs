/*
 * Reacts to the model's health reaching zero or below by applying the outcome chosen by Type. The
 * choices are: destroy the entity; destroy it and then fire its death damage; or hand it to the
 * player who dealt the last damage, refilled and re-coloured for that side.
 */
using TrueSync;
using UnityEngine;

public class EntityControlBehaviour_KillEffectHandler : EntityBehaviourBase<EntityController>
{
    public DestroyBehaviourType Type;

    public override void Setup(EntityModel model, EntityController behaviourHandler)
    {
        base.Setup(model, behaviourHandler);
        Model.OnCurrentHealthChanged += HandleHealthChanged;
    }

    private void HandleHealthChanged()
    {
        // Runs on every health change, so further damage while at or below zero arrives here
        // again. The IsDestroyed checks stop a second Kill for the destroying types.
        if (Model.CurrentHealth <= 0)
        {
            HandleKilled();
        }
    }

    private void HandleKilled()
    {
        switch(Type)
        {
            case DestroyBehaviourType.DestroyUnit:
                if (!Model.IsDestroyed)
                {
                    Model.Kill();
                }
                break;
            case DestroyBehaviourType.SwitchSide:
                SwitchToOtherPlayer();
                break;
            case DestroyBehaviourType.DamageOnDeath:
                if (!Model.IsDestroyed)
                {
                    Model.Kill();
                    // Death damage fires after Kill, once.
                    HandleDamage();
                }
                break;
        }
    }

    private void HandleDamage()
    {
        Model.FireOnDeathDamage();
    }

    private void SwitchToOtherPlayer()
    {
        Debug.Log("Switching to other side: " + Model.LastPlayerDealingDamage);
        Player killer = Level.Instance.GetPlayerForSlot(Model.LastPlayerDealingDamage);
        // AdjustHealth takes a delta, as LooseHealth passes negative damage. Adding MaxHealth
        // lifts a health of -3 to 97 if no clamping applies, so the unit survives the switch.
        Model.AdjustHealth(Model.MaxHealth, false);
        Model.SwitchPlayer(Model.LastPlayerDealingDamage);
        Model.SetupMaterialForCurrentPlayerSlot();
        // The new owner gets the entity after the slot and material already reflect that player.
        killer.AddEntity(Model.OwnEntity);
    }


    public override void UpdateBehaviour()
    {

    }

    protected override void OnDestroyBehaviour()
    {
    }

    protected override void SetBehaviourId()
    {
        BehaviourId = "DestroyBehaviour";
    }
}
