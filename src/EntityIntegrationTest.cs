/*
 * Drives a single test entity in a scene. Start prepares view-id generation and a shared random
 * seed. SpawnUnit loads a prefab, gives it a config, sets up the model, initializes controller and
 * view, and then calls DropEntity, in that order. Configs come from the global units dictionary
 * when the id is listed there, and otherwise from hard-coded dummy configs. The last spawned
 * entity is held in TestedEntity, which SetBehaviourActivation and DestroyLoadedUnit both act on.
 */
using UnityEngine;
using System.Collections.Generic;
using TrueSync;

public class EntityIntegrationTest : MonoBehaviour {
  /// <summary>
  /// Set in Awake, so with several instances in a scene the one whose Awake runs last is returned.
  /// </summary>
  private static EntityIntegrationTest _instance;
  public static EntityIntegrationTest Instance {
    get {
	    return _instance;
	  }
  }

	private void Awake() {
		_instance = this;
	}

  public GameObject MoveTarget;

  public Entity TestedEntity;

  void Start() {
    PhotonViewIdGenerator.Setup(2, 1000);
    SeededRandomizer.Instance.CreateAndSyncSeed();
  }

  public void SpawnUnit(string id, PlayerSlot playerToSpawnFor, Vector3 spawnPos) {
    // Spawning again only replaces the reference; the earlier instance stays in the scene.
    if (TestedEntity != null) {
      Debug.LogWarning("Theres already an instantiated entity! You will lose connectione to it.");
    }

    // Prefabs are looked up under Units/ first and under Tests/ only as a fallback, so a unit
    // prefab shadows a test prefab with the same id.
    GameObject unitPrefab = Resources.Load("Units/" + id) as GameObject;

    if (unitPrefab == null) {
      unitPrefab = Resources.Load("Tests/" + id) as GameObject;
    }

    GameObject instance = Instantiate(unitPrefab, spawnPos, Quaternion.identity);
    TestedEntity = instance.GetComponent<Entity>();

    EntityConfig config = null;
    // Ids missing from the units dictionary go to GetDummyConfigForUnit, which throws for any id
    // other than TestTank, TestBase and TestFlying.
    if (GlobalAppData.instance.unitsDictionary.ContainsKey(id)) {
      config = EntityConfig.GetConfigForUnitId(id, 1);
    } else {
      config = GetDummyConfigForUnit(id);
    }
    // The model gets its config, move target and owner before controller and view are initialized,
    // and DropEntity runs only after all three are set up.
    SetupModel(TestedEntity.Model, config, playerToSpawnFor);

    SetupController(TestedEntity.Controller);

    SetupView(TestedEntity.Model, TestedEntity.View);

    TestedEntity.Model.DropEntity();
  }

  private void SetupModel(EntityModel model, EntityConfig config, PlayerSlot playerSlot) {
    model.CurrentActionState = EntityActionState.Idle;
    model.Setup(config, MoveTarget);
    model.PlayerSlotBelongingTo = playerSlot;
    model.IsGhost = false;
  }

  private void SetupController(EntityController controller) {
    controller.Initialize();
  }

  private void SetupView(EntityModel model, EntityView view) {
    view.Initialize();
  }

  public void SetBehaviourActivation(string behaviour, bool newActivationState) {
    if (TestedEntity == null) {
      Debug.Log("Cannot change behaviour. Entity has not been created and is null!");
      return;
    }
    string controllerBehaviourName = string.Empty;
    string viewBehaviourName = string.Empty;

    // Maps a test-facing name to a controller behaviour id and a view behaviour id. For example,
    // MoveAlongPath toggles FollowPath on the controller and Moving on the view. Unknown names
    // return without any change or log.
    switch (behaviour) {
      case "MoveAlongPath": {
        controllerBehaviourName = "FollowPath";
        viewBehaviourName = "Moving";
        break;
      }
      case "MoveDirect": {
        controllerBehaviourName = "GoToWaypoint";
        viewBehaviourName = "Moving";
        break;
      }
      case "BehaviourTree": {
        controllerBehaviourName = "BehaviourTree";
        viewBehaviourName = string.Empty;
        break;
      }
      case "Attacking": {
        controllerBehaviourName = "Attacking";
        viewBehaviourName = "WeaponView";
        break;
      }
      case "Aggro": {
        controllerBehaviourName = "Aggro";
        viewBehaviourName = "Moving";
        break;
      }
      default: {
        return;
      }
    }

    // An empty id means that side has no matching behaviour, as with BehaviourTree on the view.
    // That side is skipped instead of reaching SetBehaviourActivation, which logs an error for ids
    // it cannot find.
    if (controllerBehaviourName != string.Empty) {
      TestedEntity.Controller.SetBehaviourActivation(controllerBehaviourName, newActivationState);
    }

    if (viewBehaviourName != string.Empty) {
      TestedEntity.View.SetBehaviourActivation(viewBehaviourName, newActivationState);
    }
  }

  public void DestroyLoadedUnit() {
    if (TestedEntity == null) {
      Debug.Log("Cannot destroy entity. Entity has not been created and is null!");
      return;
    }
    // TestedEntity is not cleared here. Once the destroy takes effect, Unity's overloaded null
    // check makes it compare equal to null, so later calls hit the null guards.
    Destroy(TestedEntity.gameObject);
  }

  /// <summary>
  /// Builds hard-coded configs for three test ids. TestTank is a ground unit with one primary
  /// weapon. TestBase is an immobile base building with a weak primary weapon and no aggro range.
  /// TestFlying is an air unit with no weapon configs.
  /// </summary>
  private EntityConfig GetDummyConfigForUnit(string id) {
    EntityConfig config = null;
    AttackConfig attackConfig = new AttackConfig();
    switch (id) {
      case "TestTank": {
        attackConfig = new AttackConfig() {
          WeaponType = WeaponType.Primary,
          AttackRange = 20,
          AttackSpeed = 3,
          DamageDefinition = new DamageDefinition() { DamageValue = 100, AreaDamageRadius = 0 },
          TurretRotationSpeed = 50,
          AttackTargetTypes = UnitType.Ground | UnitType.Building
        };
        config = new EntityConfig() {
          CPCost = 2,
          Level = 1,
          Count = 1,
          AggroRange = 9,
          MaxHealth = 2000,
          DeployTime = 2,
          UnitType = UnitType.Ground,
          CardType = CardType.Unit,
          AggroTypes = UnitType.Building,
          MoveSpeed = 2,
          WeaponConfigs = new Dictionary<WeaponType, AttackConfig>() { { WeaponType.Primary, attackConfig } },
          LifeTime = 0,
          StatModEffects = null,
          SpellConfig = null
        };
        break;
      }
      case "TestBase": {
        attackConfig = new AttackConfig() {
          WeaponType = WeaponType.Primary,
          AttackRange = 20,
          AttackSpeed = 1,
          DamageDefinition = new DamageDefinition() { DamageValue = 5, AreaDamageRadius = 0 },
          AttackTargetTypes = UnitType.Ground
        };
        config = new EntityConfig() {
          CPCost = 2,
          Level = 1,
          Count = 1,
          AggroRange = 0,
          MaxHealth = 200,
          UnitType = UnitType.Building,
          CardType = CardType.BaseBuilding,
          MoveSpeed = 0,
          WeaponConfigs = new Dictionary<WeaponType, AttackConfig>() { { WeaponType.Primary, attackConfig } },
          LifeTime = 0,
          StatModEffects = null,
          SpellConfig = null
        };
        break;
      }
      case "TestFlying": {
        config = new EntityConfig() {
          CPCost = 2,
          Level = 1,
          Count = 1,
          AggroRange = 8,
          AggroTypes = UnitType.Building,
          MaxHealth = 200,
          UnitType = UnitType.Air,
          CardType = CardType.Unit,
          MoveSpeed = 2,
          WeaponConfigs = null,
          LifeTime = 0,
          StatModEffects = null,
          SpellConfig = null
        };
        break;
      }
      // Unknown ids throw, so SpawnUnit fails for any id that is neither in the units dictionary
      // nor one of these three.
      default: {
        throw new System.Exception("Couldn't find ID: " + id);
      }
    }
    return config;
  }
}
