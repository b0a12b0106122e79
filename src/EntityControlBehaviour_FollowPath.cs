/*
 * Extends waypoint-following so a unit walks a list of waypoints instead of heading straight for
 * one. When the unit is dropped, the base class finds the target waypoint. A path is then built to
 * it from the starting waypoint nearest the unit. That starting set comes from the unit's drop
 * zone for its player slot, or from the global initial set when no Level exists. The head of
 * PathToTarget is what the unit moves toward, and touching it pops it and either advances or ends
 * the trip. Collisions with steadfast entities push two detour waypoints onto the front of the
 * path, ordered by player side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EntityControlBehaviour_FollowPath : EntityControlBehaviour_GoToWaypoint
{
    private const string LOG_TAG = "EntityControlBehaviour_FollowPath";

    public GameObject waypointPrefab;

    /// <summary>
    /// findWaypoint casts this to BoxCollider2D to read its size. When it is unset, Setup returns
    /// before subscribing to collisions, so no detour waypoints are created.
    /// </summary>
    public Collider2D unitCollider;

    private Triggerable2DColliderRelay relay;
    /// <summary>
    /// Holds the last steadfast entity that caused a detour, so repeated collision events from the
    /// same obstacle don't keep inserting corners. A different steadfast obstacle replaces it.
    /// </summary>
    private Entity lastCollidedEntity;
    
    public List<Waypoint> PathToTarget { get; set; }

    /// <summary>
    /// Null both when no path exists and when the path is empty. An empty list after the final
    /// waypoint is popped is how the end of the route is detected.
    /// </summary>
    public Waypoint CurrentWPTarget
    {
        get
        {
            if (PathToTarget != null) 
            {
                if (PathToTarget.Count > 0)
                {
                    return PathToTarget[0];
                }
            }

            return null;
        }     
    }

    public override void Setup(EntityModel model, EntityController controller)
    {
        base.Setup(model, controller);
        if (unitCollider == null)
        {
            return;
        }
        // This relay sits on unitCollider's object and reports collisions. It is separate from the
        // body relay the base class uses for waypoint triggers.
        relay = unitCollider.GetComponent<Triggerable2DColliderRelay>();
        if (relay != null)
        {
            relay.OnCollided2D += HandleColliderEntered;
        }
    }

    private Entity GetEntityFromCollider(Collider2D collider)
    {
        return collider.gameObject.GetComponent<Entity>();
    }

    protected override void SetBehaviourId()
    {
        BehaviourId = "FollowPath";
    }

    public override void UpdateBehaviour()
    {
        if (!IsEnabled)
        {
            return;
        }
        // if we move to the waypoint, set the next one
        if (Model.CurrentMoveTarget == null && CurrentWPTarget != null)
        {
           Model.CurrentMoveTarget = CurrentWPTarget.gameObject;
        }
    }

    /// <summary>
    /// Aims at the first waypoint of the path rather than at the final TargetWaypoint as the base
    /// does. It does nothing when the path is empty or unset.
    /// </summary>
    protected override void StartMoving()
    {
        if (CurrentWPTarget != null)
        {
            Model.CurrentMoveTarget = CurrentWPTarget.gameObject;
        }
    }

    protected override void FindTargetAndTraversal()
    {
        // Order matters: the base sets TargetWaypoint first, and the path search below uses it as
        // the end point.
        base.FindTargetAndTraversal();

        PathToTarget = FindPathToTargetWaypoint(TargetWaypoint);
    }

    // finding the right path to follow, based on the position of the DropZone (DropZone will return the right path-waypoints)
    // else the normal initial Waypoints will be used
    private List<Waypoint> FindPathToTargetWaypoint(Waypoint targetWaypoint)
    {
        List<Waypoint>  pathWaypoints = null;

        // With no Level instance, drop zones are not consulted and the handler's global initial
        // waypoints are used.
        if (Level.Instance != null)
        {
            DropZone currentZone = GetZoneDroppedIn();

            if (currentZone == null)
            {
                // GetZoneDroppedIn returns null only when there are no drop zones or none of them
                // has a collider.
                throw new Exception("EntityControlBehaviour_FollowPath: Couldn't find zone entity dropped in!");
            }  
            // Each drop zone keeps a set of starting waypoints per player slot, and the entry for
            // this unit's slot is taken.
            pathWaypoints = currentZone.InitialWaypointsPerPlayer.Find((x) => x.PlayerSlot == Model.PlayerSlotBelongingTo).InitialPathWaypoints;
        }
        else
        {
            pathWaypoints = WaypointHandler.Instance.InitialWaypoints;
        }

        // The path starts at the starting waypoint closest to the unit's current position, not at
        // the unit itself.
        Waypoint closestInitialWaypoint = WaypointHandler.Instance.FindClosestInitialWaypoint(transform.position, pathWaypoints);

        return WaypointHandler.Instance.FindShortesPathBetweenWaypoints(closestInitialWaypoint, targetWaypoint);
    }

    // return the zone the entity is currently in, if it's not in any, return the closest zone
    private DropZone GetZoneDroppedIn()
    {
        // Two passes. First, a containment test, where the first zone in list order wins if zones
        // overlap. Only if no zone contains the unit does the second pass pick the zone whose
        // bounds are nearest. Zones without a collider are skipped in both passes.
        foreach (DropZone zone in Level.Instance.DropZones)
        {
            if (zone.Collider == null)
            {
                continue;
            }

            Bounds colliderBounds = zone.Collider.bounds;

            if (colliderBounds.Contains(Model.OwnEntity.transform.position.ToVector2()))
            {
                // unit is in one of the bounds
                return zone;
            }
        }

        DropZone closestZone = null;
        float smallestDistance = float.PositiveInfinity;
        foreach(DropZone zone in Level.Instance.DropZones)
        {
            if (zone.Collider == null)
            {
                continue;
            }
            // ClosestPoint measures to the edge of the bounds, so a unit at y=5 next to a zone
            // spanning y 0..3 in x gets distance 2.
            Vector3 wayBetweenPositions = zone.Collider.bounds.ClosestPoint(Model.OwnEntity.transform.position) - Model.OwnEntity.transform.position;
            float currentDistance = wayBetweenPositions.magnitude;

            // The strict comparison means that on a tie the earlier zone in the list is kept.
            if (currentDistance < smallestDistance)
            {
                smallestDistance = currentDistance;
                closestZone = zone;
            }
        }

        return closestZone;
    }

    protected override void HandleWaypointTouched(Waypoint waypoint)
    {
        // Only the current head counts, so touching any other waypoint on the way is ignored and
        // waypoints are visited strictly in order.
        if (waypoint == CurrentWPTarget)
        {
            HandleCurrentWPTargetReached();
            // Temporary-tagged waypoints are destroyed after being reached; by this point they
            // have already been popped from the path.
            if (waypoint.tag == "Temporary")
            {
               Destroy(waypoint.gameObject);
            }
        }        
    }

    private void HandleCurrentWPTargetReached()
    {
        // The path is non-empty here because the caller only arrives when the touched waypoint
        // equals the head.
        PathToTarget.RemoveAt(0);
        if (CurrentWPTarget == null)
        {
            // unit has reached it's targts (currentWPtarget is the final waypoint, as it is the last of the list
            HandleReachedTarget();
        }
        else
        {
            // Points the model at the new head straight away rather than waiting for
            // UpdateBehaviour.
            HandleReachedInBetweenWaypoint();
        }
    }

    private void HandleReachedInBetweenWaypoint()
    {
        Model.CurrentMoveTarget = CurrentWPTarget.gameObject;
    }

    private void HandleColliderEntered(Collider2D other)
    {
        // check if what hit us is an enity
        Entity otherEntity = GetEntityFromCollider(other);
        // Colliders without an Entity component cannot be obstacles and are ignored.
        if (otherEntity == null)
        {
            return;
        }

        //check if it is a Obstacle Entity
        if (!(other is BoxCollider2D))
        {
            return;
        }

        // Units held by a player never create detours.
        if(Model.CurrentActionState == EntityActionState.HeldByPlayer)
        {
            return;
        }
        if (otherEntity.Model.steadfast && otherEntity != lastCollidedEntity)
        {
            // Obstacles behind the unit are ignored, treating Player1 as travelling toward higher
            // y and Player2 toward lower y.
            if (transform.position.y > other.transform.position.y && Model.PlayerSlotBelongingTo == PlayerSlot.Player1) return;
            if (transform.position.y < other.transform.position.y && Model.PlayerSlotBelongingTo == PlayerSlot.Player2) return;
            // Only recorded after the behind-checks pass, so an obstacle skipped here can still
            // trigger a detour later.
            lastCollidedEntity = otherEntity;

            // The detour passes on the side the unit is already on. Because makeWaypoint inserts
            // at index 0, the second call is visited first. For example, a Player1 unit on the
            // right visits LowerRight, then UpperRight, then the rest of its path.
            if(transform.position.x > other.transform.position.x)
            {
                if (Model.PlayerSlotBelongingTo == PlayerSlot.Player1)
                {
                    makeWaypoint(findWaypoint(other, "UpperRight"));
                    makeWaypoint(findWaypoint(other, "LowerRight"));
                }
                else
                {
                    makeWaypoint(findWaypoint(other, "LowerRight"));
                    makeWaypoint(findWaypoint(other, "UpperRight"));
                }
            }
            else if (Model.PlayerSlotBelongingTo == PlayerSlot.Player1)
            {
                makeWaypoint(findWaypoint(other, "UpperLeft"));
                makeWaypoint(findWaypoint(other, "LowerLeft"));
            }
            else
            {
                makeWaypoint(findWaypoint(other, "LowerLeft"));
                makeWaypoint(findWaypoint(other, "UpperLeft"));
            }

            // Redirects at once to the new head, the first detour corner. UpdateBehaviour only
            // reassigns when the move target is null.
            Model.CurrentMoveTarget = PathToTarget[0].gameObject;
        }
    }
    
    /// <summary>
    /// Offsets from the obstacle's centre: x by the obstacle's size.x/1.4 plus the unit's
    /// size.x/1.4, and y by the obstacle's size.y/1.5 plus the unit's size.x/1.5. For example, a
    /// 2x2 obstacle and a unit 1 wide give UpperRight at centre plus about (2.14, 2.0).
    /// </summary>
    private Vector3 findWaypoint(Collider2D other, string pos)
    {
        Vector3 targetPos = other.transform.position;
        switch (pos)
        {
            case "UpperRight":
                targetPos.x += ((BoxCollider2D)other).size.x / 1.4f + ((BoxCollider2D)unitCollider).size.x / 1.4f;
                targetPos.y += ((BoxCollider2D)other).size.y / 1.5f + ((BoxCollider2D)unitCollider).size.x / 1.5f;
                break;
            case "LowerRight":
                targetPos.x += ((BoxCollider2D)other).size.x / 1.4f + ((BoxCollider2D)unitCollider).size.x / 1.4f;
                targetPos.y -= ((BoxCollider2D)other).size.y / 1.5f + ((BoxCollider2D)unitCollider).size.x / 1.5f;
                break;
            case "UpperLeft":
                targetPos.x -= ((BoxCollider2D)other).size.x / 1.4f + ((BoxCollider2D)unitCollider).size.x / 1.4f;
                targetPos.y += ((BoxCollider2D)other).size.y / 1.5f + ((BoxCollider2D)unitCollider).size.x / 1.5f;
                break;
            case "LowerLeft":
                targetPos.x -= ((BoxCollider2D)other).size.x / 1.4f + ((BoxCollider2D)unitCollider).size.x / 1.4f;
                targetPos.y -= ((BoxCollider2D)other).size.y / 1.5f + ((BoxCollider2D)unitCollider).size.x / 1.5f;
                break;
            // Any other label leaves targetPos at the obstacle's centre, subject to the clamp
            // below.
            default:
                Debug.Log("WRONG POS");
                break;
        }
        // Clamps each corner so it never lies behind the unit. For example, a Player1 unit at y=5
        // with a corner computed at y=3 gets a corner at y=5.
        if (Model.PlayerSlotBelongingTo == PlayerSlot.Player1)
        {
            if (targetPos.y < transform.position.y)
            {
                targetPos.y = transform.position.y;
            }
        }
        else
        {
            if (targetPos.y > transform.position.y)
            {
                targetPos.y = transform.position.y;
            }
        }
        return targetPos;
    }

    private void makeWaypoint(Vector3 targetPos)
    {
        Debug.Log("CREATED WAY POINT");
        // The prefab must carry a Waypoint component. Inserting it at the front makes it the next
        // waypoint visited.
        GameObject waypoint = Instantiate(waypointPrefab);
        waypoint.transform.position = targetPos;
        Debug.Log(waypoint.transform.position + " as new waypoint");
        PathToTarget.Insert(0, waypoint.GetComponent<Waypoint>());
    }
}
