/*
 * Drains health steadily so an entity dies after its configured lifetime. Each update removes
 * MaxHealth / LifeTime per second, scaled by the frame time. No drain happens while the entity is
 * held by a player or is a ghost.
 */
using TrueSync;
using UnityEngine;


public class EntityControlBehaviour_LooseHealth : EntityBehaviourBase<EntityController>
{
    FP DeltaTime
    {
        get
        {
            return (FP)Time.deltaTime;
        }
    }

    FP DamagePerSecond
    {
        get
        {
            // A zero lifetime means no drain rather than a division by zero. For example,
            // MaxHealth 100 and LifeTime 20 drain 5 per second.
            if(Model == null || Model.EntityConfig.LifeTime == 0)
            {
                return 0;
            }
            return ((FP)Model.MaxHealth) / Model.EntityConfig.LifeTime;
        }
    }

    protected override void SetBehaviourId()
    {
        BehaviourId = "LooseHealth";
    }

    public override void Setup(EntityModel model, EntityController controller)
    {
        base.Setup(model, controller);
    }

    public override void UpdateBehaviour()
    {
        LooseHealth();
    }

    private void LooseHealth()
    {
        // For example, 5 per second over a 0.02 s frame removes 0.1 health.
        FP damage = DamagePerSecond * DeltaTime;
        if (Model.CurrentActionState != EntityActionState.HeldByPlayer && !Model.IsGhost)
        {
            Model.AdjustHealth(-damage.AsFloat(), true);
        }
    }

    protected override void HandleEntityDropped()
    {
        //Do Nothing
    }
    protected override void OnDestroyBehaviour()
    {
        //Do Nothing
    }

    protected override void HandleEntityDeployed()
    {
    }
}
