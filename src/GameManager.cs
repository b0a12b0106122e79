/*
 * Moves the game between menu, loading and match scenes for single and multiplayer play. In
 * multiplayer, StartMultiplayerGame starts the connection, and the lobby event from NetLauncher
 * joins a room. When the master client sees a second player, it loads a random arena for the
 * selected mode two seconds later. Each client reports its loaded level through an RPC that raises
 * the in-match count, and any opponent leaving sends this client back to the menu. A heartbeat
 * goes to the backend every 30 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Zaltavik;
using UnityEngine;
using UnityEngine.SceneManagement;

// To be able to receive room and player properties (eg in OnPhotonPlayerConnected),
// make sure the GameManager (doesnt need to be this script) is loaded when joining a room.
public class GameManager : Photon.PunBehaviour {

    /// <summary>
    /// Static, so it persists across scene loads; it starts true, is set false on lobby join or
    /// room creation, and set true again by StartSinglePlayerGame.
    /// </summary>
    public static bool IsSinglePlayer = true;

    public static GameManager Instance { get; private set; }
    /// <summary>
    /// Returns the Slot Faction for the player of this client
    /// </summary>
    public PlayerSlot PlayerFaction { get; set; }

    public int PlayerCount
    {
        get { return PhotonNetwork.playerList.Length; }
    }

    public static bool IsMultiplayer
    {
        get
        {
            return !IsSinglePlayer;
        }
    }

    public enum GameModes
    {
        deathmatch = 0,
        control = 1,
        random = 2
    }

    private const string c_sceneMainMenu = "IntroScene";
    private const string c_sceneGamePlay = "OneVsOneMatch";
    private const string c_sceneGamePlayWinter = "OneVsOneMatchWinter";

    private const string c_gamePlayControl = "OneVsOneLongMatch";
    private const string c_gamePlayControlWinter = "OneVsOneLongMatchWinter";
    private const string c_sceneLoading = "LoadToMatchScene";

    public static GameModes selectedGameMode;

    /// <summary>
    /// Counts RPCPlayerLoadedLevel calls received this match; it is reset to zero by
    /// LoadArena(false) and LeaveRoom.
    /// </summary>
    private int PlayerInMatchCount;

    private string heroID1;
    private string heroID2;

    public string LocalPlayerUserName;
    public string OpponentPlayerUserName;

    private int myTrophies;
    private int enemyTrophies;

    public event Action<int> OnPlayerInMatchCountChanged = (int newPlayerCount) => { };
    public event Action OnPlayerConnected = () => { };
    public event Action<string> OnPlayerLoadedScene = (string sceneName) => { };
    public event Action OnPhotonLobbyJoined = () => { };

    private void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // NetLauncher.Instance must already exist here, since the subscription dereferences it
        // directly.
        NetLauncher.Instance.OnLobbyJoined += HandleLobbyJoined;
        StartCoroutine(RunHeartbeat());
    }

    private void HandleLobbyJoined()
    {
        IsSinglePlayer = false;
        NetLauncher.Instance.JoinRoom();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Loops for the component's lifetime, posting every 30 seconds and skipping a round while app
    /// data or its backend manager is missing.
    /// </summary>
    IEnumerator RunHeartbeat()
    {
        while (true)
        {
            if (GlobalAppData.instance != null)
            {
                BackendManager server = GlobalAppData.instance.GetBackendManager();
                if (server != null)
                {
                    server.PostHeartbeat(() =>
                    {
                        LogUtil.Info("[SSLog] Sent a heartbeat");
                    });
                }
            }

            yield return new WaitForSeconds(30);
        }
    }

    /// <summary>
    /// Does nothing without a NetLauncher; otherwise it adds the loading scene on top of the
    /// current one before the Photon connection starts, and HandleLobbyJoined continues once the
    /// lobby is reached.
    /// </summary>
    public void StartMultiplayerGame(int gameMode)
    {
        if (NetLauncher.Instance)
        {
            UnityEngine.Debug.Log("GameManager: Starting multiplayer game.");
            selectedGameMode = (GameModes)gameMode;
            GoToLoadMatchScene();
            NetLauncher.Instance.StartPhotonConnection();
        }
    }

    public void StartSinglePlayerGame(int gameMode)
    {
        selectedGameMode = (GameModes)gameMode;
        IsSinglePlayer = true;
        Instance.LoadArena(true);
        UnityEngine.Debug.Log("StartSinglePlayer");
    }

    public void GoToLoadMatchScene()
    {
        SceneManager.LoadScene(c_sceneLoading, LoadSceneMode.Additive);
    }

    /// <summary>
    /// Parameterless multiplayer entry point, which lets the delayed Invoke by name in
    /// OnPhotonPlayerConnected reach LoadArena(false).
    /// </summary>
    public void LoadArena() {
        LoadArena(false);
    }

    public void SetGameMode(GameModes gameMode)
    {
        selectedGameMode = gameMode;
    }

    /// <summary>
    /// If isSinglePlayer is false:
    /// Clears the PlayerInMatchCount and checks if the player is the Master Client.
    /// Then loads the arena based on the selected game mode.
    /// </summary>
    public void LoadArena(bool isSinglePlayer)
    {
        // In multiplayer only the master client may load the level; other clients still have their
        // count reset before returning.
        if (isSinglePlayer == false)
        {
            PlayerInMatchCount = 0;
            if (!PhotonNetwork.isMasterClient)
            {
                UnityEngine.Debug.LogError("Trying to load a level but we are not a master client.");
                return;
            }
        }
        

        string mapName = string.Empty;

        // A mode value outside the three enum members leaves mapName empty.
        if (selectedGameMode == GameModes.deathmatch)
        {
            mapName = randomDeathMatchMap();
        }
        if (selectedGameMode == GameModes.control)
        {
            mapName = randomControlMap();
        }
        if (selectedGameMode == GameModes.random)
        {
            mapName = randomMap();
        }

        UnityEngine.Debug.Log("Loading level" + mapName);
        PhotonNetwork.LoadLevel(mapName);
    }

    //Called to refresh user object after server match.
    public void ReloadProfile(Action callback)
    {
        // The callback runs whether or not the fetch succeeds; the cached profile is replaced only
        // on success.
        GlobalAppData gApp = GlobalAppData.instance;
        BackendManager server = gApp.GetBackendManager();
        server.GetUserData((bool success, ProfileData profile) =>
        {
            if (success)
            {
                gApp.playerProfile = profile;
            }
            callback();
        });
    }

    private string randomDeathMatchMap()
    {
        string mapName = string.Empty;
        // Random.Range with integer bounds excludes the maximum, so this yields 1 or 2: 1 picks
        // the regular map and 2 the winter one, each about half the time.
        int sceneNumber = UnityEngine.Random.Range(1, 3);
        if (sceneNumber == 1)
        {
            mapName = c_sceneGamePlay;
        }
        else
        {
            mapName = c_sceneGamePlayWinter;
        }
        return mapName;
    }

    private string randomControlMap()
    {
        string mapName = string.Empty;

        int sceneNumber = UnityEngine.Random.Range(1, 3);
        if (sceneNumber == 1)
        {
            mapName = c_gamePlayControl;
        }
        else
        {
            mapName = c_gamePlayControlWinter;
        }

        return mapName;
    }

    /// <summary>
    /// Besides choosing a map, this replaces the random mode with the concrete one picked, so
    /// selectedGameMode is never left at random. Example: sceneNumber 2 gives a control map and
    /// sets the mode to control.
    /// </summary>
    private string randomMap()
    {
        string mapName = string.Empty;
        int sceneNumber = UnityEngine.Random.Range(1, 3);
        if (sceneNumber == 1)
        {
            mapName = randomDeathMatchMap();
            selectedGameMode = GameModes.deathmatch;
        }
        else
        {
            mapName = randomControlMap();
            selectedGameMode = GameModes.control;
        }
        return mapName;
    }

    public void LeaveRoom()
    {
        // Loading the menu in single mode replaces all open scenes, including those loaded
        // additively.
        NetLauncher.Instance.Disconnect();
        SceneManager.LoadScene(c_sceneMainMenu);
        PlayerInMatchCount = 0;
    }

    public void SetupTrophies()
    {
        if (IsSinglePlayer)
        {
            // In single player the opponent is given the player's own trophy count.
            myTrophies = GlobalAppData.instance.playerProfile.trophies;
            enemyTrophies = myTrophies;
        }
        else
        {
            // A missing trophies property leaves the previous value, which is zero if none was set
            // before.
            if (PhotonNetwork.player.customProperties.ContainsKey("trophies"))
            {
                myTrophies = Convert.ToInt32(PhotonNetwork.player.customProperties["trophies"]);
            }
            if (PhotonNetwork.otherPlayers.Length > 0)
            {
                // Only the first other player is read.
                if (PhotonNetwork.otherPlayers[0].customProperties.ContainsKey("trophies"))
                {
                    enemyTrophies = Convert.ToInt32(PhotonNetwork.otherPlayers[0].customProperties["trophies"]);
                }
            }
        }
    }

    public void PostMatchResult(MatchResultType eResult, int destroyedTower, Action<int, int> callback)
    {
        BackendManager server = GlobalAppData.instance.GetBackendManager();

        // While the battle box is locked, destroyed towers are reported as zero.
        if (GlobalAppData.instance.luckyBoxStatus.IsBattleBoxLocked())
        {
            destroyedTower = 0;
        }

        // The leaderboard post waits for the result post, and the caller gets total and earned
        // trophies only after both have called back.
        server.PostMatchResult(eResult, myTrophies, enemyTrophies, destroyedTower,
           (Zaltavik.PostMatchResultResult matchResult) =>
           {
               LogUtil.Info("PostMatchResult is done.");
               var score = matchResult.totalTrophies;
               server.PostLeaderboardScore(score, ()=>
               {
                   LogUtil.Info("PostLeaderboardScore is done.");
                   callback(matchResult.totalTrophies, matchResult.earnedTrophies);
               });
           });

    }

    public override void OnLeftRoom()
    {
        // Returns to the menu only when no Level is active.
        if (Level.Instance == null)
        {
            SceneManager.LoadScene(c_sceneMainMenu);
        }
    }

    public override void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        UnityEngine.Debug.Log("OnPhotonPlayerConnected() " + newPlayer.name); // not seen if you're the player connecting

        // Fires on the master once the room holds two players, loading after a two-second delay.
        if (PhotonNetwork.playerList.Length == 2 && PhotonNetwork.isMasterClient)
        {
            Invoke("LoadArena", 2.0f);
        }

        OnPlayerConnected();
    }

    public override void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        UnityEngine.Debug.Log("OnPhotonPlayerDisconnected() " + otherPlayer.name); // seen when other disconnects

        // Any other player leaving ends the session here: the level is told first, then this
        // client disconnects and loads the menu.
        if (Level.Instance != null)
        {
            Level.Instance.HandlePlayerLeft();
        }

        LeaveRoom();
    }

    public override void OnCreatedRoom()
    {
        UnityEngine.Debug.Log("OnCreatedRoom()");
        IsSinglePlayer = false;
    }

    public override void OnJoinedRoom()
    {
        // The master client plays Player1 and the joining client Player2; HandleLevelLoaded
        // applies the same mapping again once the level is loaded.
        if (PhotonNetwork.isMasterClient)
        {
            PlayerFaction = PlayerSlot.Player1;
        }
        else
        {
            PlayerFaction = PlayerSlot.Player2;
        }

        UnityEngine.Debug.Log("OnJoinedRoom()");
    }

    public override void OnJoinedLobby()
    {
        UnityEngine.Debug.Log("OnJoinedLobby()");
        OnPhotonLobbyJoined();
    }

    public void HandleLevelLoaded()
    {
        UnityEngine.Debug.Log("HandleLevelLoaded() is called.");

        if (IsSinglePlayer)
        {
            PlayerFaction = PlayerSlot.Player1;
        }
        else if (PhotonNetwork.isMasterClient)
        {
            PlayerFaction = PlayerSlot.Player1;
        }
        else
        {
            PlayerFaction = PlayerSlot.Player2;
        }

        // Single player calls the method directly, so the count reaches 1. Multiplayer sends it to
        // PhotonTargets.All, this client included, so with two players each client's count reaches
        // 2 once both have loaded.
        if (IsSinglePlayer)
        {
            RPCPlayerLoadedLevel();
        }
        else
        {
            photonView.RPC("RPCPlayerLoadedLevel", PhotonTargets.All);
        }
            
    }

    [PunRPC]
    void RPCPlayerLoadedLevel()
    {
        UnityEngine.Debug.Log("RPCLevelLoaded() is called.");
        PlayerInMatchCount++;
        OnPlayerInMatchCountChanged(PlayerInMatchCount);
    }

    public void HideIntroScene()
    {
        SceneManager.UnloadScene(c_sceneMainMenu);
    }

    /// <summary>
    /// Always loads the regular deathmatch map additively, whatever mode is selected.
    /// </summary>
    public void LoadMatchScene()
    {
        SceneManager.LoadScene(c_sceneGamePlay, LoadSceneMode.Additive);
    }

    public void HideLoadScene()
    {
        SceneManager.UnloadScene(c_sceneLoading);
    }
}
