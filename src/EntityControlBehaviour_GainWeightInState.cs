/*
 * Makes an entity immovable and steadfast while it is in one configured action state. It does this
 * by freezing all Rigidbody2D constraints. Entering a second configured state restores the
 * constraints captured at setup and clears steadfast.
 */
using UnityEngine;

public class EntityControlBehaviour_GainWeightInState : EntityBehaviourBase<EntityController>
{
    public EntityActionState StateToGainWeight;
    public EntityActionState StateToLooseWeight;
    public int WeightToGain;
    

    private Rigidbody2D EntityRigidbody;
    private float StartingWeight;
    private RigidbodyConstraints2D StartingConstraints;


    public override void Setup(EntityModel model, EntityController behaviourHandler)
    {
        base.Setup(model, behaviourHandler);
        EntityRigidbody = Model.OwnEntity.GetComponent<Rigidbody2D>();
        StartingWeight = EntityRigidbody.mass;
        // Captured once here, so LooseWeight overwrites any constraints set elsewhere afterwards
        // with these.
        StartingConstraints = EntityRigidbody.constraints;
        Model.OnCurrentActionStateChanged += HandleStateChange;
    }

    private void HandleStateChange(EntityActionState newState)
    {
        // If both configured states are the same value, only this gain branch runs.
        if(newState == StateToGainWeight)
        {
            GainWeight();
            // FollowPath reads steadfast to decide whether a collision with this entity triggers a
            // detour.
            Model.steadfast = true;
        }
        else if(newState == StateToLooseWeight)
        {
            LooseWeight();
            Model.steadfast = false;
        }
    }

    private void GainWeight()
    {
        EntityRigidbody.constraints = RigidbodyConstraints2D.FreezeAll;
    }

    private void LooseWeight()
    {
        EntityRigidbody.constraints = StartingConstraints;
    }

    public override void UpdateBehaviour()
    {
    }

    protected override void SetBehaviourId()
    {
        BehaviourId = "GainWeight";
    }
}
