using Photon;
using System;
using UnityEngine;
using ExitGames.Client.Photon;
using System.Collections;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;

/// <summary>
/// Photon connection and matchmaking. The most recently awoken launcher becomes Instance.
/// </summary>
public class NetLauncher : Photon.PunBehaviour
{
    /// <summary>
    /// Static so the PhotonNetwork settings below are applied once per application run, however
    /// many launchers awake.
    /// </summary>
    private static bool isPhotonInitialized = false;

    string _gameVersion = "1";

    [SerializeField]
    private PhotonLogLevel logLevel = PhotonLogLevel.Informational;

    [SerializeField]
    [Tooltip("The maximum number of players per room. When a room is full, it can't be joined by new players, and so new room will be created")]
    private byte MaxPlayersPerRoom = 2;

    public static NetLauncher Instance { get; set; }

    public event Action OnLobbyJoined = () => { };

    public static void SetLocalPlayerName(string value)
    {
        PhotonNetwork.playerName = value;

        Debug.Log("New photon player name is " + value);
    }

    void Awake()
    {
        Instance = this;

        if (!isPhotonInitialized)
        {
            PhotonNetwork.logLevel = logLevel;
            // Only the later autoJoinLobby assignment takes effect.
            PhotonNetwork.autoJoinLobby = false;
            PhotonNetwork.automaticallySyncScene = true;
            PhotonNetwork.autoJoinLobby = true;
            // Networked objects of a player who leaves stay in the room instead of being removed
            // with them.
            PhotonNetwork.autoCleanUpPlayerObjects = false;
            isPhotonInitialized = true;
        }

        // Keeps the launcher's GameObject alive across scene loads.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Called after sucessfull login to connect to photon.
    /// If already connected but not inside the lobby, the lobby is joined.
    /// </summary>
    public void StartPhotonConnection()
    {
        if (!PhotonNetwork.connected)
        {
            Connect();
        }
        else if (!PhotonNetwork.insideLobby)
        {
            PhotonNetwork.JoinLobby();
        }
    }

    void OnDestroy()
    {

        // reverse monoBehaviour singletone
        if (Instance == this)
        {
            Instance = null;
        }

    }

    /// <summary>
    /// Create a new photon room (session) with a maximum player per sessions
    /// </summary>
    public void CreateRoom()
    {

        DateTime now = DateTime.Now;

        // The name is set before roomName is built, so room names read "Host@" plus the
        // culture-dependent local time text.
        SetLocalPlayerName("Host");

        string roomName = PhotonNetwork.playerName + "@" + now.ToString();

        // A room holding MaxPlayersPerRoom players can't be joined, so later random joins fail
        // over to creating a new room.
        PhotonNetwork.CreateRoom(roomName, new RoomOptions { maxPlayers = MaxPlayersPerRoom }, null);
    }

    public RoomInfo[] GetRoomList()
    {

        // Returns the current list of available rooms (rooms which are not closed and are not invisible).
        return PhotonNetwork.GetRoomList();
    }

    public void JoinRoom()
    {
        // The trophies property is published before joining, so it travels with the player into
        // the room.
        ExitGames.Client.Photon.Hashtable playerInfo = new ExitGames.Client.Photon.Hashtable();
        ProfileData playerData = GlobalAppData.instance.playerProfile;
        playerInfo.Add("trophies", playerData.trophies);
        PhotonNetwork.player.SetCustomProperties(playerInfo);


        DateTime now = DateTime.Now;

        string roomName = PhotonNetwork.playerName + "@" + now.ToString();

        SetLocalPlayerName("Guest");

        // If no open room is found, PUN calls OnPhotonRandomJoinFailed, which makes this client
        // the host of a new room.
        PhotonNetwork.JoinRandomRoom();
    }

    public void LeaveRoom()
    {
        PhotonNetwork.LeaveRoom();
    }

    /// <summary>
    /// Connect this application instance to Photon Cloud Network and set the local player name.
    /// </summary>
    public void Connect()
    {
        // Only clients using the same _gameVersion string see each other's rooms.
        PhotonNetwork.ConnectUsingSettings(_gameVersion);

        SetLocalPlayerName("Guest");
    }


    #region PUN Callbacks

    public override void OnDisconnectedFromPhoton()
    {
        Debug.Log("NetLauncher: OnDisconnectedFromPhoton() was called by PUN");

    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("NetLauncher: OnConnectedToMaster() was called by PUN");

    }

    public override void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        CreateRoom();
    }

    public override void OnPhotonJoinRoomFailed(object[] codeAndMsg)
    {
        //can be two cases - 
        //randon room was not found or failed to join room if the only available room entered level or game
        CreateRoom();
    }

    public override void OnJoinedRoom()
    {
    }

    /// <summary>
    /// Called when a room is created by this application instance 
    /// </summary>
    public override void OnCreatedRoom()
    {
        Debug.Log("NetLauncher: OnCreatedRoom() was called by PUN");

    }

    /// <summary>
    /// The event starts with a no-op handler, so raising it never needs a null check.
    /// </summary>
    public override void OnJoinedLobby()
    {
        OnLobbyJoined();
    }

    /// <summary>
    /// Leaving a room also drops the Photon connection. The next game needs StartPhotonConnection
    /// again.
    /// </summary>
    public override void OnLeftRoom()
    {
        PhotonNetwork.Disconnect();
    }

    public void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }
    #endregion
}
