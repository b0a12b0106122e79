/*
 * Turns TrueSync's synced trigger callbacks, which pass the other GameObject, into events carrying
 * that object's TSCollider2D. Each callback looks up the collider first and only then raises its
 * event.
 */
using Photon;
using System;
using TrueSync;
using UnityEngine;


// Needs to be sync per TrueSyncBehaviour since trigger 2d events are physic-internal and not syncable
public class TriggerableTSColliderRelay : TrueSyncBehaviour
{
    /// <summary>
    /// Empty default handlers let these events be raised with no subscriber.
    /// </summary>
    public event Action<TSCollider2D> OnSyncedTriggerColliderEnter = (TSCollider2D other) => { };
    public event Action<TSCollider2D> OnSyncedTriggerColliderStay = (TSCollider2D other) => { };
    public event Action<TSCollider2D> OnSyncedTriggerColliderExit = (TSCollider2D other) => { };

    public void OnSyncedTriggerEnter(GameObject colliderObj)
    {
        var collider = Get2DCollider(colliderObj);
         
        OnSyncedTriggerColliderEnter(collider);
    }

    public void OnSyncedTriggerStay(GameObject colliderObj)
    {
        var collider = Get2DCollider(colliderObj);
        OnSyncedTriggerColliderStay(collider);
    }

    public void OnSyncedTriggerExit(GameObject colliderObj)
    {
        var collider = Get2DCollider(colliderObj);
        OnSyncedTriggerColliderExit(collider);
    }

    public TSCollider2D Get2DCollider(GameObject go)
    {
        // An object without a TSCollider2D makes the lookup throw, so the event for that contact
        // is not raised.
        var collider = go.GetComponent<TSCollider2D>();

        if (collider == null)
        {
            throw new System.Exception("TriggerableTSColliderRelay: Unable to find 2D collider hit.");
        }

        return collider;
    }
}
