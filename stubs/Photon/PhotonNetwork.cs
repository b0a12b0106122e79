// Stand-in for Photon PUN's PhotonNetwork (PUN and the Photon servers are not available here).
using System.Collections.Generic;
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// PUN's static entry point, working as PUN does in offline mode: offlineMode = true connects at
/// once (OnConnectedToMaster); the lobby is local and lists no rooms; CreateRoom and
/// JoinRandomRoom enter a room holding only the local player, who is master client; RPCs to All
/// run here. Callbacks go synchronously to every PunBehaviour of the scene.
/// Going online (ConnectUsingSettings without offline mode) needs the relay, a later part: until
/// then it fails with an error and the client stays disconnected.
/// </summary>
public static class PhotonNetwork {
    private class Room {
        internal readonly string Name;
        internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();

        internal Room(string name) {
            Name = name;
        }
    }

    private static bool offline;
    private static bool lobby;
    private static Room room;
    private static readonly PhotonPlayer localPlayer = new PhotonPlayer();

    public static PhotonLogLevel logLevel { get; set; }

    /// <summary>
    /// Join the lobby on connecting to the master server (an online connection; offline mode has
    /// no master server).
    /// </summary>
    public static bool autoJoinLobby { get; set; }

    /// <summary>
    /// Clients in the room load the level that the master client loads with LoadLevel (online).
    /// </summary>
    public static bool automaticallySyncScene { get; set; }

    /// <summary>
    /// Remove a leaving player's networked objects from the room (online).
    /// </summary>
    public static bool autoCleanUpPlayerObjects { get; set; }

    public static PhotonPlayer player {
        get { return localPlayer; }
    }

    public static string playerName {
        get { return localPlayer.name; }
        set { localPlayer.name = value; }
    }

    public static bool offlineMode {
        get { return offline; }
        set {
            if (value == offline) {
                return;
            }
            offline = value;
            if (value) {
                Info("offline mode: connected");
                Send(b => b.OnConnectedToMaster());
            } else {
                LeaveConnection();
            }
        }
    }

    public static bool connected {
        get { return offline; }
    }

    public static bool insideLobby {
        get { return lobby; }
    }

    /// <summary>
    /// In offline mode the local player is always master client.
    /// </summary>
    public static bool isMasterClient {
        get { return offline; }
    }

    /// <summary>
    /// The players of the current room, the local one included; empty when not in a room.
    /// </summary>
    public static PhotonPlayer[] playerList {
        get { return room == null ? new PhotonPlayer[0] : room.Players.ToArray(); }
    }

    public static PhotonPlayer[] otherPlayers {
        get { return room == null ? new PhotonPlayer[0] : room.Players.FindAll(p => p != localPlayer).ToArray(); }
    }

    /// <summary>
    /// Connects to the Photon server of the settings. There is none here yet (the relay is a later
    /// part), so this fails with an error; in offline mode the client is connected already.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion) {
        if (offline) {
            Debug.LogError("PhotonNetwork.ConnectUsingSettings: offline mode is on and already connected.");
            return false;
        }
        Debug.LogError("PhotonNetwork.ConnectUsingSettings(" + gameVersion + "): no Photon server is available.");
        return false;
    }

    public static void Disconnect() {
        if (!offline) {
            return;
        }
        // As in PUN, disconnecting ends offline mode.
        offline = false;
        LeaveConnection();
    }

    public static bool JoinLobby() {
        if (!offline) {
            Debug.LogError("PhotonNetwork.JoinLobby: not connected.");
            return false;
        }
        if (room != null) {
            Debug.LogError("PhotonNetwork.JoinLobby: in a room.");
            return false;
        }
        lobby = true;
        Info("joined the lobby");
        Send(b => b.OnJoinedLobby());
        return true;
    }

    /// <summary>
    /// The lobby's open rooms. The offline lobby lists none.
    /// </summary>
    public static RoomInfo[] GetRoomList() {
        return new RoomInfo[0];
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
        if (!CanEnterRoom("CreateRoom")) {
            return false;
        }
        EnterRoom(roomName, true);
        return true;
    }

    /// <summary>
    /// In offline mode there are no other rooms: a room of its own is entered, as PUN does.
    /// </summary>
    public static bool JoinRandomRoom() {
        if (!CanEnterRoom("JoinRandomRoom")) {
            return false;
        }
        EnterRoom("offline room", false);
        return true;
    }

    public static bool LeaveRoom() {
        if (room == null) {
            Debug.LogError("PhotonNetwork.LeaveRoom: not in a room.");
            return false;
        }
        Info("left room " + room.Name);
        room = null;
        localPlayer.ID = -1;
        Send(b => b.OnLeftRoom());
        return true;
    }

    /// <summary>
    /// Loads the scene here (with automaticallySyncScene, the room's other clients follow: online).
    /// </summary>
    public static void LoadLevel(string levelName) {
        SceneManager.LoadScene(levelName);
    }

    private static bool CanEnterRoom(string operation) {
        if (!offline) {
            Debug.LogError("PhotonNetwork." + operation + ": not connected.");
            return false;
        }
        if (room != null) {
            Debug.LogError("PhotonNetwork." + operation + ": already in a room.");
            return false;
        }
        return true;
    }

    private static void EnterRoom(string roomName, bool created) {
        room = new Room(roomName);
        localPlayer.ID = 1;
        room.Players.Add(localPlayer);
        lobby = false;
        Info("joined room " + roomName);
        if (created) {
            Send(b => b.OnCreatedRoom());
        }
        Send(b => b.OnJoinedRoom());
    }

    private static void LeaveConnection() {
        room = null;
        lobby = false;
        localPlayer.ID = -1;
        Info("disconnected");
        Send(b => b.OnDisconnectedFromPhoton());
    }

    private static void Info(string message) {
        if (logLevel >= PhotonLogLevel.Informational) {
            Debug.Log("PhotonNetwork: " + message);
        }
    }

    /// <summary>
    /// Calls the callback on every PunBehaviour of the loaded scenes; one destroyed by an earlier
    /// callback is skipped.
    /// </summary>
    private static void Send(System.Action<PunBehaviour> callback) {
        foreach (PunBehaviour behaviour in Object.FindObjectsOfType<PunBehaviour>()) {
            if (behaviour != null) {
                callback(behaviour);
            }
        }
    }
}
