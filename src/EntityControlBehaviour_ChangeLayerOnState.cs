/*
 * Switches the entity's GameObject layer whenever its action state changes, using a serialized
 * list of state-to-layer pairs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StateToLayerMapping
{
    public EntityActionState State;
    public string LayerName;
}

public class EntityControlBehaviour_ChangeLayerOnState : EntityBehaviourBase<EntityController>
{
    public List<StateToLayerMapping> LayerChangesPerState;

    public override void Setup(EntityModel model, EntityController behaviourHandler)
    {
        base.Setup(model, behaviourHandler);

        Model.OnCurrentActionStateChanged += HandleModelChangedState;
    }

    private void HandleModelChangedState(EntityActionState newState)
    {
        if (LayerChangesPerState == null || LayerChangesPerState.Count ==0)
        {
            return;
        }

        // Find returns the first pair for the state, so later duplicates are ignored; states
        // without a pair keep the current layer.
        StateToLayerMapping mapping = LayerChangesPerState.Find(x => x.State == newState);

        if(mapping != null)
        {
            Model.OwnEntity.gameObject.layer = LayerMask.NameToLayer(mapping.LayerName);
        }
    }

    public override void UpdateBehaviour()
    {
        
    }

    protected override void SetBehaviourId()
    {
        BehaviourId = "ChangeLayer";
    }
}
