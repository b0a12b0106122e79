/*
 * Re-raises Unity's 2D trigger and collision callbacks as events other objects can subscribe to,
 * and keeps a list of entities currently inside the trigger. An entity is added on enter and
 * removed on exit or when its model raises OnDestroyed. The destroy handler is unsubscribed on
 * each removal and, when the relay is destroyed, for every entity still listed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Triggerable2DColliderRelay : MonoBehaviour
{
    /// <summary>
    /// Each event starts with an empty handler, so raising it needs no null check.
    /// </summary>
    public event Action<Collider2D> OnTrigger2DColliderEnter = (Collider2D other) => { };
    public event Action<Collider2D> OnTrigger2DColliderStay = (Collider2D other) => { };
    public event Action<Collider2D> OnTrigger2DColliderExit = (Collider2D other) => { };
    public event Action<Collider2D> OnCollided2D = (Collider2D other) => { };

    public List<Entity> EntitiesInRange;


    private void OnTriggerEnter2D(Collider2D collider)
    {
        var myAttachedEntity = collider.GetComponent<Entity>();

        if (myAttachedEntity != null)
        {
            EntitiesInRange.Add(myAttachedEntity);
            myAttachedEntity.Model.OnDestroyed += RemoveEntityFromList;
        }

        OnTrigger2DColliderEnter(collider);
    }

    void RemoveEntityFromList(Entity entity)
    {
        entity.Model.OnDestroyed -= RemoveEntityFromList;
        EntitiesInRange.Remove(entity);
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        OnTrigger2DColliderStay(collider);
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        var myAttachedEntity = collider.GetComponent<Entity>();

        if (myAttachedEntity != null)
        {
            RemoveEntityFromList(myAttachedEntity);
        }

        OnTrigger2DColliderExit(collider);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        OnCollided2D(collision.collider);
    }

    private void OnDestroy()
    {
        EntitiesInRange.ForEach(entity => entity.Model.OnDestroyed -= RemoveEntityFromList);
    }

}
