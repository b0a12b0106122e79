/*
 * Applies damage to the entities inside a circle, either all of them or only those in the enemy or
 * neutral slot, and then spawns a visual effect scaled to that circle. Each public method routes
 * into DamageEntitiesAtPosInRange. That method checks the radius, gathers entities with a 2D
 * circle cast, sends each one a Damage tagged with the dealing slot, and places the effect. The
 * slots and the effect prefab are fixed at construction.
 */
using UnityEngine;
using System.Collections.Generic;

public class AreaDamageHandler : IDamageHandler
{
    #region members/properties
    /// <summary>
    /// Prefab cloned once per area hit and scaled uniformly by the damage radius.
    /// </summary>
    public GameObject AreaDamageEffect;

    /// <summary>
    /// Slot the enemy-only filter treats as hostile; entities in the Neutral slot count as hostile
    /// as well.
    /// </summary>
    public PlayerSlot EnemyPlayerSlot { get; private set; }
    public PlayerSlot PlayerDealingDamage { get; private set; }

    #endregion

    #region constructors
    public AreaDamageHandler(GameObject dmgEffect, PlayerSlot ownSlot, PlayerSlot enemySlot)
    {
        EnemyPlayerSlot = enemySlot;
        PlayerDealingDamage = ownSlot;
        AreaDamageEffect = dmgEffect;
    }
    #endregion

    #region public methods

    public void DamageAllEntitiesAtLocation(DamageDefinition dmgDef, Vector3 location)
    {
        DamageEntitiesAtPosInRange(location, dmgDef, false);
    }

    public void DamageAllEnemyEntitiesAtLocation(DamageDefinition dmgDef, Vector3 location)
    {
        DamageEntitiesAtPosInRange(location, dmgDef, true);
    }

    /// <summary>
    /// Although it names one entity, this hits every enemy or neutral entity within the radius
    /// around that entity's position, so the entity itself is hit only if it passes the enemy
    /// filter.
    /// </summary>
    public void DamageEntity(DamageDefinition dmgDef, Entity entity)
    {
        DamageEntitiesAtPosInRange(entity.gameObject.transform.position, dmgDef, true);
    }
    #endregion

    #region private methods

    void DamageEntitiesAtPosInRange(Vector3 pos, DamageDefinition dmgDef, bool onlyEnemyEntities)
    {
        // A zero or negative radius throws before any search, damage or effect happens.
        if(dmgDef.AreaDamageRadius <= 0)
        {
            throw new System.Exception("AreaDamageHandler: dmgDef needs to define an area damage radius!");
        }
        List<Entity> entitiesDamaged = FindEntitiesInRange(pos,  dmgDef.AreaDamageRadius, onlyEnemyEntities);
        DealDamageToEntitiesInList(entitiesDamaged, dmgDef);
        // The effect is spawned even when no entity was in range.
        PlayAreaDamageEffectAtGroundedPos(pos, dmgDef.AreaDamageRadius);
    }

    void PlayAreaDamageEffectAtGroundedPos(Vector3 pos, float radius)
    {
        GameObject effect = GameObject.Instantiate(AreaDamageEffect);
        // Z is flattened to 0 so the effect sits on the 2D plane whatever depth the caller passed.
        pos.z = 0;
        effect.transform.position = pos;
        effect.transform.localScale = new Vector3(radius, radius, radius);
    }

    void DealDamageToEntitiesInList(List<Entity> entities, DamageDefinition dmgDef)
    {
        // Each entity gets its own Damage instance, and all of them share the same
        // DamageDefinition reference.
        foreach (Entity entity in entities)
        {
            Damage dmg = new Damage()
            {
                DamageDefintion = dmgDef,
                SlotDealingDamage = PlayerDealingDamage
            };

            entity.Controller.ReceiveDamage(dmg);
        }
    }

    List<Entity> FindEntitiesInRange(Vector3 posInWorldSpace, float radius, bool onlyEnemyEntities = false)
    {
        List<Entity> entities = new List<Entity>();
        // One hit per collider; an object carrying several colliders is added, and damaged, once.
        var hits = Physics2D.CircleCastAll(posInWorldSpace, radius, Vector3.forward);
        Collider2D[] hitColldiers = new Collider2D[hits.Length];
        for(int i = 0; i < hits.Length; ++i)
        {
            hitColldiers[i] = hits[i].collider;
        }
        foreach (Collider2D hit in hitColldiers)
        {
            Entity e = hit.gameObject.GetComponent<Entity>();

            // Skips hits without an Entity and entities already collected, so each entity is
            // damaged at most once per call.
            if(e != null && !entities.Contains(e))
            {
                bool isEnemyEntity = (e.Model.PlayerSlotBelongingTo == EnemyPlayerSlot || e.Model.PlayerSlotBelongingTo == PlayerSlot.Neutral);

                if(onlyEnemyEntities)
                {
                    if (isEnemyEntity)
                    {
                        // Entities currently held by a player are excluded in both branches.
                        if (e.Model.CurrentActionState != EntityActionState.HeldByPlayer)
                        {
                            entities.Add(e);
                            continue;
                        }
                    }
                } else
                {
                    if(e.Model.CurrentActionState != EntityActionState.HeldByPlayer)
                    {
                        entities.Add(e);
                        continue;
                    }
                }
                
            }
        }

        // Returns an empty list when nothing qualifies, and the caller then damages nobody.
        return entities;
    }
    #endregion
}
