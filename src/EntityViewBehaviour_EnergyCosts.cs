/*
 * Reacts only to the entity being dropped, by calling CreateEnergyCostsElement; its update and
 * destroy hooks do nothing.
 */
using UnityEngine;

public class EntityViewBehaviour_EnergyCosts : EntityBehaviourBase<EntityView> {

	private void CreateEnergyCostsElement() {
    }

    protected override void HandleEntityDropped()
    {
        CreateEnergyCostsElement();
    }

    public override void UpdateBehaviour()
    {
    }

    protected override void OnDestroyBehaviour() {
    }

    protected override void SetBehaviourId()
    {
        BehaviourId = "EnergyCosts";
    }

}
