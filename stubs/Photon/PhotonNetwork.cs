// Stand-in for Photon PUN's PhotonNetwork (PUN and the Photon servers are not available here).
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Photon;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// PUN's static entry point.
/// Offline mode works as PUN's: offlineMode = true connects at once (OnConnectedToMaster); the
/// lobby lists no rooms; CreateRoom and JoinRandomRoom enter a room holding only the local player,
/// who is master client; RPCs to All run here.
/// Online, ConnectUsingSettings connects to the relay on 127.0.0.1 (port: WARZONE_RELAY_PORT,
/// default 5055; see PhotonRelay), which stands in for the Photon server: lobby, rooms, players
/// and their properties, RPCs, level loads and lockstep inputs go through it to the other clients
/// of the room. Requests are answered later: what comes back is handled on the main thread, each
/// frame (PhotonHandler); after a level load that a master client sent, the rest waits for the
/// next frame, when the level is there.
/// Callbacks go to every PunBehaviour of the loaded scenes.
/// </summary>
public static class PhotonNetwork {
    private class Room {
        internal readonly string Name;
        internal readonly List<PhotonPlayer> Players = new List<PhotonPlayer>();
        internal int MasterId;

        internal Room(string name) {
            Name = name;
        }
    }

    private static bool offline;
    private static PhotonConnection connection;
    private static bool online;
    private static PhotonHandler handler;
    private static bool lobby;
    private static RoomInfo[] lobbyRooms = new RoomInfo[0];
    private static Room room;
    private static readonly PhotonPlayer localPlayer = new PhotonPlayer();

    public static PhotonLogLevel logLevel { get; set; }

    /// <summary>
    /// Join the lobby on connecting to the relay (offline mode has no lobby to join by itself).
    /// </summary>
    public static bool autoJoinLobby { get; set; }

    /// <summary>
    /// Clients in the room load the level that the master client loads with LoadLevel (online).
    /// </summary>
    public static bool automaticallySyncScene { get; set; }

    /// <summary>
    /// Remove a leaving player's networked objects from the room. Objects are never instantiated
    /// over the network here, so there is nothing to remove either way.
    /// </summary>
    public static bool autoCleanUpPlayerObjects { get; set; }

    public static PhotonPlayer player {
        get { return localPlayer; }
    }

    /// <summary>
    /// The local player's name; in a room online, the other clients get the new name.
    /// </summary>
    public static string playerName {
        get { return localPlayer.name; }
        set {
            localPlayer.name = value;
            if (InRoomOnline) {
                connection.Send(new JObject { ["op"] = "player", ["id"] = localPlayer.ID, ["name"] = value });
            }
        }
    }

    public static bool offlineMode {
        get { return offline; }
        set {
            if (value == offline) {
                return;
            }
            if (value && connection != null) {
                Debug.LogError("PhotonNetwork.offlineMode: connected to the relay; disconnect first.");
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
        get { return offline || online; }
    }

    public static bool insideLobby {
        get { return lobby; }
    }

    /// <summary>
    /// In offline mode the local player is always master client; online, when the room says so.
    /// </summary>
    public static bool isMasterClient {
        get { return offline || (room != null && room.MasterId == localPlayer.ID); }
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
    /// Connected to the relay (the connection is open, whether or not it has answered yet).
    /// </summary>
    internal static bool OnRelay {
        get { return connection != null; }
    }

    private static bool InRoomOnline {
        get { return connection != null && room != null; }
    }

    /// <summary>
    /// Connects to the relay; OnConnectedToMaster follows (and with autoJoinLobby, the lobby is
    /// joined). False with an error when offline mode is on, when already connected, or when no
    /// relay listens.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion) {
        if (offline) {
            Debug.LogError("PhotonNetwork.ConnectUsingSettings: offline mode is on and already connected.");
            return false;
        }
        if (connection != null) {
            Debug.LogError("PhotonNetwork.ConnectUsingSettings: already connected.");
            return false;
        }
        int port = PhotonRelay.SettingPort();
        try {
            connection = PhotonConnection.Open(port);
        } catch (System.Net.Sockets.SocketException e) {
            Debug.LogError("PhotonNetwork.ConnectUsingSettings: no relay at 127.0.0.1:" + port + " (" + e.Message + ").");
            return false;
        }
        if (handler == null) {
            GameObject go = new GameObject("PhotonMono");
            handler = go.AddComponent<PhotonHandler>();
            UnityEngine.Object.DontDestroyOnLoad(go);
        }
        Info("connecting to the relay at 127.0.0.1:" + port);
        connection.Send(new JObject { ["op"] = "connect", ["version"] = gameVersion });
        return true;
    }

    public static void Disconnect() {
        if (offline) {
            // As in PUN, disconnecting ends offline mode.
            offline = false;
            LeaveConnection();
            return;
        }
        if (connection == null) {
            return;
        }
        connection.Close();
        connection = null;
        LeaveConnection();
    }

    public static bool JoinLobby() {
        if (!connected) {
            Debug.LogError("PhotonNetwork.JoinLobby: not connected.");
            return false;
        }
        if (room != null) {
            Debug.LogError("PhotonNetwork.JoinLobby: in a room.");
            return false;
        }
        if (!offline) {
            connection.Send(new JObject { ["op"] = "joinLobby" });
            return true;
        }
        lobby = true;
        Info("joined the lobby");
        Send(b => b.OnJoinedLobby());
        return true;
    }

    /// <summary>
    /// The lobby's open rooms (not full, same game version). The offline lobby lists none.
    /// </summary>
    public static RoomInfo[] GetRoomList() {
        return lobbyRooms;
    }

    /// <summary>
    /// Online, a room of that name must not exist yet (else an error is logged). OnCreatedRoom
    /// and OnJoinedRoom follow.
    /// </summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby) {
        if (!CanEnterRoom("CreateRoom")) {
            return false;
        }
        if (!offline) {
            connection.Send(new JObject {
                ["op"] = "create", ["room"] = roomName, ["maxPlayers"] = roomOptions != null ? roomOptions.maxPlayers : 0,
                ["name"] = localPlayer.name, ["props"] = ToJson(localPlayer.customProperties)
            });
            return true;
        }
        EnterRoom(roomName, true);
        return true;
    }

    /// <summary>
    /// Online: joins an open room (OnJoinedRoom), or OnPhotonRandomJoinFailed when there is none.
    /// In offline mode there are no other rooms: a room of its own is entered, as PUN does.
    /// </summary>
    public static bool JoinRandomRoom() {
        if (!CanEnterRoom("JoinRandomRoom")) {
            return false;
        }
        if (!offline) {
            connection.Send(new JObject { ["op"] = "joinRandom", ["name"] = localPlayer.name, ["props"] = ToJson(localPlayer.customProperties) });
            return true;
        }
        EnterRoom("offline room", false);
        return true;
    }

    /// <summary>
    /// Leaves the room (the other players get OnPhotonPlayerDisconnected); the client stays
    /// connected, outside the lobby.
    /// </summary>
    public static bool LeaveRoom() {
        if (room == null) {
            Debug.LogError("PhotonNetwork.LeaveRoom: not in a room.");
            return false;
        }
        if (connection != null) {
            connection.Send(new JObject { ["op"] = "leave" });
        }
        Info("left room " + room.Name);
        room = null;
        localPlayer.ID = -1;
        Send(b => b.OnLeftRoom());
        return true;
    }

    /// <summary>
    /// Loads the scene here; a master client in a room online with automaticallySyncScene has
    /// the room's other clients load it too.
    /// </summary>
    public static void LoadLevel(string levelName) {
        if (InRoomOnline && automaticallySyncScene && isMasterClient) {
            connection.Send(new JObject { ["op"] = "load", ["level"] = levelName });
        }
        SceneManager.LoadScene(levelName);
    }

    /// <summary>
    /// Sends an RPC to the other clients of the room; false when not in a room online.
    /// </summary>
    internal static bool SendRpc(int viewId, string methodName, object[] parameters) {
        if (!InRoomOnline) {
            return false;
        }
        JArray args = new JArray();
        foreach (object parameter in parameters) {
            args.Add(parameter == null ? JValue.CreateNull() : JToken.FromObject(parameter));
        }
        connection.Send(new JObject { ["op"] = "rpc", ["view"] = viewId, ["method"] = methodName, ["args"] = args });
        return true;
    }

    /// <summary>
    /// Sends the local player's lockstep input of a tick to the other clients of the room.
    /// </summary>
    internal static void SendLockstepInput(int tick, JToken data) {
        if (InRoomOnline) {
            connection.Send(new JObject { ["op"] = "input", ["tick"] = tick, ["data"] = data });
        }
    }

    /// <summary>
    /// The lockstep input of the player with this actor id for a tick, waited for as long as it
    /// takes; false when that player left, or there is no connection.
    /// </summary>
    internal static bool TakeLockstepInput(int actorId, int tick, out JToken data) {
        data = null;
        return connection != null && connection.TakeInput(actorId, tick, out data);
    }

    /// <summary>
    /// The player's properties changed here: in a room online, the other clients get them.
    /// </summary>
    internal static void PropertiesSet(PhotonPlayer target, ExitGames.Client.Photon.Hashtable changed) {
        if (InRoomOnline && target.ID > 0) {
            connection.Send(new JObject { ["op"] = "player", ["id"] = target.ID, ["props"] = ToJson(changed) });
        }
    }

    /// <summary>
    /// Handles what the relay sent, in order (called each frame by PhotonHandler).
    /// </summary>
    internal static void DispatchIncoming() {
        PhotonConnection from = connection;
        JObject message;
        while (from != null && from == connection && from.TryReceive(out message)) {
            if (Handle(message)) {
                return;
            }
        }
    }

    /// <summary>
    /// True when the rest of the messages must wait for the next frame (a level is loading).
    /// </summary>
    private static bool Handle(JObject message) {
        switch ((string)message["op"]) {
            case "connected":
                online = true;
                Info("connected to the relay");
                Send(b => b.OnConnectedToMaster());
                if (autoJoinLobby && connection != null && room == null && !lobby) {
                    JoinLobby();
                }
                break;
            case "joinedLobby":
                lobby = true;
                lobbyRooms = Rooms(message);
                Info("joined the lobby");
                Send(b => b.OnJoinedLobby());
                break;
            case "rooms":
                lobbyRooms = Rooms(message);
                break;
            case "joined":
                JoinedOnline(message);
                break;
            case "createFailed":
                Debug.LogError("PhotonNetwork.CreateRoom: a room named " + message["room"] + " exists already.");
                break;
            case "joinRandomFailed":
                Info("no open room to join");
                Send(b => b.OnPhotonRandomJoinFailed(new object[] { (short)32760, "No match found" }));
                break;
            case "playerJoined":
                if (room != null) {
                    PhotonPlayer joined = RemotePlayer((JObject)message["player"]);
                    room.Players.Add(joined);
                    Info(joined.name + " joined the room");
                    Send(b => b.OnPhotonPlayerConnected(joined));
                }
                break;
            case "playerLeft":
                PhotonPlayer left = Find((int)message["id"]);
                if (left != null) {
                    room.Players.Remove(left);
                    room.MasterId = (int)message["master"];
                    Info(left.name + " left the room");
                    Send(b => b.OnPhotonPlayerDisconnected(left));
                }
                break;
            case "player":
                PhotonPlayer changed = Find((int)message["id"]);
                if (changed != null) {
                    if (message["name"] != null) {
                        changed.name = (string)message["name"];
                    }
                    if (message["props"] is JObject props) {
                        changed.MergeProperties(FromJson(props));
                    }
                }
                break;
            case "rpc":
                if (room != null) {
                    ReceiveRpc((int)message["view"], (string)message["method"], (JArray)message["args"]);
                }
                break;
            case "load":
                if (room != null && automaticallySyncScene) {
                    Info("the master client loads " + message["level"]);
                    SceneManager.LoadScene((string)message["level"]);
                    return true;
                }
                break;
            case "closed":
                Debug.LogError("PhotonNetwork: the connection to the relay ended.");
                connection = null;
                LeaveConnection();
                break;
        }
        return false;
    }

    private static void JoinedOnline(JObject message) {
        room = new Room((string)message["room"]);
        localPlayer.ID = (int)message["actor"];
        room.MasterId = (int)message["master"];
        foreach (JObject described in (JArray)message["players"]) {
            room.Players.Add((int)described["id"] == localPlayer.ID ? localPlayer : RemotePlayer(described));
        }
        lobby = false;
        connection.ClearRoom();
        Info("joined room " + room.Name);
        if ((bool)message["created"]) {
            Send(b => b.OnCreatedRoom());
        }
        Send(b => b.OnJoinedRoom());
    }

    /// <summary>
    /// Runs the RPC on the first PhotonView of the loaded scenes that has this viewID.
    /// </summary>
    private static void ReceiveRpc(int viewId, string methodName, JArray args) {
        foreach (PhotonView view in UnityEngine.Object.FindObjectsOfType<PhotonView>()) {
            if (view.viewID == viewId) {
                view.ReceiveRpc(methodName, args);
                return;
            }
        }
        Debug.LogWarning("PhotonNetwork: RPC " + methodName + " for view " + viewId + ", which is not here.");
    }

    private static PhotonPlayer Find(int id) {
        return room == null ? null : room.Players.Find(p => p.ID == id);
    }

    private static PhotonPlayer RemotePlayer(JObject described) {
        PhotonPlayer remote = new PhotonPlayer();
        remote.ID = (int)described["id"];
        remote.name = (string)described["name"];
        remote.MergeProperties(FromJson((JObject)described["props"]));
        return remote;
    }

    private static RoomInfo[] Rooms(JObject message) {
        RoomInfo[] rooms = new RoomInfo[((JArray)message["rooms"]).Count];
        for (int i = 0; i < rooms.Length; i++) {
            rooms[i] = new RoomInfo();
        }
        return rooms;
    }

    private static JObject ToJson(ExitGames.Client.Photon.Hashtable properties) {
        JObject json = new JObject();
        foreach (var entry in properties) {
            json[entry.Key.ToString()] = entry.Value == null ? JValue.CreateNull() : JToken.FromObject(entry.Value);
        }
        return json;
    }

    /// <summary>
    /// Whole numbers come back as int when they fit, as they were most likely sent.
    /// </summary>
    private static ExitGames.Client.Photon.Hashtable FromJson(JObject json) {
        ExitGames.Client.Photon.Hashtable properties = new ExitGames.Client.Photon.Hashtable();
        foreach (JProperty property in json.Properties()) {
            object value = property.Value.Type == JTokenType.Null ? null : ((JValue)property.Value).Value;
            if (value is long number && number >= int.MinValue && number <= int.MaxValue) {
                value = (int)number;
            }
            properties[property.Name] = value;
        }
        return properties;
    }

    private static bool CanEnterRoom(string operation) {
        if (!connected) {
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
        room.MasterId = 1;
        room.Players.Add(localPlayer);
        lobby = false;
        Info("joined room " + roomName);
        if (created) {
            Send(b => b.OnCreatedRoom());
        }
        Send(b => b.OnJoinedRoom());
    }

    private static void LeaveConnection() {
        online = false;
        room = null;
        lobby = false;
        lobbyRooms = new RoomInfo[0];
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
    private static void Send(Action<PunBehaviour> callback) {
        foreach (PunBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<PunBehaviour>()) {
            if (behaviour != null) {
                callback(behaviour);
            }
        }
    }
}
