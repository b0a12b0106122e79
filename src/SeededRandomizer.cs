/*
 * Shares one random seed across peers and serves integers from it. The master client, or a
 * single-player game, picks the seed from the current time and either sends it by RPC to all
 * players or applies it directly. GetInt needs SyncRandomSeed to have run first, since that is
 * where the generator is created.
 */
using System;
using UnityEngine;

public class SeededRandomizer : Photon.PunBehaviour
{
    public static SeededRandomizer Instance;
    private static System.Random RandomInstance;

    public int Seed;


    void Awake()
    {
        Instance = this;
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    public void CreateAndSyncSeed()
    {
        if (PhotonNetwork.isMasterClient || GameManager.IsSinglePlayer)
        {
            var seed = GetRandomizerSeed();
            SyncRandomizerSeed(seed);
        }
    }

    private int GetRandomizerSeed()
    {
        // Whole seconds since 1970-01-01 UTC, cast to int.
        return (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds;
    }

    private void SyncRandomizerSeed(int seed)
    {
        if (GameManager.IsMultiplayer)
        {
            photonView.RPC("SyncRandomSeed", PhotonTargets.All, seed);
        }
        else
        {
            SyncRandomSeed(seed);
        }
    }

    [PunRPC]
    private void SyncRandomSeed(int syncedSeed)
    {
        Seed = syncedSeed;
        RandomInstance = new System.Random(Seed );
        Debug.Log("Setting seed : " + syncedSeed);
    }

    public int GetInt(int min, int max)
    {
        return RandomInstance.Next(min,max);
    }
}
