/*
 * Moves an entity toward the waypoint nearest its model's move target. When dropped, it resolves
 * that waypoint and sets it as the model's current move target. It re-applies the target when the
 * entity enters the Moving state or the behaviour is enabled. Arrival is detected through trigger
 * events from the body's collider relay. Touching the target clears both targets and disables the
 * behaviour, and subclasses override these hooks to follow multi-step paths.
 */
using UnityEngine;

public class EntityControlBehaviour_GoToWaypoint : EntityBehaviourBase<EntityController>
{
    private const string LOG_TAG = "EntityControlBehaviour_GoToWaypoint";

    protected Waypoint TargetWaypoint { get; set; }

    protected Triggerable2DColliderRelay BodyColliderRelay
    {
        get
        {
            // Looked up on every access, logging an error each time it is missing.
            Triggerable2DColliderRelay relay = Model.OwnEntity.GetComponent<Triggerable2DColliderRelay>();
            if (relay == null)
            {
                Debug.LogError("No triggerable collider relay present on entity body!");
            }
            return relay;
        }
    }
    protected override void SetBehaviourId()
    {
        BehaviourId = "GoToWaypoint";
    }

    public override void Setup(EntityModel model, EntityController behaviourHandler)
    {
        base.Setup(model, behaviourHandler);
        Model.OnCurrentActionStateChanged += HandleCurrentActionStateChanged;
        if (BodyColliderRelay != null)
        {
            BodyColliderRelay.OnTrigger2DColliderEnter += HandleTriggerableColliderHitBody;
        }
    }

    protected override void HandleEntityDropped()
    {
        FindTargetAndTraversal();

        // Lookup must precede StartMoving, which reads the TargetWaypoint it sets.
        StartMoving();
    }

    protected virtual void FindTargetAndTraversal()
    {
        // When there is no move target, TargetWaypoint keeps its previous value, so StartMoving
        // may still aim at an earlier waypoint.
        if (Model.MoveTarget == null)
        {
            Debug.LogError(LOG_TAG + ": No move-target specified in model! Can't find path without goal.");
            return;
        }

        // Snaps the goal to the nearest known waypoint rather than using the move target's exact
        // position.
        TargetWaypoint = WaypointHandler.Instance.FindClosestWaypoint(Model.MoveTarget.transform.position);
    }

    private void HandleCurrentActionStateChanged(EntityActionState newState)
    {
        if (!IsEnabled)
        {
            return;
        }
        switch (newState)
        {
            case EntityActionState.Moving:
                StartMoving();
                break;
        }
    }

    protected virtual void StartMoving()
    {
        if (TargetWaypoint != null)
        {
            Model.CurrentMoveTarget = TargetWaypoint.gameObject;
        }
    }

    protected virtual void StopMoving()
    {
        Model.CurrentMoveTarget = null;
    }

    protected override void BehaviourEnabled()
    {
        StartMoving();
    }

    private void HandleTriggerableColliderHitBody(Collider2D collider)
    {
        // A held entity passes through waypoints without them counting as reached.
        if (Model.CurrentActionState == EntityActionState.HeldByPlayer)
        {
            return;
        }
        Waypoint touchedWaypoint = collider.GetComponent<Waypoint>();
        if (touchedWaypoint != null)
        {
            HandleWaypointTouched(touchedWaypoint);
        }
    }

    protected virtual void HandleWaypointTouched(Waypoint waypoint)
    {
        if (TargetWaypoint == waypoint)
        {
            HandleReachedTarget();
        }
    }

    protected virtual void HandleReachedTarget()
    {
        Model.CurrentMoveTarget = null;
        Model.MoveTarget = null;
        // Disabling makes HandleCurrentActionStateChanged ignore later Moving states until the
        // behaviour is enabled again.
        SetEnabled(false);
    }

    public override void UpdateBehaviour()
    {

    }

    protected override void HandleEntityDeployed()
    {
    }
}
