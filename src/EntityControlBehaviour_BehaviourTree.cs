/*
 * Creates a behaviour tree from BehaviourTreeId during Setup and ticks it each update once the
 * entity is deployed and the behaviour is enabled. Disabling the behaviour resets the action state
 * to Idle.
 */
using UnityEngine;

public class EntityControlBehaviour_BehaviourTree : EntityBehaviourBase<EntityController>
{
    private const string LOG_TAG = "EntityControlBehaviour_BehaviourTree";

    public string BehaviourTreeId;

    private IBehaviourTree HandledBehaviourTree;
    private bool HandleTree = false;

    protected override void SetBehaviourId()
    {
        BehaviourId = "BehaviourTree";
    }

    public override void Setup(EntityModel model, EntityController behaviourHandler)
    {
        base.Setup(model, behaviourHandler);

        IBehaviourTree behaviourTree = GetBehaviourTree(BehaviourTreeId);
        behaviourTree.Setup(Model.OwnEntity);

        HandledBehaviourTree = behaviourTree;
    }

    private IBehaviourTree GetBehaviourTree(string id)
    {
        // Each call returns a new tree instance; an unknown id throws, which stops Setup.
        switch (id)
        {
            case "DummyUnit":
                return new DummyUnitBehaviourTree();
            case "DummyBuilding":
                return new DummyBuildingBehaviourTree();
			case "Artillery":
				return new ArtilleryBehaviourTree();
			case "RocketTower":
				return new RocketTowerBehaviourTree();
            default:
                throw new System.Exception("EntityControlBehaviour_BehaviourTree: Cannot find behaviour tree for Id: " + id);
        }
    }

    protected override void HandleEntityDeployed()
    {
        // Ticking waits for deployment, and nothing in this class resets this flag.
        HandleTree = true;
    }

    protected override void HandleEntityDropped()
    {
    }

    public override void UpdateBehaviour()
    {
        if(IsEnabled == false || HandleTree == false)
        {
            return;
        }

        TickBehaviourTree();
    }

    private void TickBehaviourTree()
    {
        HandledBehaviourTree.TickBehaviour();
    }

    protected override void BehaviourDisabled()
    {
        Model.CurrentActionState = EntityActionState.Idle;
    }
}
