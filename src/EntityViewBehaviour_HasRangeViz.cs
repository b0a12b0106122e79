/*
 * Sizes the range indicators from the primary weapon's configured ranges and shows them as soon as
 * the behaviour is set up. Once the entity is dropped, it hides them and disables itself.
 */
using UnityEngine;
using TrueSync;

public class EntityViewBehaviour_HasRangeViz : EntityBehaviourBase<EntityView> {

    private const string LOG_TAG = "EntityViewBehaviour_HasRangeViz";

    public GameObject RangeIndicator;
    public GameObject MinRangeIndicator;
	
    protected override void SetBehaviourId() {
        BehaviourId = "RangeIndicator";
    }

    public override void Setup(EntityModel model, EntityView behaviourHandler) {
        base.Setup(model, behaviourHandler);

		ShowRangeIndicator();
    }

    public override void UpdateBehaviour() {
    }

    void ShowRangeIndicator() {
        // Without weapon configs or a primary weapon entry, only an error is logged, and the
        // indicators keep their current scale and visibility.
        if (Model.EntityConfig.WeaponConfigs == null) {
            Debug.LogError("EntityViewBehaviour_HasRangeViz: Model has no AttackHandlers!");
            return;
        }

        if (!Model.EntityConfig.WeaponConfigs.ContainsKey(WeaponType.Primary)) {
            Debug.LogError("EntityViewBehaviour_HasRangeViz: Model has no primary-weapon AttackHandler");
            return;
        }

        FP range = Model.EntityConfig.WeaponConfigs[WeaponType.Primary].AttackRange;
        float minRange = Model.EntityConfig.WeaponConfigs[WeaponType.Primary].MinAttackRange;

        Transform rangeIndicatorTransform = RangeIndicator.transform;
        // The range is used directly as a uniform scale, so a range of 3 gives a localScale of (3,
        // 3, 3); the min range is applied the same way.
        Vector3 newScale = new Vector3(range.AsFloat(), range.AsFloat(), range.AsFloat());

        rangeIndicatorTransform.localScale = newScale;

        if(MinRangeIndicator != null) {
            MinRangeIndicator.transform.localScale = new Vector3(minRange, minRange, minRange);
        }

        SetRangeIndicatorVisibility(true);
    }

    void SetRangeIndicatorVisibility(bool newVisState) {
        if (RangeIndicator != null) {
            RangeIndicator.SetActive(newVisState);
        }
        if(MinRangeIndicator != null) {
            // The min-range indicator is hidden through the first renderer found on it or its
            // children rather than being deactivated, so the object itself stays active.
            MinRangeIndicator.GetComponentInChildren<Renderer>().enabled = newVisState;
        }
    }

    protected override void HandleEntityDropped() {
        SetRangeIndicatorVisibility(false);
        SetEnabled(false);
    }

    protected override void OnDestroyBehaviour() {
    }

    protected override void HandleEntityDeployed() {
    }
}
