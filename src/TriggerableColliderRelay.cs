/*
 * Re-raises Unity's 3D trigger enter, stay and exit callbacks as public events; each event starts
 * with an empty handler, so it can be raised even when nobody has subscribed.
 */
using System;
using UnityEngine;

public class TriggerableColliderRelay : MonoBehaviour
{
    public event Action<Collider> OnTriggerColliderEnter = (Collider other) => { };
    public event Action<Collider> OnTriggerColliderStay = (Collider other) => { };
    public event Action<Collider> OnTriggerColliderExit = (Collider other) => { };

    private void OnTriggerEnter(Collider collider)
    {

        OnTriggerColliderEnter(collider);
    }

    private void OnTriggerStay(Collider collider)
    {
        OnTriggerColliderStay(collider);
    }

    private void OnTriggerExit(Collider collider)
    {

        OnTriggerColliderExit(collider);
    }
}
