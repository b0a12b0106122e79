/*
 * Shows a deploy timer in the in-game UI from the moment the entity is dropped, and removes it if
 * the entity is destroyed before it deploys. Deploying unsubscribes that removal, so destruction
 * after deployment leaves the UI alone. Every UI call is skipped while IngameUI.Instance is null.
 */
using UnityEngine;

public class EntityViewBehaviour_DeployView : EntityBehaviourBase<EntityView> {

    protected override void SetBehaviourId() {
        BehaviourId = "DeployView";
    }

    #region implemented abstract members of EntityBehaviourBase


    public override void Setup(EntityModel model, EntityView behaviourHandler) {
        base.Setup(model, behaviourHandler);
        Model.OnDestroyed += HandleUnitDestroy;
    }

    private void HandleUnitDestroy (Entity ignoredEntity) {
        if(IngameUI.Instance != null) {
            IngameUI.Instance.RemoveDeployTimerForEntity(Model.OwnEntity);
        }
    }

    public override void UpdateBehaviour ()
    {
        
    }

    protected override void HandleEntityDeployed ()
    {
        Model.OnDestroyed -= HandleUnitDestroy;
    }

    protected override void HandleEntityDropped ()
    {
        if(IngameUI.Instance != null) {
            IngameUI.Instance.CreateDeployTimerForEntity(Model.OwnEntity, true);
        }
    }

    protected override void OnDestroyBehaviour() {
    }

    #endregion
}
