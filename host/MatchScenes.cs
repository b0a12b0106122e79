// The match scenes: "LoadToMatchScene" (matchmaking, added over the menu) and the four arenas that GameManager picks.
// The arenas share one layout, the long ones stretched along y: each side has its headquarters ("Base") and two
// bunkers, the relay towers stand neutral at the middle, two lanes of waypoints run between the headquarters, and
// each half (and each middle band) is a drop zone bound to the building that guards it. Player1 plays from below.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Each builder creates its objects through SceneBuilder's Add, Object, Label and Button, and wires
/// them to one another directly, so a scene exists only as the sequence of calls below.
/// </summary>
public static class MatchScenes {
    public static void Register() {
        SceneManager.RegisterScene("LoadToMatchScene", BuildLoadToMatch);
        // The winter arenas reuse the same builders, so each map and its winter twin get identical
        // layouts. Only the half length differs: 12 for the short arenas and 24 for the long ones.
        SceneManager.RegisterScene("OneVsOneMatch", () => BuildArena(12f));
        SceneManager.RegisterScene("OneVsOneMatchWinter", () => BuildArena(12f));
        SceneManager.RegisterScene("OneVsOneLongMatch", () => BuildArena(24f));
        SceneManager.RegisterScene("OneVsOneLongMatchWinter", () => BuildArena(24f));
    }

    /// <summary>
    /// The loading text over a background whose fade-in is its first state; its finishing state ("Finished") is
    /// not reached here, the arena's load replaces the scene.
    /// </summary>
    private static void BuildLoadToMatch() {
        // The text, the fade's CanvasGroup and the Animator all sit on the handler's own object,
        // so the background fade acts on the whole loading view.
        LoadToMatchUIHandler handler = Add<LoadToMatchUIHandler>("LoadToMatch");
        handler.Txt_LoadingText = Label("LoadingText", handler.transform, "Searching for an opponent...");
        handler.CG_BG = handler.gameObject.AddComponent<CanvasGroup>();
        handler.BG_Animator = handler.gameObject.AddComponent<Animator>();
        handler.BG_Animator.AttachBehaviour(null, new AnimatorEnteredState());
        handler.BG_Animator.AttachBehaviour("Finished", new AnimatorFinished());
        // Cancel is the only control here; it calls the handler's CancelMatchmaking.
        Button("Cancel", handler.transform, handler.CancelMatchmaking);
    }

    /// <summary>An arena whose headquarters stand halfLength from the middle line.</summary>
    private static void BuildArena(float h) {
        Level level = Add<Level>("Level");
        level.GameTime = 180f;
        // Level's overtime length is not assigned directly but passed to Set by member name. A
        // renamed field there would not surface here at compile time.
        Set(level, "overTime", 60f);
        level.ReconnectThreshold = 2f;

        TrueSync.TrueSyncManager lockstep = Add<TrueSync.TrueSyncManager>("TrueSyncManager");
        // PlayerInput is only assigned in Prefabs.Register, so that must run before any arena is
        // built, or this array holds null.
        lockstep.playerPrefabs = new[] { Prefabs.PlayerInput };
        // Scene views have fixed ids outside the range PhotonViewIdGenerator draws unit ids from (2..9999).
        GameObject photon = Object("MatchPhotonHandler");
        // The two scene views must keep distinct ids from each other as well as from the unit
        // range.
        photon.AddComponent<PhotonView>().viewID = 10001;
        photon.AddComponent<MatchPhotonHandler>();
        GameObject randomizer = Object("SeededRandomizer");
        randomizer.AddComponent<PhotonView>().viewID = 10002;
        randomizer.AddComponent<SeededRandomizer>();

        // Cameras fills in Level's camera fields, so Level must exist first.
        Cameras(level, h);
        InputHandler input = Add<InputHandler>("InputHandler");
        input.UnitDropHandle = Object("UnitDropHandle", input.transform);
        input.UnitDropHandle.AddComponent<Rigidbody2D>();
        input.GridSize = 1f;
        // ~0 sets every bit, so the input handler's mask covers all layers.
        input.LayerMask = ~0;
        Add<CardDragHandler>("CardDragHandler");

        // Waypoints must be built before any drop zone, because LaneStarts looks up
        // "L1".."L5"/"R1".."R5" in this dictionary and would throw on a missing key.
        Dictionary<string, Waypoint> lanes = Waypoints(h);
        // The bounds are 19 wide and 2h+3 tall around the origin. For h = 12 that is y from -13.5
        // to 13.5, which leaves 1.5 beyond each headquarters at ±12. No lane starts are passed, so
        // this zone gets an empty start list.
        level.TotalLevelDimensions = Zone("LevelBounds", new Vector2(0, 0), new Vector2(19f, 2 * h + 3f), DropZoneType.AllowOtherPlayerOnDestroy, null);
        // Sign -1 puts Player1's buildings and zones below the middle line and +1 puts Player2's
        // above.
        level.PlayerConfigs = new List<PlayerConfig> { Side(PlayerSlot.Player1, -1, h, lanes), Side(PlayerSlot.Player2, 1, h, lanes) };
        // The relays stand at x = ±7 on the middle line. Their ids "RelayLeft"/"RelayRight" are
        // the ids the middle zone definitions below use.
        level.NeutralPlayerBuildings = new List<BaseBuildingPosition> { Building("RelayLeft", "ud_7_01", -7, 0), Building("RelayRight", "ud_7_01", 7, 0) };
        // Each middle band is 9 by 4, centred at x = ±4.5. It spans x 0..9 (or -9..0) and y -2..2,
        // exactly the strip between the two sides' zones, which end at y = ±2.
        level.NeutralDropZones = new List<DropZoneDefinition> {
            ZoneDef("RelayLeft", Zone("MiddleLeft", new Vector2(-4.5f, 0), new Vector2(9f, 4f), DropZoneType.SetToVictorOnDestroy, LaneStarts(lanes, "L"))),
            ZoneDef("RelayRight", Zone("MiddleRight", new Vector2(4.5f, 0), new Vector2(9f, 4f), DropZoneType.SetToVictorOnDestroy, LaneStarts(lanes, "R")))
        };
        level.Formations = Formations();

        // Every spot has a positive y, so all of them lie in the upper half, Player2's side.
        // Defence spots sit below the headquarters at y = h: for h = 12 they are (0, 8) and (±2,
        // 9).
        Spot("DefenceSpot", 0, h - 4);
        Spot("DefenceSpot", -2, h - 3);
        Spot("DefenceSpot", 2, h - 3);
        // At y = 3 the attack spots sit just above the middle band's edge at 2.
        Spot("AttackSpot", -3, 3);
        Spot("AttackSpot", 3, 3);
        // Normal spots scale with the arena: y = 6 for h = 12 and 12 for h = 24.
        Spot("NormalSpot", -3, h / 2);
        Spot("NormalSpot", 3, h / 2);

        Ui();
    }

    /// <summary>
    /// The intro camera rig (its "Play" animation ends at once, then the map camera scrolls by drag) and the two
    /// players' battlefield cameras; the second player's looks from the other side and is off until Level picks it.
    /// </summary>
    private static void Cameras(Level level, float h) {
        // The short arenas get a scroll of 1 and the long ones (h = 24) a scroll of 10. That value
        // places the start camera, both player cameras and the scroll end points at y = ∓scroll.
        float scroll = h > 12f ? 10f : 1f;
        Vector3 start = new Vector3(0, -scroll, -10f);
        GameObject rig = Object("CameraRig");
        Animator intro = rig.AddComponent<Animator>();
        intro.AttachBehaviour("Play", new AnimatorFinished());
        Camera map = Add<Camera>("MapCamera", rig.transform);
        map.transform.position = start;
        level.MainCamera = map;

        // Player1's camera starts where the map camera starts, below the middle.
        level.CamPlayer1 = Add<Camera>("CamPlayer1");
        level.CamPlayer1.tag = "MainCamera";
        level.CamPlayer1.orthographicSize = 14f;
        level.CamPlayer1.transform.position = start;
        level.CamPlayer2 = Add<Camera>("CamPlayer2");
        level.CamPlayer2.tag = "MainCamera";
        level.CamPlayer2.orthographicSize = 14f;
        // Player2's camera mirrors Player1's: it sits at +scroll and is turned 180° about z, so
        // that player's side also appears at the bottom.
        level.CamPlayer2.transform.position = new Vector3(0, scroll, -10f);
        level.CamPlayer2.transform.Rotate(Vector3.forward, 180f);
        level.CamPlayer2.gameObject.SetActive(false);

        InGameCameraController controller = map.gameObject.AddComponent<InGameCameraController>();
        controller.MainAnimator = intro;
        controller.EntityCamerasForPlayers = new List<Camera> { level.CamPlayer1, level.CamPlayer2 };
        // CameraStart and CameraEnd are created at the scene root, then placed at -scroll and
        // +scroll, the same ends the two player cameras use.
        controller.CameraPositions = new List<Transform> { Object("CameraStart").transform, Object("CameraEnd").transform };
        controller.CameraPositions[0].position = start;
        controller.CameraPositions[1].position = new Vector3(0, scroll, -10f);
    }

    /// <summary>Two lanes ("L", "R") at x = -3 and 3 between the waypoints before the headquarters ("HQ1", "HQ2").</summary>
    private static Dictionary<string, Waypoint> Waypoints(float h) {
        WaypointHandler handler = Add<WaypointHandler>("Waypoints");
        Dictionary<string, Waypoint> all = new Dictionary<string, Waypoint>();
        handler.Waypoints = new List<Waypoint>();
        handler.InitialWaypoints = new List<Waypoint>();
        handler.Relations = new List<WaypointRelation>();
        // The headquarters waypoints sit 2.5 inside the headquarters buildings. For h = 12 they
        // are at y = ±9.5, while the bases stand at ±12.
        all["HQ1"] = Waypoint(handler, "HQ1", 0, -h + 2.5f);
        all["HQ2"] = Waypoint(handler, "HQ2", 0, h - 2.5f);
        // Each lane is a chain HQ1 → lane1 … lane5 → HQ2. Only the five lane points go into
        // InitialWaypoints; the two HQ points do not.
        foreach (string lane in new[] { "L", "R" }) {
            // previous is reset to HQ1 for each lane, so both lanes start from the same
            // headquarters point.
            Waypoint previous = all["HQ1"];
            for (int k = -2; k <= 2; k++) {
                // Names run L1..L5 (k + 3 for k = -2..2). Because h is a float, y = k·h/3 is not
                // truncated: for h = 12 the points fall at -8, -4, 0, 4 and 8, at x = -3 or 3.
                Waypoint point = Waypoint(handler, lane + (k + 3), lane == "L" ? -3f : 3f, k * h / 3f);
                // The points are keyed by their object's name, which must equal the name passed to
                // Waypoint for LaneStarts to find them.
                all[point.name] = point;
                handler.InitialWaypoints.Add(point);
                handler.Relations.Add(new WaypointRelation(previous, point, 0));
                previous = point;
            }
            // This closes the lane by linking its last point (L5 or R5) to HQ2.
            handler.Relations.Add(new WaypointRelation(previous, all["HQ2"], 0));
        }
        return all;
    }

    /// <summary>
    /// Every waypoint, headquarters or lane point, lands in handler.Waypoints here. Each carries a
    /// trigger circle at the collider's default radius.
    /// </summary>
    private static Waypoint Waypoint(WaypointHandler handler, string name, float x, float y) {
        Waypoint point = Add<Waypoint>(name, handler.transform);
        point.transform.position = new Vector3(x, y, 0);
        point.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
        handler.Waypoints.Add(point);
        return point;
    }

    /// <summary>
    /// The result is the lane's five points in order from Player1's end (k = 1) to Player2's end (k
    /// = 5). The same order is handed to both players.
    /// </summary>
    private static List<Waypoint> LaneStarts(Dictionary<string, Waypoint> lanes, string lane) {
        List<Waypoint> points = new List<Waypoint>();
        for (int k = 1; k <= 5; k++) {
            points.Add(lanes[lane + k]);
        }
        return points;
    }

    /// <summary>
    /// One side (sign -1: below the middle line): headquarters and bunkers, and its half in two drop zones bound
    /// to the bunkers, which the other side may use once a bunker has fallen.
    /// </summary>
    private static PlayerConfig Side(PlayerSlot slot, int sign, float h, Dictionary<string, Waypoint> lanes) {
        // The zone centre is ±(h+3)/2 and its height is h-1, so a side's zones always span y from
        // -(h+1) to -2 for Player1. For h = 12 the centre is -7.5 and the height 11.
        float middle = sign * (h + 3f) / 2f;
        return new PlayerConfig {
            Slot = slot,
            Type = PlayerType.Human,
            PlayerId = slot.ToString(),
            EnergyGenSpeedBase = 0.5f,
            MaxHeroEnergy = 100f,
            MaxEnergyPoints = 10,
            BaseBuildingPositions = new List<BaseBuildingPosition> {
                Building("Base", "ud_0_01", 0, sign * h),
                Building("BunkerLeft", "ud_0_02", -5, sign * (h - 4)),
                Building("BunkerRight", "ud_0_02", 5, sign * (h - 4))
            },
            DropZones = new List<DropZoneDefinition> {
                ZoneDef("BunkerLeft", Zone(slot + "Left", new Vector2(-4.5f, middle), new Vector2(9f, h - 1f), DropZoneType.AllowOtherPlayerOnDestroy, LaneStarts(lanes, "L"))),
                ZoneDef("BunkerRight", Zone(slot + "Right", new Vector2(4.5f, middle), new Vector2(9f, h - 1f), DropZoneType.AllowOtherPlayerOnDestroy, LaneStarts(lanes, "R")))
            }
        };
    }

    /// <summary>
    /// Each building's position is a root-level Transform named id + "Position". Both sides
    /// therefore create objects with the same names, such as two "BasePosition".
    /// </summary>
    private static BaseBuildingPosition Building(string id, string entityId, float x, float y) {
        Transform location = Object(id + "Position").transform;
        location.position = new Vector3(x, y, 0);
        return new BaseBuildingPosition { Id = id, EntityId = entityId, Location = location };
    }

    /// <summary>
    /// Each definition links exactly one zone under the id of the building it belongs to.
    /// </summary>
    private static DropZoneDefinition ZoneDef(string id, DropZone zone) {
        return new DropZoneDefinition { Id = id, LinkedDropZones = new List<DropZone> { zone } };
    }

    /// <summary>A drop zone: its area, the mesh that marks it blocked, and the lane waypoints a unit dropped in it starts from.</summary>
    private static DropZone Zone(string name, Vector2 center, Vector2 size, DropZoneType type, List<Waypoint> starts) {
        // The mesh renderer and AllowMesh are set on every zone, including the level bounds.
        DropZone zone = Add<DropZone>(name);
        zone.transform.position = new Vector3(center.x, center.y, 0);
        BoxCollider2D area = zone.gameObject.AddComponent<BoxCollider2D>();
        area.isTrigger = true;
        area.size = size;
        zone.gameObject.AddComponent<MeshRenderer>();
        zone.AllowMesh = true;
        zone.Type = type;
        zone.InitialWaypointsPerPlayer = new List<InitialWaypointsForPlayer>();
        // With null starts the list stays empty rather than null. Otherwise both players get an
        // entry holding the very same list object, not a copy.
        if (starts != null) {
            foreach (PlayerSlot slot in new[] { PlayerSlot.Player1, PlayerSlot.Player2 }) {
                zone.InitialWaypointsPerPlayer.Add(new InitialWaypointsForPlayer { PlayerSlot = slot, InitialPathWaypoints = starts });
            }
        }
        return zone;
    }

    /// <summary>Where the units of a card stand around the drop point, for one to six units.</summary>
    private static SpawnFormationsLevelDefinition Formations() {
        SpawnFormationsLevelDefinition formations = Add<SpawnFormationsLevelDefinition>("SpawnFormations");
        formations.SpawnFormations = new List<SpawnFormations>();
        // d = 0.6 is the spacing. For three units the layout gives (0, 0.6), (-0.6, -0.6) and
        // (0.6, -0.6): one ahead and two behind.
        float d = 0.6f;
        Vector2[][] layouts = {
            new[] { Vector2.zero },
            new[] { new Vector2(-d, 0), new Vector2(d, 0) },
            new[] { new Vector2(0, d), new Vector2(-d, -d), new Vector2(d, -d) },
            new[] { new Vector2(-d, d), new Vector2(d, d), new Vector2(-d, -d), new Vector2(d, -d) },
            new[] { Vector2.zero, new Vector2(-d, d), new Vector2(d, d), new Vector2(-d, -d), new Vector2(d, -d) },
            new[] { new Vector2(-d, d), new Vector2(0, d), new Vector2(d, d), new Vector2(-d, -d), new Vector2(0, -d), new Vector2(d, -d) }
        };
        // Formations are added in layout order, so entry i holds i + 1 positions. Each array is
        // copied into a new list.
        foreach (Vector2[] layout in layouts) {
            formations.SpawnFormations.Add(new SpawnFormations { Positions = new List<Vector2>(layout) });
        }
        return formations;
    }

    /// <summary>A spot the computer opponent drops its cards on, tagged with the kind of card it takes.</summary>
    private static void Spot(string tag, float x, float y) {
        // The object's name and its tag are the same string.
        GameObject spot = Object(tag);
        spot.tag = tag;
        spot.transform.position = new Vector3(x, y, 0);
    }

    /// <summary>
    /// The match screen: clock, battle points, energy bar, hand of four cards and the next card, both
    /// commanders with their charge (the own hero unit is clicked or dragged), the state overlays with the result
    /// and the way back to the menu, and the debug menu (key D).
    /// </summary>
    private static void Ui() {
        GameObject canvasObject = Object("IngameCanvas");
        // The canvas object fills its parent through Stretch, as do the three roots below.
        Stretch(canvasObject.AddComponent<RectTransform>());
        Transform canvas = canvasObject.transform;

        IngameUI ui = canvasObject.AddComponent<IngameUI>();
        ui.Canvas = canvasObject.AddComponent<Canvas>();
        ui.HealthBarsRoot = StretchedObject("HealthBars", canvas);
        ui.DeployTimerRoot = StretchedObject("DeployTimers", canvas);
        ui.EnergyCostsRoot = StretchedObject("EnergyPopups", canvas);
        ui.HealthBarPrefab = Prefabs.HealthBar;
        ui.DeployTimerPrefab = Prefabs.DeployTimer;
        ui.EnergyCostsPrefab = Prefabs.EnergyCosts;
        // These three members are wired through Set by name, not by direct assignment.
        Set(ui, "SpawnAreaIndicator", Object("SpawnArea", canvas));
        Set(ui, "BattlePointCounterP1", Label("BattlePoints", canvas, "0"));
        Set(ui, "BattlePointCounterP2", Label("OpponentBattlePoints", canvas, "0"));

        // The clock's label is created without initial text.
        Add<GameTimer>("Clock", canvas).TimeText = Label("Time", canvas);

        CommandoPointsBar energy = Add<CommandoPointsBar>("EnergyBar", canvas);
        energy.PlayerClientTypeToRepresent = PlayerClientType.Player;
        Set(energy, "fillbar", energy.gameObject.AddComponent<Slider>());
        Set(energy, "commandoPointTF", Label("Energy", energy.transform));
        List<RectTransform> splits = new List<RectTransform>();
        // Nine splits are created, named Split1..Split9. That count sits beside the
        // MaxEnergyPoints of 10 given to each side in Side.
        for (int i = 0; i < 9; i++) {
            splits.Add(Object("Split" + (i + 1), energy.transform).AddComponent<RectTransform>());
        }
        Set(energy, "Splits", splits);

        PlayerCardsHandler hand = Add<PlayerCardsHandler>("Hand", canvas);
        hand.CardHandlers = new List<CardHandler>();
        hand.IngameCardHandlers = new List<IngameCardHandler>();
        for (int i = 0; i < 4; i++) {
            // The copy is needed because a for loop's variable is shared by all its iterations.
            // Without it every card's listeners would see i = 4 after the loop.
            int slot = i;
            // The cards are anchored at the bottom centre at x = -300, -100, 100 and 300, y = 100.
            // The preview card stands apart at (500, 60).
            CardHandler card = Card("Card" + (i + 1), hand.transform, new Vector2(-300 + 200 * i, 100));
            Button button = card.gameObject.AddComponent<Button>();
            button.onClick.AddListener(() => hand.CardClicked(slot));
            card.gameObject.AddComponent<DragTrigger>().OnBeginDragging = () => hand.CardDragged(slot);
            hand.CardHandlers.Add(card);
            // The target icons are added at the same index as their card, so CardHandlers[i] and
            // IngameCardHandlers[i] describe the same tile.
            hand.IngameCardHandlers.Add(TargetIcons(card.transform));
        }
        hand.PreviewCardHandler = Card("NextCard", hand.transform, new Vector2(500, 60));
        hand.PreviewIngameCardHandler = TargetIcons(hand.PreviewCardHandler.transform);

        // Only the local player's panel is playable. The opponent's hero sprite gets no Button or
        // DragTrigger.
        Hero("Own", PlayerClientType.LocalPlayer, canvas, true);
        Hero("Opponent", PlayerClientType.Opponent, canvas, false);
        Overlay(canvas);
        DebugMenu(canvas, hand);
    }

    /// <summary>A card tile: icon, cost (shown for owned cards), cooldown overlay and the select animation.</summary>
    private static CardHandler Card(string name, Transform parent, Vector2 at) {
        GameObject tile = Object(name, parent);
        RectTransform rect = tile.AddComponent<RectTransform>();
        rect.anchorMin = rect.anchorMax = new Vector2(0.5f, 0f);
        rect.anchoredPosition = at;
        CardHandler card = tile.AddComponent<CardHandler>();
        GameObject costDisplay = Object("CostDisplay", tile.transform);
        Set(card, "costDisplay", costDisplay);
        Set(card, "costTF", Label(name + "Cost", costDisplay.transform));
        Set(card, "iconHolder", Add<Image>(name + "Icon", tile.transform));
        Set(card, "cooldownOverlay", Add<Image>("Cooldown", tile.transform));
        Set(card, "selectAnimator", tile.AddComponent<Animator>());
        return card;
    }

    private static IngameCardHandler TargetIcons(Transform card) {
        IngameCardHandler icons = Add<IngameCardHandler>("Targets", card);
        icons.Img_AttackTypeBuilding = Add<Image>("TargetsBuildings", icons.transform);
        icons.Img_AttackTypeGround = Add<Image>("TargetsGround", icons.transform);
        icons.Img_AttackTypeAir = Add<Image>("TargetsAir", icons.transform);
        icons.Img_AttackTypeAirAndGround = Add<Image>("TargetsAirAndGround", icons.transform);
        return icons;
    }

    /// <summary>A commander panel: name and level, portraits, charge bar and percentage; the own one's hero unit is clicked or dragged.</summary>
    private static void Hero(string side, PlayerClientType who, Transform canvas, bool playable) {
        HeroDisplayHandler hero = Add<HeroDisplayHandler>(side + "Commander", canvas);
        hero.PlayerTypeRepresenting = who;
        hero.PlayerName = Label(side + "Name", hero.transform);
        hero.heroPercentageTF = Label(side + "HeroCharge", hero.transform);
        hero.HeroSprite = Add<Image>(side + "CommanderPortrait", hero.transform);
        hero.HeroUnitSprite = Add<Image>(side + "HeroUnit", hero.transform);
        hero.HeroUnitSprite.gameObject.AddComponent<RectTransform>();
        hero.SelectAnimator = hero.gameObject.AddComponent<Animator>();
        GameObject ready = Object(side + "HeroReady", hero.transform);
        // The ready highlight starts hidden, unlike the panel's other parts.
        ready.SetActive(false);
        Set(hero, "HeroUnitReadyHighlight", ready);
        if (playable) {
            Button button = hero.HeroUnitSprite.gameObject.AddComponent<Button>();
            button.onClick.AddListener(hero.OnHeroUnitClicked);
            hero.HeroUnitSprite.gameObject.AddComponent<DragTrigger>().OnBeginDragging = hero.OnHeroUnitDragged;
        }

        HeroEnergyBarsHandler bars = Add<HeroEnergyBarsHandler>(side + "HeroChargeBar", hero.transform);
        bars.PlayerClientToRepresent = who;
        bars.HeroEnergyBarElements = new List<HeroEnergyBarElement>();
        // Each panel's charge bar has three stages, the same count as the hero stage icons on
        // Prefabs' health bar.
        for (int i = 0; i < 3; i++) {
            HeroEnergyBarElement element = Add<HeroEnergyBarElement>("Stage" + (i + 1), bars.transform);
            element.ImgFill = Add<Image>("Fill", element.transform);
            element.Animator = element.gameObject.AddComponent<Animator>();
            bars.HeroEnergyBarElements.Add(element);
        }
        // The bars are handed to the panel only after all three stages exist.
        hero.HeroEnergyBardsHandler = bars;
    }

    private static void Overlay(Transform canvas) {
        OverlayScreenHandler overlay = Add<OverlayScreenHandler>("Overlay", canvas);
        overlay.DarkBackground = Object("DarkBackground", overlay.transform);
        overlay.WaitingForPlayerMenu = Object("WaitingForPlayers", overlay.transform);
        Label("WaitingText", overlay.WaitingForPlayerMenu.transform, "Waiting for players...");
        overlay.ReconnectView = Object("Reconnect", overlay.transform);
        Label("ReconnectText", overlay.ReconnectView.transform, "Reconnecting...");
        overlay.Overtime = Object("Overtime", overlay.transform);
        Label("OvertimeText", overlay.Overtime.transform, "OVERTIME");
        // Of the overlay's views, only Overtime is switched off here. The waiting, reconnect, dark
        // and game-over views keep whatever state they are created in.
        overlay.Overtime.SetActive(false);
        overlay.NotEnoughEnergyAnimator = Object("NotEnoughEnergy", overlay.transform).AddComponent<Animator>();

        GameObject over = overlay.GameOverMenu = Object("GameOver", overlay.transform);
        overlay.TxtHeadline = Label("Result", over.transform);
        overlay.LocalPlayerNameTF = Label("ResultName", over.transform);
        overlay.ResultLocalPlayerTF = Label("ResultOwn", over.transform);
        overlay.OtherPlayerNameTF = Label("ResultOpponentName", over.transform);
        overlay.ResultOtherPlayerTF = Label("ResultOpponent", over.transform);
        overlay.TxtEarnedMedals = Label("Trophies", over.transform);
        overlay.localPlayerAnim = Object("OwnPoints", over.transform).AddComponent<Animator>();
        overlay.otherPlayerAnim = Object("OpponentPoints", over.transform).AddComponent<Animator>();
        // The game-over view's only button returns to the menu through the overlay.
        Button("Menu", over.transform, overlay.OnGoToMenuClicked);
    }

    /// <summary>The debug menu, hidden until key D: its actions for either player, and a debug card for every playable unit.</summary>
    private static void DebugMenu(Transform canvas, PlayerCardsHandler hand) {
        DebugGUI debug = Add<DebugGUI>("DebugMenu", canvas);
        GameObject content = debug.Content = Object("DebugContent", debug.transform);
        Transform menu = content.transform;
        // The argument picks the player: 0 for the own side and 1 for the opponent, matching the
        // button names.
        Button("Give10Energy", menu, () => debug.OnGive10EnergyToPlayer(0));
        Button("Give10EnergyOpponent", menu, () => debug.OnGive10EnergyToPlayer(1));
        Button("Give100HeroEnergy", menu, () => debug.OnGive100HeroEnergyToPlayer(0));
        Button("Give100HeroEnergyOpponent", menu, () => debug.OnGive100HeroEnergyToPlayer(1));
        // Only the AI toggle's label is kept on DebugGUI. The lag and stats labels get fixed
        // starting text and no field.
        debug.ToggleAIText = Label("ToggleAIText", Button("ToggleAI", menu, debug.OnToggleAI).transform, "ToggleAI On");
        Label("ToggleLagSimText", Button("ToggleLagSim", menu, debug.OnToggleLagSim).transform, "Toggle Lag Simulator Off");
        Label("TogglePhotonStatsText", Button("TogglePhotonStats", menu, debug.OnTogglePhotonStats).transform, "Toggle Photon Stats Off");
        Button("SpawnRandomUnit", menu, debug.SpawnRandomUnit);
        Button("ShuffleCards", menu, debug.OnShuffleCards);
        Button("ShuffleAllCards", menu, debug.OnShuffleAllCards);
        Button("WinGame", menu, debug.OnWinGame);
        Button("LoseGame", menu, debug.OnLoseGame);
        Button("SetTimeToOvertime", menu, debug.SetTimeToOvertime);
        Button("SetTimeToEnd", menu, debug.SetTimeToEnd);
        Button("LeaveGame", menu, debug.LeaveGame);

        hand.DebugCardHandlers = new List<CardHandler>();
        // There are 25 debug cards at x = -960 + 70·i, from -960 to 720, at y = 300. The local
        // copy of i serves the same purpose as in the hand loop. These cards get no target icons.
        for (int i = 0; i < 25; i++) {
            int slot = i;
            CardHandler card = Card("DebugCard" + (i + 1), menu, new Vector2(-960 + 70 * i, 300));
            card.gameObject.AddComponent<Button>().onClick.AddListener(() => hand.DebugCardClicked(slot));
            card.gameObject.AddComponent<DragTrigger>().OnBeginDragging = () => hand.DebugCardDragged(slot);
            hand.DebugCardHandlers.Add(card);
        }
    }

    private static GameObject StretchedObject(string name, Transform parent) {
        GameObject go = Object(name, parent);
        Stretch(go.AddComponent<RectTransform>());
        return go;
    }

    /// <summary>
    /// With anchors at 0 and 1 and a zero size delta and position, the rect covers its parent
    /// exactly.
    /// </summary>
    private static void Stretch(RectTransform rect) {
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = new Vector2(1f, 1f);
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector2.zero;
    }
}
