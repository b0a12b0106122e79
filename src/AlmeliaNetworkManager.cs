/*
 * Extends Unity's legacy networking manager with a static handle to the running instance and a
 * name-keyed table of prefabs taken from the level. CopyEntityPool must run before GetPrefab,
 * because it fills both EntityPool and the spawnable prefab list that GetPrefab searches. Each
 * lifecycle override calls the base behaviour first and then logs the event name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


public class AlmeliaNetworkManager : NetworkManager
{

    public static AlmeliaNetworkManager Instance { get; private set; }

    /// <summary>
    /// Starts true and is cleared in Awake, so it stays true only while no manager instance has
    /// woken.
    /// </summary>
    public static bool IsSinglePlayer = true;

    public Dictionary<string, GameObject> EntityPool;

    private void Awake()
    {
        IsSinglePlayer = false;
        Instance = this;
    }

    public void CopyEntityPool()
    {
        // The dictionary object is shared with the level, not copied, and each of its prefabs is
        // appended to spawnPrefabs, so a second call adds every prefab again.
        EntityPool = Level.Instance.EntityPool;
        foreach (GameObject entity in EntityPool.Values)
        {
            spawnPrefabs.Add(entity);
        }
    }

	void Start () {
		
	}
	
	void Update () {
		
	}

    public GameObject GetPrefab(string unitName)
    {
        // An unknown name throws KeyNotFoundException; the match in spawnPrefabs is by object
        // name, and Find returns null when no prefab has that name.
        GameObject prefab = EntityPool[unitName];
        return spawnPrefabs.Find(y => y.name == prefab.name);
    }


    public override void OnServerAddPlayer(NetworkConnection conn, short playerControllerId)
    {
        base.OnServerAddPlayer(conn, playerControllerId);

        Debug.Log("OnServerAddPlayer");
    }


    public override void OnClientConnect(NetworkConnection conn)
    {
          base.OnClientConnect(conn);
          Debug.Log("OnClientConnect");
    }

    public override void OnClientSceneChanged(NetworkConnection conn)
    {
        base.OnClientSceneChanged(conn);
    }

    public override void OnStartClient(NetworkClient client)
    {
        base.OnStartClient(client);
        Debug.Log("OnStartClient");
    }

    public override void OnStopClient()
    {
        base.OnStopClient();
        Debug.Log("OnStopClient");
    }

    public override void OnStartHost()
    {
        base.OnStartHost();
        Debug.Log("OnStartHost");
    }

    public override void OnStopHost()
    {
        base.OnStopHost();
        Debug.Log("OnStopHost");
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        Debug.Log("OnStartServer");
    }

    public override void OnStopServer()
    {
        base.OnStopServer();
        Debug.Log("OnStopServer");
    }
}
