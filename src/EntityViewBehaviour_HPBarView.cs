/*
 * Creates the entity's health bar in the in-game UI at most once. The bar is created on drop when
 * ShowType is Always, or on the first damage event when ShowType is OnDamage. Nothing is created
 * while the behaviour is disabled, and the UI is asked to recolor the bar whenever the entity
 * switches sides.
 */
using UnityEngine;
using TrueSync;

public class EntityViewBehaviour_HPBarView : EntityBehaviourBase<EntityView> {

    public HPBarShowType ShowType;
    public HPBarDestroyType DestroyType;
    public bool ShowHPText = false;
	/// <summary>
	/// Set after the first creation, so later drops and damage events do not create a second bar.
	/// </summary>
	private bool HPBarCreated = false;

    protected override void SetBehaviourId() {
        BehaviourId = "HPBar";
    }

    public override void Setup(EntityModel model, EntityView behaviourHandler) {
        base.Setup(model, behaviourHandler);
        Model.OnEntityDamaged += HandleEntityWasDamaged;
        Model.OnSwitchPlayerSide += HandleSwitchPlayerSide;
    }

    private void HandleSwitchPlayerSide() {
        // Runs on every side switch, whatever the ShowType or IsEnabled state.
        IngameUI.Instance.UpdateHPBarColorForEntity(Model.OwnEntity);
    }

    protected override void HandleEntityDeployed() {
    }

    private void HandleEntityWasDamaged(float ignoredDmgAmount, bool isSelfDamage) {
        if(ShowType == HPBarShowType.OnDamage) {
            CreateHealthBarForEntity();
        }
    }

    protected override void HandleEntityDropped() {
        if(!IsEnabled) {
            return;
        }
        if(ShowType == HPBarShowType.Always) {
            CreateHealthBarForEntity();
        }
    }

    private void CreateHealthBarForEntity() {
        if (!IsEnabled) {
            return;
        }

        if(IngameUI.Instance != null && !HPBarCreated) {
            IngameUI.Instance.CreateHealthBarForEntity(Model.OwnEntity, DestroyType, useOffset: true, showHPText: ShowHPText);
			HPBarCreated = true;
        }
    }

    public override void UpdateBehaviour() {
    }

    protected override void OnDestroyBehaviour() {
    }
}
