/*
 * Runs one match: it creates players, their base and neutral buildings and drop zones, tracks the
 * match clock and game state, and turns local input into units placed on the board. Setup happens
 * in order: Awake wires the player-count event, OnSyncedStart allocates the shared collections,
 * and reaching the required player count builds players and buildings. ReadyForMatchStart then
 * lets the next synced tick start the clock. Cards reach the board either by clicking with a
 * selected card or by dragging held entities. In both paths the local player pays up front and
 * sees ghosts until AddEntitiesForPlayerAtPos spawns the networked units and removes the ghosts.
 */
using Photon;
using System;
using System.Collections.Generic;
using TrueSync;
using UnityEngine;
using Warzone.System;

/// <summary>
/// Only one instance is exposed: Awake stores itself in a static field, so the most recently
/// awakened Level is the one Instance returns.
/// </summary>
public class Level : TrueSyncBehaviour
{
    private const string LOG_TAG = "Level";

    /// <summary>
    /// All events start with an empty delegate, so the code below can invoke them directly without
    /// checking for subscribers.
    /// </summary>
    public event Action OnUnitDroppedSuccessful = delegate { };

    public event Action OnUnitDroppedFailed = delegate { };

    public event Action OnCardsPlayedSuccessfull = delegate { };

    public event Action OnCardsPlayedUnsuccessfull = delegate { };

    public event Action OnNotEnoughEnegry = delegate { };

    public event Action<float> OnGameTimeChanged = delegate { };

    public event Action<GameState> OnGameStateChanged = delegate { };

    public event Action OnPlayersCreated = delegate { };

    public event Action<int> OnEntitiesInHandAmoungChanged = delegate { };

    public event Action<int> OnCardsSelectedAmountChanged = delegate { };

    public event Action OnInitFinished = delegate { };

    public event Action OnOvertimeBegan = delegate { };

    /// <summary>
    /// Assigned in Awake and never cleared in the code shown here.
    /// </summary>
    private static Level _instance;

    /// <summary>
    /// Indexed by the integer value of a PlayerSlot in GetPlayerForSlot, so the list order built in
    /// HandleAllPlayersJoined must match the slot numbering.
    /// </summary>
    public List<Player> Players;

    /// <summary>
    /// Filled through SetPlayerLevel and SetPlayerHeroId before players are created;
    /// CreatePlayerForPos reads them and falls back to level 1 and an empty hero id for missing
    /// slots.
    /// </summary>
    public Dictionary<PlayerSlot, int> SyncedPlayerLevels;
    public Dictionary<PlayerSlot, string> SyncedPlayerHeroIds;

    public List<BaseBuildingPosition> NeutralPlayerBuildings;
    public List<DropZoneDefinition> NeutralDropZones;

    public List<PlayerConfig> PlayerConfigs;

    public Camera CamPlayer1;
    public Camera CamPlayer2;

    public Camera MainCamera;

    public SpawnFormationsLevelDefinition Formations;

    public DropZone TotalLevelDimensions;

    /// <summary>
    /// Grows each rendered frame in Update and is reset to 0 on every synced tick; once it exceeds
    /// ReconnectThreshold, the game state switches to Reconnect.
    /// </summary>
    public float TimeSinceLastSync = 0;
    public float ReconnectThreshold;
    /// <summary>
    /// Holds Running or Overtime while the state is Reconnect, so that state can be restored when
    /// synced ticks resume.
    /// </summary>
    public GameState GameStateBeforeReconnect;

    public List<Entity> EntitiesInPlay;

    /// <summary>
    /// Entities currently dragged by the local player, created in AddEntityForPlayerInHand and
    /// emptied by ClearHeldEntities without being destroyed there.
    /// </summary>
    public List<Entity> EntitiesHeldByLocalPlayer;

    public List<Entity> GhostsForLocalPlayer;

    /// <summary>
    /// Holds at most one card id, because SelectCardForLocalPlayer clears the list before adding.
    /// </summary>
    public List<string> CardsSelectedByLocalPlayer;

    public int SyncedArenaLevel;

    /// <summary>
    /// Sum of CPCost over every AddEntityForPlayerInHand call since the last ClearHeldEntities;
    /// DropEntitiesHeldByPlayer compares it against the player's energy.
    /// </summary>
    private int TotalCostsForCardsInHand;

    public float GameTime;
    /// <summary>
    /// Length of the overtime period, used by HandleGameTimeUp both as the new GameTime and as the
    /// restarted watch duration.
    /// </summary>
    [SerializeField] private float overTime;
    private bool overTimeActive = false;
    /// <summary>
    /// Created in OnSyncedStart and started in StartMatch; OnSyncedUpdate does nothing while it is
    /// null.
    /// </summary>
    private Stopwatch GameWatch;

    private GameState _currentGameState;

    public PlayerGlobalInputHandler LocalPlayerInputHandler;

    /// <summary>
    /// Set last in HandleAllPlayersJoined; the next synced tick sees it while in WaitingForPlayers
    /// and starts the match.
    /// </summary>
    private bool ReadyForMatchStart;

    public static Level Instance
    {
        get
        {
            return _instance;
        }
    }

    public Player Player1
    {
        get
        {
            return Players[0];
        }
    }

    public Player Player2
    {
        get
        {
            return Players[1];
        }
    }

    /// <summary>
    /// Resolves through the faction held by GameManager, so it returns null for the Neutral slot
    /// and needs Players to be filled first.
    /// </summary>
    public Player LocalPlayer
    {
        get
        {
            return GetPlayerForSlot(GameManager.Instance.PlayerFaction);
        }
    }

    public int NumberOfPlayers
    {
        get
        {
            return PlayerConfigs.Count;
        }
    }

    /// <summary>
    /// Remaining seconds: GameTime minus elapsed watch time, e.g. GameTime 180 with 30 seconds
    /// elapsed gives 150.
    /// </summary>
    private float GameTimeLeft
    {
        get
        {
            return GameTime - GameWatch.TimePastSinceStart;
        }
    }

    public GameState CurrentGameState
    {
        get
        {
            return _currentGameState;
        }
        // Raises OnGameStateChanged on every assignment, including when the value is unchanged.
        set
        {
            _currentGameState = value;
            OnGameStateChanged(_currentGameState);
        }
    }

    /// <summary>
    /// Marks the opponent of the local faction as no longer in game and ends the match at once.
    /// </summary>
    public void HandlePlayerLeft()
    {
        var otherPlayer = GetPlayerForSlot(Player.GetEnemySlotForSlot(GameManager.Instance.PlayerFaction));
        otherPlayer.InGame = false;
        EndMatch();
    }

    public Dictionary<string, GameObject> EntityPool;

    public List<DropZone> DropZones;

    /// <summary>
    /// Held entities take precedence: if any are held, the result is true only when every one is a
    /// Spell. With nothing held, only the first selected card is examined, compared by its cardType
    /// string. With neither, the result is false.
    /// </summary>
    public bool PlayerIsHoldingSpell
    {
        get
        {
            if (EntitiesHeldByLocalPlayer.Count > 0)
            {
                bool holdsSpellOnly = true;

                foreach (var entity in EntitiesHeldByLocalPlayer)
                {
                    CardType type = entity.Model.EntityConfig.CardType;
                    if (type != CardType.Spell)
                    {
                        holdsSpellOnly = false;
                    }
                }

                return holdsSpellOnly;
            }else if(CardsSelectedByLocalPlayer.Count > 0)
            {
                foreach (var cardId in CardsSelectedByLocalPlayer)
                {
                    bool holdsSpellOnly = true;

                    unitData unitCard = GlobalAppData.instance.unitsDictionary[cardId];

                    if(unitCard.cardType != "Spell")
                    {
                        holdsSpellOnly = false;
                    }

                    return holdsSpellOnly;
                }
            }
            
            return false;
        }
        
    }

    private void Awake()
    {
        // Later lookups through Level.Instance, such as PosIsAllowedToDropUnit and
        // GetEntityWithPhotonId, depend on this assignment.
        _instance = this;

        // Subscribed here and removed in OnDestroy; HandlePlayerCountChanged triggers player and
        // building creation.
        GameManager.Instance.OnPlayerInMatchCountChanged += HandlePlayerCountChanged;

        SyncedPlayerLevels = new Dictionary<PlayerSlot, int>();
        SyncedPlayerHeroIds = new Dictionary<PlayerSlot, string>();
    }

    private void OnDestroy()
    {
        // GameManager may already be gone while the scene is being torn down, so the unsubscribe
        // is guarded.
        if(GameManager.Instance != null)
        {
            GameManager.Instance.OnPlayerInMatchCountChanged -= HandlePlayerCountChanged;
        }
    }

    public void Start()
    {
        // OnSyncedUpdate only starts the match when this state is still present.
        CurrentGameState = GameState.WaitingForPlayers;
    }

    /// <summary>
    /// Allocates every collection the rest of the class writes to, so it must run before players
    /// join and before any input arrives.
    /// </summary>
    public override void OnSyncedStart()
    {
        EntitiesInPlay = new List<Entity>();

        Time.timeScale = 1;

        GameWatch = new Stopwatch();

        this.EntityPool = new Dictionary<string, GameObject>();

        Players = new List<Player>();

        // The seed is created and synced before any entity is spawned.
        SeededRandomizer.Instance.CreateAndSyncSeed();
        

        // for now we need this, but once we support N-players we need something more.
        PhotonViewIdGenerator.Setup(2, 10000);

        // Both input paths are wired here: clicking with a selected card leads to HandleClicked,
        // and releasing a drag leads to HandleStopDragging.
        InputHandler.Instance.OnStopDragging += HandleStopDragging;
        InputHandler.Instance.OnClicked += HandleClicked;
        
        EntitiesHeldByLocalPlayer = new List<Entity>();
        GhostsForLocalPlayer = new List<Entity>();
      
        CardsSelectedByLocalPlayer = new List<string>();

        DropZones = new List<DropZone>();

        OnInitFinished();
    }

    /// <summary>
    /// Each neutral building is spawned at the arena level. The drop zones whose definition Id
    /// matches the building's position Id are bound to that entity. Zones under the "dropblock"
    /// definition are set up with no owning entity.
    /// </summary>
    private void CreateNeutralElements()
    {
        if (NeutralPlayerBuildings == null)
        {
            return;
        }

        foreach (BaseBuildingPosition posDef in NeutralPlayerBuildings)
        {
            // The Neutral slot has no Player, so AddEntityForPlayerAtPos charges nobody, and
            // SetupModel gives the entity no transport route.
            Entity entity = AddEntityForPlayerAtPos(posDef.EntityId, PlayerSlot.Neutral, posDef.Location.position.ToVector2(), SyncedArenaLevel);

            DropZoneDefinition dropZone = NeutralDropZones.Find(x => x.Id == posDef.Id);
            foreach (DropZone zone in dropZone.LinkedDropZones)
            {
                zone.Setup(entity);
                DropZones.Add(zone);
            }
        }

        DropZoneDefinition dropBlock = NeutralDropZones.Find(x => x.Id == "dropblock");
        if (dropBlock.LinkedDropZones != null)
        {
            foreach (DropZone zone in dropBlock.LinkedDropZones)
            {
                zone.Setup(null);
                DropZones.Add(zone);
            }
        }
    }

    /// <summary>
    /// Order matters here: each player is added to Players before its base buildings are created.
    /// AddEntityForPlayerAtPos looks up the owner by indexing Players with the slot. Neutral
    /// elements need no Player and can come first.
    /// </summary>
    private void HandleAllPlayersJoined()
    {
        SwitchToLocalPlayerCamera();
        CreateNeutralElements();
        PlayCameraAnimation();

        for (int i = 0; i < NumberOfPlayers; i++)
        {
            Player newPlayer = CreatePlayerForPos(i);
            Players.Add(newPlayer);
            CreateBaseEntitiesForPlayer(newPlayer);
        }

        OnPlayersCreated();

        foreach (var player in Players)
        {
            // Handlers are attached only after OnPlayersCreated fires, so defeat, tower-destroyed
            // and claim events are handled from this point on.
            player.OnPlayerDefeated += HandlePlayerDefeated;
            player.OnBaseTowerDestroyed += HandleBaseTowerDestroyed;
            player.OnNeutralBuildingClaimed += HandleNeutralTowerClaimed;
        }

        ReadyForMatchStart = true;
    }

    private void PlayCameraAnimation()
    {
        // Expects an Animator on the main camera's parent with a "Play" trigger.
        this.MainCamera.transform.parent.GetComponent<Animator>().SetTrigger("Play");
    }

    public void RegisterPlayerInputHandler(PlayerGlobalInputHandler handler)
    {
        if (GameManager.Instance == null)
        {
            return;
        }

        // In single player the first registered handler becomes the local one regardless of its
        // slot, and each later registration replaces it.
        if (handler.PlayerSlot == GameManager.Instance.PlayerFaction || GameManager.IsSinglePlayer)
        {
            this.LocalPlayerInputHandler = handler;
        }
    }

    private Player CreatePlayerForPos(int pos)
    {
        PlayerConfig config = PlayerConfigs[pos];

        // In single player the second configuration is switched to AI before Setup; config is the
        // list element itself, not a copy.
        if(GameManager.IsSinglePlayer && pos == 1)
        {
            config.Type = PlayerType.AI;
        }

        int level = 1;
        string heroId = string.Empty;

        var player = new Player();

        if (SyncedPlayerLevels.ContainsKey(config.Slot))
        {
            level = SyncedPlayerLevels[config.Slot];
        }

        if (SyncedPlayerHeroIds.ContainsKey(config.Slot))
        {
            heroId = SyncedPlayerHeroIds[config.Slot];
        }

        player.Setup(config, level, heroId);

        return player;
    }

    /// <summary>
    /// Finds the config by comparing PlayerId with the slot's name, spawns each base building at
    /// the arena level, and binds its matching drop zones to that building.
    /// </summary>
    private void CreateBaseEntitiesForPlayer(Player player)
    {
        PlayerConfig playerConfig = PlayerConfigs.Find(x => x.PlayerId == player.Slot.ToString());
        int level = GetBaseBuildingLevelForPlayer(player);
        foreach (BaseBuildingPosition buildingPos in playerConfig.BaseBuildingPositions)
        {
            Entity entity = AddEntityForPlayerAtPos(buildingPos.EntityId, player.Slot, buildingPos.Location.position, level);
            
            DropZoneDefinition dropZone = playerConfig.DropZones.Find(x => x.Id == buildingPos.Id);
            if (dropZone.LinkedDropZones != null)
            {
                foreach (DropZone zone in dropZone.LinkedDropZones)
                {
                    zone.Setup(entity);
                    DropZones.Add(zone);
                }
            }
        }
    }

    private int GetBaseBuildingLevelForPlayer(Player player)
    {
        return SyncedArenaLevel;
    }

    /// <summary>
    /// Building the match starts at one player in single player and at two in multiplayer; other
    /// counts are ignored.
    /// </summary>
    private void HandlePlayerCountChanged(int newPlayerCount)
    {
        if (GameManager.IsSinglePlayer)
        {
            if (newPlayerCount == 1)
            {
                HandleAllPlayersJoined();
            }
        }
        else
        {
            if (newPlayerCount == 2)
            {
                HandleAllPlayersJoined();
            }
        }
    }

    /// <summary>
    /// The opponent of the slot that lost the tower gains one battle point. In overtime any base
    /// tower loss ends the match.
    /// </summary>
    private void HandleBaseTowerDestroyed(float baseTowerDestroyedCount, PlayerSlot slot)
    {
        if (slot == PlayerSlot.Player1)
        {
            Player2.changeBattlePointsAmount(1);
        }

        if (slot == PlayerSlot.Player2)
        {
            Player1.changeBattlePointsAmount(1);
        }

        if(CurrentGameState == GameState.Overtime)
        {
            CurrentGameState = GameState.Over;
        }
    }

    /// <summary>
    /// Battle points are reset to the number of neutral buildings each player owns, e.g. owning 1
    /// gives 1 point. In overtime, owning both neutral buildings ends the match.
    /// </summary>
    private void HandleNeutralTowerClaimed(Entity entity)
    {
        Player1.setBattlePoints(Player1.OwnedNeutralBuildings);
        Player2.setBattlePoints(Player2.OwnedNeutralBuildings);

        bool someoneClaimedAllBuildings = Player1.OwnedNeutralBuildings == 2 || Player2.OwnedNeutralBuildings == 2;
        if (someoneClaimedAllBuildings && CurrentGameState == GameState.Overtime)
        {
            CurrentGameState = GameState.Over;
        }
    }

    public void SwitchToLocalPlayerCamera()
    {
        // Only the Player2 side switches cameras; for Player1 the scene's default camera setup
        // stays as it is.
        if (GameManager.Instance && GameManager.Instance.PlayerFaction == PlayerSlot.Player2)
        {
            CamPlayer1.gameObject.SetActive(false);
            CamPlayer2.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hero ids go to Player1 and Player2 in the same order whichever faction is local.
    /// </summary>
    public void InitNetGame(string heroID1, string heroID2)
    {
        if (GameManager.Instance.PlayerFaction == PlayerSlot.Player1)
        {
            Player1.SetupHeroMechanic(heroID1);
            Player2.SetupHeroMechanic(heroID2);
        }
        else
        {
            SwapHeroDisplay();
            Player1.SetupHeroMechanic(heroID1);
            Player2.SetupHeroMechanic(heroID2);
        }
    }

    private void SwapHeroDisplay()
    {
    }

    /// <summary>
    /// The time-up handler is attached once here; the same watch is restarted for overtime, so the
    /// handler fires again at the end of overtime.
    /// </summary>
    private void StartMatch()
    {
        this.CurrentGameState = GameState.Running;
        GameWatch.Start(GameTime);
        GameWatch.OnTimeIsUp += HandleGameTimeUp;
        OnGameTimeChanged(GameTimeLeft);

        GameManager.Instance.SetupTrophies();
    }

    public void EndMatch()
    {
        CurrentGameState = GameState.Over;
    }

    /// <summary>
    /// Overwrites elapsed time, which directly changes GameTimeLeft; e.g. GameTime 180 with newTime
    /// 45 leaves 135.
    /// </summary>
    public void SetGameTime(float newTime)
    {
        GameWatch.TimePastSinceStart = newTime;
    }

    /// <summary>
    /// The surviving opponent's battle points are set to 3 before the match ends.
    /// </summary>
    private void HandlePlayerDefeated(PlayerSlot slot)
    {
        if (slot == PlayerSlot.Player1)
        {
            Player2.setBattlePoints(3);
        }

        if (slot == PlayerSlot.Player2)
        {
            Player1.setBattlePoints(3);
        }

        Debug.Log("Game Ended");
        EndMatch();
    }

    /// <summary>
    /// When regular time runs out with equal battle points, e.g. 1 to 1, the match enters overtime
    /// with a fresh clock of overTime seconds. Unequal points, e.g. 2 to 1, end the match. Time
    /// running out during overtime always ends it.
    /// </summary>
    private void HandleGameTimeUp()
    {
        if (CurrentGameState == GameState.Overtime)
        {
            EndMatch();
        }
        else
        {
            // goto overtime, if both players didn't destroy the middle tower yet
            bool drawMatch = Player1.BattlePointsCount == Player2.BattlePointsCount;
            if (drawMatch)
            {
                Debug.Log("Going into Overtime: " + overTime);
                // GameTime is replaced so that GameTimeLeft counts down from the overtime length
                // instead of the regular length.
                GameTime = overTime;
                GameWatch.Start(overTime);
                OnGameTimeChanged(GameTimeLeft);
                CurrentGameState = GameState.Overtime;
                OnOvertimeBegan();
            }
            else
            {
                EndMatch();
            }
        }
    }

    /// <summary>
    /// Runs every rendered frame, while synced ticks reset the counter. A gap longer than
    /// ReconnectThreshold moves a Running or Overtime game to Reconnect. The first frame after
    /// ticks resume restores the saved state.
    /// </summary>
    public void Update()
    {
        TimeSinceLastSync = TimeSinceLastSync + Time.deltaTime;

        if (TimeSinceLastSync > ReconnectThreshold && CurrentGameState != GameState.Reconnect)
        {
            if (CurrentGameState == GameState.Running || CurrentGameState == GameState.Overtime)
            {
                GameStateBeforeReconnect = CurrentGameState;
                CurrentGameState = GameState.Reconnect;
            }
        }

        if (TimeSinceLastSync <= ReconnectThreshold && CurrentGameState == GameState.Reconnect)
        {
            CurrentGameState = GameStateBeforeReconnect;
        }

    }

    /// <summary>
    /// Every synced tick resets the reconnect counter. The first tick after setup only starts the
    /// match. Later ticks update both players and the clock while the state is Running or Overtime
    /// and time is not up.
    /// </summary>
    public override void OnSyncedUpdate()
    {
        TimeSinceLastSync = 0;

        if (ReadyForMatchStart && CurrentGameState == GameState.WaitingForPlayers)
        {
            StartMatch();
            return;
        }

        if (GameWatch == null || GameWatch.TimeIsUp || (CurrentGameState != GameState.Running && CurrentGameState != GameState.Overtime))
        {
            return;
        }

        Player1.UpdatePlayer();
        Player2.UpdatePlayer();

        GameWatch.UpdateTime();
        OnGameTimeChanged(GameTimeLeft);
    }

    /// <summary>
    /// Only the local faction has a profile here; any other slot returns null.
    /// </summary>
    private ProfileData GetPlayerProfileForSlot(PlayerSlot playerSlot)
    {
        if (playerSlot == GameManager.Instance.PlayerFaction)
        {
            return GlobalAppData.instance.playerProfile;
        }

        return null;
    }

    public void SelectCardForLocalPlayer(string cardId)
    {
        CardsSelectedByLocalPlayer.Clear();
        CardsSelectedByLocalPlayer.Add(cardId);
        OnCardsSelectedAmountChanged(CardsSelectedByLocalPlayer.Count);
    }

    public void DeselectCardForLocalPlayer()
    {
        CardsSelectedByLocalPlayer.Clear();
        OnCardsSelectedAmountChanged(CardsSelectedByLocalPlayer.Count);
    }

    public void ClearSelectedCardsByLocalPlayer()
    {
        CardsSelectedByLocalPlayer.Clear();
        OnCardsSelectedAmountChanged(CardsSelectedByLocalPlayer.Count);
    }

    /// <summary>
    /// The slot's integer value is used as the index into Players; Neutral returns null without
    /// touching the list.
    /// </summary>
    public Player GetPlayerForSlot(PlayerSlot slot)
    {
        Player player = null;

        if (slot != PlayerSlot.Neutral)
        {
            player = Players[(int)slot];
        }

        return player;
    }

    /// <summary>
    /// Click-to-play path for the first selected card. Spells may land anywhere inside the level
    /// bounds; other cards need an allowed drop zone. An invalid position returns early and keeps
    /// the selection. Otherwise the selection is cleared whether or not the card is played.
    /// </summary>
    private void HandleClicked(TSVector pos)
    {
        // Only continue if we have got cards chosen to play
        if(CardsSelectedByLocalPlayer.Count <= 0)
        {
            return;
        }
       
        unitData card = GlobalAppData.instance.unitsDictionary[CardsSelectedByLocalPlayer[0]];

        Vector3 dropPosition = pos.ToVector();
        if(card.cardType == "Spell")
        {
            if (!PosIsAllowedToDropSpell(dropPosition))
            {
                return;
            }
        }
        else
        {
            if (!PosIsAllowedToDropUnit(dropPosition))
            {
                return;
            }
        }

        Player localPlayer = GetPlayerForSlot(GameManager.Instance.PlayerFaction);
        // Play is refused while the input handler is still syncing. OnNotEnoughEnegry fires only
        // when energy is short, e.g. 3 energy against cost 4. Syncing alone raises only
        // OnCardsPlayedUnsuccessfull.
        if (localPlayer.CurrentEnergyPoints >= card.cost && !LocalPlayerInputHandler.IsSyncing)
        {
            int level = GetUnitLevelForPlayer(CardsSelectedByLocalPlayer[0]);

            LocalPlayerInputHandler.SetupNewUnitForPlayer(CardsSelectedByLocalPlayer[0], dropPosition.ToVector2(), level);
            // Ghosts are created locally at the click position and stay until
            // AddEntitiesForPlayerAtPos creates the real units.
            CreateGhosts(CardsSelectedByLocalPlayer[0], pos.ToVector().ToVector2());

            ShowEnergyCostEffect(pos.ToVector().ToVector2(), localPlayer.Slot, card.cost);

            localPlayer.AdjustEnergyPoints(-card.cost);

            OnCardsPlayedSuccessfull();
        }
        else
        {
            OnCardsPlayedUnsuccessfull();

            if (localPlayer.CurrentEnergyPoints < card.cost)
            {
                OnNotEnoughEnegry();
            }
        }

        ClearSelectedCardsByLocalPlayer();
    }

    /// <summary>
    /// The level starts at 1, becomes the arena level for base buildings or the local player's
    /// level for heroes, and is overridden by the card's level in the local profile's collection
    /// when that card is present.
    /// </summary>
    private int GetUnitLevelForPlayer(string entityId)
    {
        int level = 1;
        unitData card = GlobalAppData.instance.unitsDictionary[entityId];

        bool isBaseBuilding = card.cardType == "BaseBuilding";
        bool isHero = card.cardType == "HeroUnit";

        if (isBaseBuilding)
        {
            level = SyncedArenaLevel;
        }

        if (isHero)
        {
            level = this.GetPlayerForSlot(GameManager.Instance.PlayerFaction).PlayerLevel;
        }

        if (GlobalAppData.instance.playerProfile.cardCollection.ContainsKey(entityId))
        {
            level = GlobalAppData.instance.playerProfile.cardCollection[entityId].level;
        }

        return level;
    }

    private bool PosIsAllowedToDropSpell(Vector3 pos)
    {
        // Tests the point against the axis-aligned bounds of the whole level's collider.
        if (TotalLevelDimensions.Collider.bounds.Contains(pos.ToVector2()))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only zones whose allowed-player list contains the local faction count; the point must lie
    /// inside the axis-aligned bounds of at least one of them.
    /// </summary>
    private bool PosIsAllowedToDropUnit(Vector3 pos)
    {
        List<DropZone> playerDropZones = Instance.DropZones.FindAll(x => x.PlayersAllowedToDrop.Contains(GameManager.Instance.PlayerFaction));

        foreach (DropZone zone in playerDropZones)
        {
            Bounds zoneBounds = zone.Collider.bounds;

            if (zoneBounds.Contains(pos.ToVector2()))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// A drag released before the card left the deck destroys the held entities and reports
    /// failure; otherwise any held entities go through the normal drop.
    /// </summary>
    private void HandleStopDragging(Vector3 ignoredMousePos)
    {
        if (!CardDragHandler.Instance.DraggedCardLeftDeck)
        {
            HandleUnableToDropDraggedUnits();

            ClearHeldEntities();

            return;
        }

        if (EntitiesHeldByLocalPlayer.Count > 0)
        {
            DropEntitiesHeldByPlayer();
        }
    }

    /// <summary>
    /// Spawns a single idle entity, charges its owner through PayForEntity (skipped for Neutral),
    /// and marks it dropped. A network id is assigned only in multiplayer.
    /// </summary>
    public Entity AddEntityForPlayerAtPos(string entityId, PlayerSlot slot, Vector2 pos, int level)
    {
        Entity newEntity = CreateBasicEntity(entityId, slot, EntityActionState.Idle, pos, level);
        if (newEntity != null)
        {
            Player player = GetPlayerForSlot(slot);
            if(player != null)
            {
                player.PayForEntity(newEntity);
            }

            // We created an entity "dropped" on the board
            newEntity.Model.DropEntity();

            if (GameManager.IsMultiplayer)
            {
                // assign photonview viewID, to make entity replicateable
                newEntity.AssignID();
            }
        }

        return newEntity;
    }

    /// <summary>
    /// Entries already destroyed are logged and skipped; the list is emptied afterwards in every
    /// case.
    /// </summary>
    private void DestroyGhosts()
    {
        foreach (var ghost in GhostsForLocalPlayer)
        {
            if(ghost == null)
            {
                Debug.LogError("Level->DestroyGhosts: ghost is already null");
                continue;
            }

            Destroy(ghost.gameObject);
        }

        GhostsForLocalPlayer.Clear();
    }

    /// <summary>
    /// Builds local, non-networked previews in formation. For a card with Count 3, the formation
    /// for three units supplies three offsets, each added to pos. Ghosts are created in the
    /// HeldByPlayer state so SetupEntity leaves them out of EntitiesInPlay. They are then set Idle,
    /// their PhotonView is removed and their collider disabled.
    /// </summary>
    private void CreateGhosts(string entityId, Vector2 pos)
    {
        int instanceCount = GetUnitAmountForEntityId(entityId);
        PlayerSlot slot = GameManager.Instance.PlayerFaction;

        for (int i = 0; i < instanceCount; i++)
        {
            SpawnFormations formations = SpawnFormationsLevelDefinition.GetFormationsForUnitCount(instanceCount);
            Vector2 extraPos = formations.Positions[i];
            int level = 1;

            Entity newEntity = CreateBasicEntity(entityId, slot, EntityActionState.HeldByPlayer, pos + extraPos, level, true);

            if (newEntity != null)
            {
                newEntity.gameObject.layer = LayerMask.NameToLayer("HeldEntity");

                newEntity.Model.CurrentActionState = EntityActionState.Idle;

                Destroy(newEntity.photonView);

                Collider2D collider = newEntity.GetComponent<Collider2D>();
                if (collider != null)
                {
                    collider.enabled = false;
                }

                GhostsForLocalPlayer.Add(newEntity);
            }
        }
    }

    /// <summary>
    /// Spawns the networked units in formation. newCpValue ends as the CPCost of the last unit
    /// created, not a sum: three units costing 4 each charge 4. Only the single-player AI in
    /// Player2 is charged here; the local player already paid when the card was played. Ghosts are
    /// removed at the end.
    /// </summary>
    public void AddEntitiesForPlayerAtPos(string entityId, PlayerSlot slot, Vector2 pos, int unitLevel)
    {
        int instanceCount = GetUnitAmountForEntityId(entityId);
        Player player = GetPlayerForSlot(slot);
        int newCpValue = 0;

        for (int i = 0; i < instanceCount; i++)
        {
            SpawnFormations formations = SpawnFormationsLevelDefinition.GetFormationsForUnitCount(instanceCount);
            Vector2 extraPos = formations.Positions[i];

            Entity newEntity = CreateBasicEntity(entityId, slot, EntityActionState.Idle, pos + extraPos, unitLevel);

            if (newEntity != null)
            {
                newEntity.Model.DropEntity();

                // assign photonview viewID, to make entity replicateable
                newEntity.AssignID();

              
                newCpValue = newEntity.Model.EntityConfig.CPCost;
            }
        }

        if (GameManager.IsSinglePlayer && player.Slot == PlayerSlot.Player2)
        {
            player.AdjustEnergyPoints(-newCpValue);
        }

        DestroyGhosts();
    }

    /// <summary>
    /// Creates held entities at the mouse position plus formation offsets, always at level 1, and
    /// adds the card's CPCost to TotalCostsForCardsInHand.
    /// </summary>
    public void AddEntityForPlayerInHand(string entityId, PlayerSlot slot)
    {
        int level = 1;
        EntityConfig config = GetEntityConfigForId(entityId, level);
        int instanceCount = config.Count;

        bool isSpell = config.CardType == CardType.Spell;
        TotalCostsForCardsInHand += config.CPCost;

        // Ends as the larger bounds dimension of the last entity that had a collider, or stays 1
        // without one.
        float furthestPoint = 1;

        for (int i = 0; i < instanceCount; i++)
        {
            SpawnFormations formations = SpawnFormationsLevelDefinition.GetFormationsForUnitCount(instanceCount);
            Vector2 extraPos = formations.Positions[i];

            Vector2 pos = InputHandler.Instance.GetMouseWorldPos().ToVector2() + extraPos;
            Entity newEntity = CreateBasicEntity(entityId, slot, EntityActionState.HeldByPlayer, pos, level, true);

            if (newEntity != null)
            {
                //destroy it's own photonview and let the level destroy it.
                if (GameManager.IsMultiplayer && newEntity.GetComponent<PhotonView>() != null)
                {
                    Destroy(newEntity.GetComponent<PhotonView>());
                }

                newEntity.View.SetFormationPos(extraPos);

                EntitiesHeldByLocalPlayer.Add(newEntity);

                OnEntitiesInHandAmoungChanged(EntitiesHeldByLocalPlayer.Count);

                newEntity.Model.CanBeDropped = true;

                newEntity.gameObject.layer = LayerMask.NameToLayer("HeldEntity");

                Collider2D collider = newEntity.GetComponent<Collider2D>();
                if (collider != null)
                {
                    // enable own collider again
                    collider.enabled = true;

                    Rigidbody2D rigidbody = collider.GetComponent<Rigidbody2D>();

                    // prevent from rotating
                    rigidbody.constraints = RigidbodyConstraints2D.FreezeRotation;

                    furthestPoint = collider.bounds.size.x > collider.bounds.size.y ? collider.bounds.size.x : collider.bounds.size.y;
                }
            }
        }

        //bigger offset
        if (instanceCount > 1)
        {
            furthestPoint *= 2;
        }

        InputHandler.Instance.SetupDropHandle(furthestPoint, config.UnitType);
    }

    /// <summary>
    /// Reads the unit count from the level 1 config.
    /// </summary>
    private int GetUnitAmountForEntityId(string entityId)
    {
        EntityConfig config = GetEntityConfigForId(entityId, 1);
        return config.Count;
    }

    /// <summary>
    /// Spawns at the origin.
    /// </summary>
    private Entity CreateBasicEntity(string entityId, PlayerSlot slot, EntityActionState startingState, int level)
    {
        return CreateBasicEntity(entityId, slot, startingState, new Vector2(), level);
    }
    
    /// <summary>
    /// Looks up the card by entity id, fetches its prefab through the cache and instantiates it.
    /// Units of Player2 are turned 180 degrees about the z axis, so the two sides face each other.
    /// </summary>
    private Entity CreateBasicEntity(string entityId, PlayerSlot slot, EntityActionState startingState, Vector2 spawnPos, int level, bool isGhost = false)
    {
        unitData card = GlobalAppData.instance.unitsDictionary[entityId];

        GameObject prefab = GetEntityPrefab(card.prefabId);
        if(prefab == null)
        {
            throw new System.Exception("Cannot create entity: Pooled prefab could not be found for id: " + entityId);
        }

        string prefabName = prefab.name;

        GameObject newGO = InstantiateLocalObjectAtPos(prefab, spawnPos);

        if (slot == PlayerSlot.Player2)
        {
            newGO.transform.Rotate(Vector3.forward, 180);
        }

        if (newGO)
        {
            return SetupEntity(newGO, entityId, prefabName, slot, startingState, level, isGhost);
        }

        return null;
    }

    private GameObject InstantiateLocalObjectAtPos(GameObject prefab, Vector2 spawnPos)
    {
        return Instantiate(prefab, spawnPos.ToVector3(), Quaternion.identity);
    }

    /// <summary>
    /// The model is configured before the controller and view are initialized. Every entity is
    /// registered with its owning player, but HeldByPlayer entities are kept out of EntitiesInPlay.
    /// </summary>
    public Entity SetupEntity(GameObject newGO, string entityId, string prefabName, PlayerSlot slot, EntityActionState startingState, int level, bool isGhost)
    {
        Entity entityComp = newGO.GetComponent<Entity>();
        EntityModel entityModel = entityComp.Model;
        entityComp.EntityId = entityId;

        SetupModel(entityModel, entityId, prefabName, slot, startingState, level, isGhost);

        EntityController entityController = entityComp.Controller;
        entityController.Initialize();

        EntityView entityView = entityComp.View;
        entityView.Initialize();

        Player player = GetPlayerForSlot(slot);
        if (player != null)
        {
            player.AddEntity(entityComp);
        }

        if (entityComp.Model.CurrentActionState != EntityActionState.HeldByPlayer)
        {
            AddEntityToList(entityComp);
        }

        return entityComp;
    }

    /// <summary>
    /// Non-neutral units get a transport route from the waypoint closest to the enemy's base
    /// building entry with EntityId "ud_0_01". The enemy index is 1 minus the slot's integer value,
    /// so slot index 0 looks at configuration 1. Neutral entities get no route.
    /// </summary>
    private void SetupModel(EntityModel model, string id, string prefabName, PlayerSlot slot, EntityActionState startingState, int level, bool isGhost)
    {
        EntityConfig entityConfig = GetEntityConfigForId(id, level);

        model.CurrentActionState = startingState;

        GameObject transportRoute = null;
        if (slot != PlayerSlot.Neutral)
        {
            int enemySlotIndex = 1 - (int)slot;
            BaseBuildingPosition defaultTarget = PlayerConfigs[enemySlotIndex].BaseBuildingPositions.Find(x => x.EntityId == "ud_0_01");
            Waypoint closesdWaypoint = WaypointHandler.Instance.FindClosestWaypoint(defaultTarget.Location.position);
            transportRoute = closesdWaypoint.gameObject;
        }

        model.Setup(entityConfig, transportRoute);
        model.PlayerSlotBelongingTo = slot;
        model.IsGhost = isGhost;
    }

    /// <summary>
    /// The entity subscribes to both removal events so that either one takes it out of
    /// EntitiesInPlay; RemoveEntityFromList drops both subscriptions together.
    /// </summary>
    public void AddEntityToList(Entity entity)
    {
        EntitiesInPlay.Add(entity);

        entity.Model.OnRemove += HandleEntityRemoved;
        entity.Model.OnInstantDestroy += HandleEntityRemoved;
    }

    public void RemoveEntityFromList(Entity entity)
    {
        EntitiesInPlay.Remove(entity);

        entity.Model.OnRemove -= HandleEntityRemoved;
        entity.Model.OnInstantDestroy -= HandleEntityRemoved;
    }

    private void HandleEntityRemoved(Entity entity)
    {
        RemoveEntityFromList(entity);
    }

    /// <summary>
    /// Drag-and-drop path. Energy must cover the total cost of everything held, and the input
    /// handler must not be syncing. Droppable entities switch to Idle and become ghosts, and a
    /// single networked spawn is requested for the whole formation. Held entities are cleared
    /// whatever the outcome.
    /// </summary>
    public void DropEntitiesHeldByPlayer()
    {
        Player localPlayer = GetPlayerForSlot(GameManager.Instance.PlayerFaction);
        if (localPlayer.CurrentEnergyPoints >= TotalCostsForCardsInHand && !LocalPlayerInputHandler.IsSyncing)
        {
            int spentCPAmount = 0;

            bool canBeDropped = true;
            foreach (Entity entityHeldByPlayer in EntitiesHeldByLocalPlayer)
            {
                if (entityHeldByPlayer.Model.CanBeDropped)
                {
                    // this flip activates unit and calls model.DropEntity
                    entityHeldByPlayer.Model.CurrentActionState = EntityActionState.Idle;// this also sets the layer properly

                    // Dropped held entities stay in the scene as ghosts until DestroyGhosts runs
                    // after the networked units are created.
                    GhostsForLocalPlayer.Add(entityHeldByPlayer);

                    OnUnitDroppedSuccessful();
                }
                else
                {
                    canBeDropped = false;
                }
            }

            // If any held entity cannot be dropped, no unit is sent and spentCPAmount stays 0: the
            // held entities are destroyed as a failed drop, so OnCardsPlayedSuccessfull then finds
            // no card to use up.
            if (canBeDropped)
            {
                Entity firstEntity = EntitiesHeldByLocalPlayer[0];
                Vector3 pos = firstEntity.transform.position;
                // Subtracting the formation offset recovers the formation's centre: a first entity
                // at (3, 5) with offset (1, 0) gives (2, 5).
                Vector2 spawnDroppedEntityAtPos = pos.ToVector2() - firstEntity.View.FormationPos;
                int level = GetUnitLevelForPlayer(firstEntity.EntityId);

                LocalPlayerInputHandler.SetupNewUnitForPlayer(firstEntity.Model.EntityConfig.UniqueID, spawnDroppedEntityAtPos, level);
                spentCPAmount = firstEntity.Model.EntityConfig.CPCost; // this has to be synced
            }
            else
            {
                // Entities about to be destroyed are removed from the ghost list first.
                GhostsForLocalPlayer.RemoveAll(EntitiesHeldByLocalPlayer.Contains);
                HandleUnableToDropDraggedUnits();
            }

            LocalPlayer.AdjustEnergyPoints(-spentCPAmount);

            // The effect is drawn at the first held entity; a spent amount of 0 shows nothing.
            ShowEnergyCostEffect(EntitiesHeldByLocalPlayer[0].transform.position.ToVector2(), LocalPlayer.Slot, spentCPAmount);

            OnCardsPlayedSuccessfull();
        }
        else
        {
            HandleUnableToDropDraggedUnits();

            if (localPlayer.CurrentEnergyPoints < TotalCostsForCardsInHand)
            {
                OnNotEnoughEnegry();
            }
        }

        ClearHeldEntities();
    }

    /// <summary>
    /// Building, Ground and Air units go to the layer named after their unit type; every other type
    /// goes to "Default".
    /// </summary>
    private static void SetEntityToOriginalLayer(Entity entityHeldByPlayer)
    {
        string layer = "Default";
        switch (entityHeldByPlayer.Model.EntityConfig.UnitType)
        {
            case UnitType.Building:
            case UnitType.Ground:
            case UnitType.Air:
                layer = entityHeldByPlayer.Model.EntityConfig.UnitType.ToString();
                break;
            default:
                layer = "Default";
                break;
        }

        entityHeldByPlayer.gameObject.layer = LayerMask.NameToLayer(layer);
    }

    /// <summary>
    /// Only empties the list and resets the held cost; the held entities themselves are not
    /// destroyed here.
    /// </summary>
    private void ClearHeldEntities()
    {
        EntitiesHeldByLocalPlayer.Clear();
        OnEntitiesInHandAmoungChanged(0);
        TotalCostsForCardsInHand = 0;
    }

    /// <summary>
    /// Destroys the model of every held entity, then raises both failure events.
    /// </summary>
    private void HandleUnableToDropDraggedUnits()
    {
        foreach (Entity draggedEntity in EntitiesHeldByLocalPlayer)
        {
            draggedEntity.Model.Destroy();
        }

        OnUnitDroppedFailed();
        OnCardsPlayedUnsuccessfull();
    }

    /// <summary>
    /// A config is returned only when app data is prepared and the lookup succeeds. Every other
    /// case falls through to GetDummyConfigForId, which throws.
    /// </summary>
    public EntityConfig GetEntityConfigForId(string id, int level)
    {
        if (GlobalAppData.instance != null && GlobalAppData.instance.IsPrepared)
        {
            EntityConfig card = EntityConfig.GetConfigForUnitId(id, level);
            if (card != null)
            {
                return card;
            }
            else
            {
                Debug.Log("Level: couldn't find cardInstance for: " + id + ". Using dummy data instead.");
            }
        }

        return GetDummyConfigForId(id);
    }

    private EntityConfig GetDummyConfigForId(string id)
    {
        // Throws in every case.
        throw new Exception("Level: Getting dummy config is no longer supported.");
    }

    /// <summary>
    /// Each prefab id is loaded once from Resources under "Units/" and kept in EntityPool, so later
    /// lookups reuse it. An id that cannot be loaded throws and is not cached.
    /// </summary>
    public GameObject GetEntityPrefab(string prefabId)
    {
        //we cache the object instead of using Instantiating always
        if (!EntityPool.ContainsKey(prefabId))
        {
            GameObject resource = Resources.Load("Units/" + prefabId) as GameObject;
            if(resource == null)
            {
                throw new Exception("Level: couldn't load prefab for prefab-id: " + prefabId);
            }

            this.EntityPool.Add(prefabId, resource);
        }

        return EntityPool[prefabId];
    }

    public void SetPlayerLevel(PlayerSlot playerFaction, int level)
    {
        // Dictionary.Add throws if the same slot is set twice.
        this.SyncedPlayerLevels.Add(playerFaction, level);
    }

    public void SetPlayerHeroId(PlayerSlot playerFaction, string heroId)
    {
        this.SyncedPlayerHeroIds.Add(playerFaction, heroId);
    }

    /// <summary>
    /// Only positive costs show an effect, passed on negated: cost 4 shows -4.
    /// </summary>
    public static void ShowEnergyCostEffect(Vector2 pos, PlayerSlot slot, int cost)
    {
        if (cost > 0)
        {
            ShowEnergyEffect(pos, slot, -cost);
        }
    }

    public static void ShowEnergyEffect(Vector2 pos, PlayerSlot slot, int value)
    {
        IngameUI.Instance.CreateEnergyElement(pos, slot, value);
    }

    /// <summary>
    /// An id of -1 means no entity. Otherwise EntitiesInPlay is searched linearly, and entries
    /// already destroyed are logged and skipped.
    /// </summary>
    public Entity GetEntityWithPhotonId(int id)
    {
        if(id == -1)
        {
            return null;
        }

        foreach (Entity entity in Level.Instance.EntitiesInPlay)
        {
            if(entity == null)
            {
                Debug.LogError("Level: Removed entity still in EntitiesInPlay List!");
                continue;
            }

            if (entity.photonView.viewID == id)
            {
                return entity;
            }
        }

        return null;
    }
}
