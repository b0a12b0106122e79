/*
 * Tracks enemy entities inside a trigger circle and turns the first of them into the model's aggro
 * and move target. Enter and exit events come through a collider relay. An entity joins the list
 * only if it is an enemy, not held by a player, and its unit type overlaps the config's
 * AggroTypes. UpdateModelAggroTarget writes the first listed entity to the model, and for ground
 * units it drops the target when a Landmarks collider blocks the line. Non-master multiplayer
 * clients only copy an existing aggro target into the move target. Each listed entity's
 * OnDestroyed is hooked so dead units leave the list.
 */
using UnityEngine;
using System.Collections.Generic;
using Warzone.Helper;

public class EntityControlBehaviour_Aggroable : EntityBehaviourBase<EntityController>
{
    private const string LOG_TAG = "EntityBehaviour_Aggroable";

    /// <summary>
    /// Setup sets its radius from AggroRange; enter and exit events arrive through a relay
    /// component on the same object.
    /// </summary>
    public CircleCollider2D AggroRangeCollider;
    /// <summary>
    /// Holds enemies in range in the order they entered, and the first one is the current target.
    /// </summary>
    public List<Entity> EntitiesInAggroRange;

    private UnitType AggroTypes
    {
        get { return Model.EntityConfig.AggroTypes;  }
    }

    private Entity CurrentlyAggroedEntity
    {
        get
        {
            if(EntitiesInAggroRange != null && EntitiesInAggroRange.Count > 0)
            {
                return EntitiesInAggroRange[0];
            }
            
            return null;
        }
    }

    private Triggerable2DColliderRelay ColliderRelay
    {
        get
        {
            // The relay is looked up on every access, so Setup fetches it three times.
            Triggerable2DColliderRelay relay = AggroRangeCollider.gameObject.GetComponent<Triggerable2DColliderRelay>();
            if(relay == null)
            {
                Debug.LogError("EntityBehaviour_Aggroable: Couldn't find aggro range collider relay!");
            }

            return relay;
        }
    }

    public override void Setup(EntityModel model, EntityController controller)
    {
        base.Setup(model, controller);

        EntitiesInAggroRange = new List<Entity>();
        
        AggroRangeCollider.radius = Model.EntityConfig.AggroRange;
        
        Model.OnCurrentActionStateChanged += HandleCurrentActionStateChanged;

        if(ColliderRelay != null)
        {
            ColliderRelay.OnTrigger2DColliderEnter += HandleColliderEntered;
            ColliderRelay.OnTrigger2DColliderExit += HandleColliderLeft;
        }
    }

    private void HandleCurrentActionStateChanged(EntityActionState newState)
    {
        if(IsEnabled == false)
        {
            return;
        }

        if(newState == EntityActionState.Moving)
        {
            StartMoving();
        }
    }

    protected override void SetBehaviourId()
    {
        BehaviourId = "Aggro";
    }

    protected override void HandleEntityDropped()
    {
        
    }

    private void HandleColliderEntered(Collider2D collider)
    {
        if(Model.IsGhost)
        {
            return;
        }

        Entity entityInRange = GetEntityFromCollider(collider);

        if (entityInRange == null) return;

        bool isSelf = Model.EntityIsSelf(entityInRange);
        bool isEnemy = Model.PlayerSlotBelongingTo != entityInRange.Model.PlayerSlotBelongingTo;
        bool alreadyInside = EntitiesInAggroRange.Contains(entityInRange);
        // A bit test: with AggroTypes Building | Ground, a Ground unit gives a non-zero result and
        // is kept, while an Air unit gives zero and is ignored.
        bool containsSameType = ((entityInRange.Model.EntityConfig.UnitType & AggroTypes) != 0);
        bool isBeingControlled = entityInRange.Model.CurrentActionState == EntityActionState.HeldByPlayer;

        // Rejects itself, duplicates, allies, types it cannot attack and units held by a player.
        if (isSelf || alreadyInside || !containsSameType || !isEnemy || Model.IsGhost || isBeingControlled ) return;

        EntitiesInAggroRange.Add(entityInRange);

        SortEntitiesInAggroRange();

        entityInRange.Model.OnDestroyed += HandleEntityInRangeKilled;
    }

    private void SortEntitiesInAggroRange()
    {
    }

    private void HandleEntityInRangeKilled(Entity entity)
    {
        EntitiesInAggroRange.Remove(entity);
        // Clears the target even when a different listed entity died; the next master update picks
        // the new first entry.
        Model.CurrentAggroTarget = null;

        if(entity == null || entity.Model == null)
        {
            Debug.LogError("Aggroable -> HandleEntityInRangeKilled: entity is null: " + (entity == null));
            if(entity != null)
            {
                Debug.LogError("and model is null: " + (entity.Model == null));
            }
            return;
        }

        entity.Model.OnDestroyed -= HandleEntityInRangeKilled;
    }

    private void UpdateModelAggroTarget()
    {
        // Non-master clients only follow the aggro target they already have, turning it into the
        // move target.
        if (GameManager.IsMultiplayer && PhotonNetwork.isMasterClient == false)
        {
            if (Model.CurrentAggroTarget != null)
            {
                Model.CurrentMoveTarget = Model.CurrentAggroTarget.gameObject;
            }
            return;
        }

        if (CurrentlyAggroedEntity != null)
        {
            // Only ground units check line of sight, so air units target straight through
            // Landmarks.
            if (Model.EntityConfig.UnitType == UnitType.Ground)
            {
                Vector3 start = Model.OwnEntity.transform.position;
                Vector3 target = CurrentlyAggroedEntity.transform.position;

                bool blockedByLayer = ColliderRaycastCheckWithLayer(start, target, "Landmarks");
                if (blockedByLayer == true)
                {
                    Model.CurrentAggroTarget = null;
                    return;
                }
            }

            // The aggro target is set either way, but the move target is only taken over while
            // this behaviour is enabled.
            Model.CurrentAggroTarget = CurrentlyAggroedEntity;
            if (IsEnabled)
            {
                Model.CurrentMoveTarget = CurrentlyAggroedEntity.gameObject;
            }
        }
        else
        {
            // The last enemy left: as when it dies, the next update goes back to the path.
            Model.CurrentAggroTarget = null;
        }
    }

    private bool ColliderRaycastCheckWithLayer(Vector3 start, Vector3 target, string layerName)
    {
        int layerIndex = LayerMask.NameToLayer(layerName);
        RaycastHit2D[] hits;

        Vector2 ray = target - start;
        // Casts along the whole segment and reports a block if any hit collider sits on the named
        // layer.
        hits = Physics2D.RaycastAll(start.ToVector2(), ray.normalized, ray.magnitude);

        Debug.DrawLine(start, start + ray.normalized.ToVector3() * ray.magnitude);

        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider.gameObject.layer == layerIndex)
            {
                return true;
            }
        }

        return false;
    }

    private void HandleColliderLeft(Collider2D collider)
    {
        Entity entityInRange = GetEntityFromCollider(collider);

        if (entityInRange == null) return;

        EntitiesInAggroRange.Remove(entityInRange);
        // Unsubscribes before retargeting, so a unit that left no longer calls the kill handler.
        entityInRange.Model.OnDestroyed -= HandleEntityInRangeKilled;
        UpdateModelAggroTarget();
    }

    private Entity GetEntityFromCollider(Collider2D collider)
    {
        return collider.gameObject.GetComponent<Entity>();
    }

    public override void UpdateBehaviour()
    {
        // Non-master clients refresh every frame, even while this behaviour is disabled.
        if (GameManager.IsMultiplayer && PhotonNetwork.isMasterClient == false)
        {
            UpdateModelAggroTarget();
            return;
        }

        // The master skips the update when nothing is in range; the aggro target was cleared when
        // the last one left or died.
        if (IsEnabled == false || CurrentlyAggroedEntity == null)
        {
            return;
        }

        UpdateModelAggroTarget();
    }

    protected override void BehaviourEnabled()
    {
        // When re-enabled, it aims at the first entity in range right away, if there is one.
        StartMoving();
    }

    protected override void BehaviourDisabled()
    {
        // Clears both targets so the entity stops chasing.
        StopMoving();
    }

    private void StartMoving()
    {
        if(CurrentlyAggroedEntity == null)
        {
            return;
        }

        Model.CurrentAggroTarget = CurrentlyAggroedEntity;
        Model.CurrentMoveTarget = CurrentlyAggroedEntity.gameObject;
    }

    private void StopMoving()
    {
        Model.CurrentAggroTarget = null;
        Model.CurrentMoveTarget = null;
    }

    protected override void OnDestroyBehaviour()
    {
        if(Model != null)
        {
            Model.OnCurrentActionStateChanged -= HandleCurrentActionStateChanged;
        }

        // Unhooks from every entity still listed, so their later destruction does not call back
        // into this behaviour.
        foreach (Entity entity in EntitiesInAggroRange)
        {
            if (entity != null && entity.Model != null)
            {
                entity.Model.OnDestroyed -= HandleEntityInRangeKilled;
            }
        }
    }

    protected override void HandleUnitDesroyed(Entity destroyedEntity)
    {
        foreach (Entity entity in EntitiesInAggroRange)
        {
            entity.Model.OnDestroyed -= HandleEntityInRangeKilled;
        }
    }

    protected override void HandleEntityDeployed()
    {
        //nothing to do
    }
}
