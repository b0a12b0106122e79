/*
 * Moves and turns a TrueSync 2D transform on each synced step, scaling Direction and rotation by
 * the synced delta time, so both act as rates per unit of synced time.
 */
using Photon;
using TrueSync;
using UnityEngine;

public class TransformMoveTest : TrueSyncBehaviour
{
    public TSVector2 Direction;
    public FP rotation;

    public override void OnSyncedStart()
    {
        Debug.Log("Started on " + gameObject.name);

        var circleCollider = GetComponent<TSCircleCollider2D>();
        if (circleCollider != null)
        {
        }
    }

    public override void OnSyncedUpdate()
    {
        tsTransform2D.Translate(Direction * TrueSyncManager.DeltaTime);
        tsTransform2D.Rotate(rotation * TrueSyncManager.DeltaTime);
    }
}
