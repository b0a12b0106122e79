/*
 * Hands out Photon view IDs drawn at random from a range set by Setup, which must be called first
 * to create the assigned-ID list. Draws come from the shared seeded randomizer, so the sequence
 * depends on the synced seed and the order of calls. An entity's ID is released when its model
 * raises OnDestroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhotonViewIdGenerator
{
    private static int MinId;
    private static int MaxId;
    private static List<int> AssignedIds;

    public static void Setup(int min, int max)
    {
        MinId = min;
        MaxId = max;
        AssignedIds = new List<int>();
    }

    /// <summary>
    /// Assign a new network view Id to a given entity.
    /// </summary>
    /// <param name="entity"></param>
    public static void AssignIdToEntity(Entity entity)
    {
        int id = GetId();

        entity.photonView.viewID = id;

        entity.Model.OnDestroyed += FreeId;
    }

    private static int GetId()
    {
        int newId = -1;
        // -1 marks no draw yet; drawing repeats until a value not already assigned, and
        // Random.Next excludes max, so IDs lie in [min, max).
        while (AssignedIds.Contains(newId) || newId == -1)
        {
            newId = SeededRandomizer.Instance.GetInt(MinId,MaxId);
        }
        AssignedIds.Add(newId);

        return newId;
    }

    private static void FreeId(Entity entity)
    {
        AssignedIds.Remove(entity.photonView.viewID);
    }
}
