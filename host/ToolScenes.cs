// The tool scenes, opened with the host's `scene` command as the editor opens them: the entity test scene with
// its Tests/ dummy units, and the data-table upload. Both use the GlobalAppData that the boot scene keeps alive.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static SceneBuilder;

public static class ToolScenes {
    public const string EntityTest = "EntityTestScene";
    public const string DataUpdater = "DataTableUpdater";

    public static void Register() {
        SceneManager.RegisterScene(EntityTest, BuildEntityTest);
        SceneManager.RegisterScene(DataUpdater, BuildDataUpdater);
        Resources.Register("Tests/TestTank", TestUnit("TestTank", "DummyUnit", typeof(EntityControlBehaviour_FollowPath), true, true));
        Resources.Register("Tests/TestBase", TestUnit("TestBase", "DummyBuilding", null, false, true));
        Resources.Register("Tests/TestFlying", TestUnit("TestFlying", "DummyUnit", typeof(EntityControlBehaviour_GoToWaypoint), true, false));
    }

    /// <summary>
    /// A lane of three waypoints up the y axis with the move target beyond its end, the randomizer that
    /// EntityIntegrationTest seeds, and the test UI: the unit, behaviour group and player dropdowns (the unit
    /// dropdown starts with the Tests/ dummies; the data's unit ids are added when the data is ready), the
    /// position fields and the buttons.
    /// </summary>
    private static void BuildEntityTest() {
        GameObject randomizer = Object("SeededRandomizer");
        randomizer.AddComponent<PhotonView>();
        randomizer.AddComponent<SeededRandomizer>();

        WaypointHandler waypoints = Add<WaypointHandler>("Waypoints");
        List<Waypoint> lane = new List<Waypoint>();
        for (int i = 0; i < 3; i++) {
            Waypoint waypoint = Add<Waypoint>("Waypoint" + (i + 1), waypoints.transform);
            waypoint.transform.position = new Vector3(0, -6 + 6 * i, 0);
            waypoint.gameObject.AddComponent<CircleCollider2D>().isTrigger = true;
            lane.Add(waypoint);
        }
        waypoints.Waypoints = lane;
        waypoints.InitialWaypoints = new List<Waypoint> { lane[0] };
        waypoints.Relations = new List<WaypointRelation> { new WaypointRelation(lane[0], lane[1], 0), new WaypointRelation(lane[1], lane[2], 0) };

        EntityIntegrationTest test = Add<EntityIntegrationTest>("EntityIntegrationTest");
        test.MoveTarget = Object("MoveTarget");
        test.MoveTarget.transform.position = new Vector3(0, 8, 0);

        EntityIntegrationTestUI ui = Add<EntityIntegrationTestUI>("EntityIntegrationTestUI");
        ui.DropDownEntity = Choice("Entity", ui.transform, "TestTank", "TestBase", "TestFlying");
        ui.DropDowmBehaviour = Choice("Behaviour", ui.transform, "MoveAlongPath", "MoveDirect", "BehaviourTree", "Attacking", "Aggro");
        ui.DropDownPlayerToSpawnFor = Choice("Player", ui.transform, Enum.GetNames(typeof(PlayerSlot)));
        ui.PosX = Field("PosX", ui.transform);
        ui.PosY = Field("PosY", ui.transform);
        ui.PosZ = Field("PosZ", ui.transform);
        Button("Spawn", ui.transform, ui.HandleSpawnUnitClicked);
        Button("Destroy", ui.transform, ui.HandleDestroyUnitClicked);
        Button("Activate", ui.transform, ui.HandleActivateBehaviourClicked);
        Button("Deactivate", ui.transform, ui.HandleDeactivateBehaviourClicked);
    }

    /// <summary>The upload tool: the tables the backend's scripts draw from, and the button that sends them.</summary>
    private static void BuildDataUpdater() {
        GameSparksDataUpdater updater = Add<GameSparksDataUpdater>("GameSparksDataUpdater");
        Set(updater, "tableList", new List<string> { "GlobalVariables", "CommanderData", "playerLevelConfig", "arenaData", "boxStore", "unitData" });
        Button("UpdateAll", updater.transform, updater.UpdateAll);
    }

    private static Dropdown Choice(string name, Transform parent, params string[] options) {
        Dropdown dropdown = Add<Dropdown>(name, parent);
        dropdown.captionText = Label(name, dropdown.transform);
        dropdown.AddOptions(new List<string>(options));
        return dropdown;
    }

    private static InputField Field(string name, Transform parent) {
        InputField field = Add<InputField>(name, parent);
        field.text = "0";
        return field;
    }

    /// <summary>
    /// A dummy unit whose config EntityIntegrationTest supplies: a trigger body with the relay its move
    /// behaviours listen on, deploy time, behaviour tree and death at zero health, optionally a move behaviour (FollowPath or
    /// GoToWaypoint) with the Moving view, an aggro range and a weapon, each range on a child with its own
    /// rigidbody so that only the body touches waypoints. No projectiles: the weapon damages directly.
    /// </summary>
    private static GameObject TestUnit(string name, string tree, Type move, bool aggro, bool armed) {
        GameObject root = Object(name);
        EngineLoop.MakePrefab(root);
        root.AddComponent<Rigidbody2D>();
        root.AddComponent<CircleCollider2D>().isTrigger = true;
        Set(root.AddComponent<Triggerable2DColliderRelay>(), "EntitiesInRange", new List<Entity>());
        EntityModel model = Prefabs.EntityParts(root);

        root.AddComponent<EntityControlBehaviour_DeployTime>();
        root.AddComponent<EntityControlBehaviour_BehaviourTree>().BehaviourTreeId = tree;
        root.AddComponent<EntityControlBehaviour_KillEffectHandler>().Type = DestroyBehaviourType.DestroyUnit;
        if (move != null) {
            root.AddComponent(move);
            root.AddComponent<EntityViewBehaviour_Moving>();
        }
        if (aggro) {
            root.AddComponent<EntityControlBehaviour_Aggroable>().AggroRangeCollider = Range("AggroRange", root.transform);
        }
        if (armed) {
            AttackHandler weapon = Range("Weapon", root.transform).gameObject.AddComponent<AttackHandler>();
            weapon.RangeCollider = weapon.GetComponent<CircleCollider2D>();
            weapon.WeaponType = WeaponType.Primary;
            weapon.AttackPrefabs = new GameObject[0];
            weapon.AttackSpawnPositions = new Transform[0];
            model.AttackHandlers.Add(weapon);
            root.AddComponent<EntityControlBehaviour_Attacking>();
            EntityViewBehaviour_WeaponView weaponView = root.AddComponent<EntityViewBehaviour_WeaponView>();
            weaponView.MyAttackHandler = weapon;
            weaponView.WeaponAttackEffects = new List<GameObject>();
            weaponView.WeaponAttackEffectLocations = new List<Transform>();
        }
        return root;
    }

    private static CircleCollider2D Range(string name, Transform parent) {
        GameObject range = Object(name, parent);
        range.AddComponent<Rigidbody2D>();
        CircleCollider2D collider = range.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        Set(range.AddComponent<Triggerable2DColliderRelay>(), "EntitiesInRange", new List<Entity>());
        return collider;
    }
}
