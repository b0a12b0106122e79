// The prefabs that Resources.Load asks for and the scripts instantiate, built in code: a unit for each row of the
// data's unitData ("Units/<prefabId>"), made by one rule from the unit's row and its weapons, damage and stat mods;
// the projectiles and effects they fire; the match's health bar, deploy timer, energy popup, detour waypoint and
// lockstep player input; and the box names the loot reveal shows ("LocalisationEntries/<boxID>_name", English from
// boxStore's name).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

public static class Prefabs {
    public static GameObject HealthBar, DeployTimer, EnergyCosts, PlayerInput;

    private static GameObject effect, temporaryWaypoint;
    private static Dictionary<string, attackData> weapons;
    private static Dictionary<string, damageData> damages;
    private static Dictionary<string, StatModData> statMods;

    public static void Register() {
        effect = Asset("Effect");
        effect.AddComponent<ParticleSystem>().duration = 1f;
        effect.AddComponent<DestroyParticleOnFinished>();

        temporaryWaypoint = Asset("TemporaryWaypoint");
        temporaryWaypoint.tag = "Temporary";
        temporaryWaypoint.AddComponent<CircleCollider2D>().isTrigger = true;
        temporaryWaypoint.AddComponent<Waypoint>();

        PlayerInput = Asset("PlayerInput");
        PlayerInput.AddComponent<PlayerGlobalInputHandler>();

        HealthBar = BuildHealthBar();
        DeployTimer = BuildDeployTimer();
        EnergyCosts = BuildEnergyCosts();

        weapons = Table<attackData>("attackData").ToDictionary(x => x.uniqueID);
        damages = Table<damageData>("damageData").ToDictionary(x => x.uniqueID);
        statMods = Table<StatModData>("StatModData").ToDictionary(x => x.uniqueID);
        foreach (unitData unit in Table<unitData>("unitData")) {
            Resources.Register("Units/" + unit.prefabId, Unit(unit));
        }
        foreach (boxStore box in Table<boxStore>("boxStore")) {
            LocalisationEntry name = new LocalisationEntry();
            name.Init(new LocalisationEntryDataHolder { EN = box.name });
            Resources.Register("LocalisationEntries/" + box.boxID + "_name", name);
        }
    }

    /// <summary>An entity's model, controller and view on its prefab's root, with the effects its view spawns (all blank).</summary>
    public static EntityModel EntityParts(GameObject root) {
        Entity entity = root.AddComponent<Entity>();
        EntityModel model = entity.Model = root.AddComponent<EntityModel>();
        model.RootObject = root;
        model.Body = Object("Body", root.transform);
        model.AttackHandlers = new List<AttackHandler>();
        model.MaterialsPerRenderer = new List<MaterialsForRendererDefintion>();
        EntityController controller = entity.Controller = root.AddComponent<EntityController>();
        controller.Model = model;
        EntityView view = entity.View = root.AddComponent<EntityView>();
        view.Model = model;
        view.AudioSourcesMapping = new List<AudioSourceMapping>();
        view.PrefabMapping = new List<PrefabMapping> { EffectMapping(PrefabId.SpawnEffect), EffectMapping(PrefabId.DeathEffect), EffectMapping(PrefabId.DoTEffect) };
        return model;
    }

    /// <summary>
    /// The rule: every unit has a body (a box, none for spells), a rigidbody, the relay its move behaviours listen
    /// on, a photon view, model, controller and view. Spells only shoot their projectiles. Everything else deploys,
    /// dies by its kill effect (damage on death for suicidal weapons, switching side for base buildings with stat
    /// mods, else destroyed), shows a health bar (from the drop for buildings, else from the first damage) and a
    /// deploy timer when it takes time to deploy. Weapons get an attack handler each (with its range, min range, projectiles and muzzle), the
    /// Attacking behaviour, a weapon view and the range indicator. Movers walk: ground units follow the lane path,
    /// air units fly to the waypoint; they aggro (when armed), run the unit tree (artillery tree with a min range)
    /// and move with a stop distance; buildings run the building tree. A lifetime drains health; a spawn unit
    /// id spawns; stat mods with a range are auras (attack speed on the attack handlers, else on the model), the
    /// others are added on deploy (or on the side switch for base buildings); a building with none of these makes
    /// energy.
    /// </summary>
    private static GameObject Unit(unitData unit) {
        bool spell = unit.cardType == "Spell";
        bool building = unit.type == "Building";
        string[] attacks = Ids(unit.attacks);
        string[] mods = Ids(unit.statModEffects);
        string[] modRanges = (unit.statModRange ?? "").Split(':');
        bool suicidal = attacks.Any(a => weapons[a].attackTypes.Contains("Suicidal"));
        bool switchesSide = unit.cardType == "BaseBuilding" && mods.Length > 0;

        GameObject root = Asset(unit.prefabId);
        root.layer = LayerMask.NameToLayer(unit.type);
        root.AddComponent<Rigidbody2D>();
        if (!spell) {
            float size = unit.cardType == "BaseBuilding" ? 3f : building ? 2f : unit.count > 1 ? 0.5f : 0.8f;
            root.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        }
        Relay(root);
        root.AddComponent<PhotonView>();
        EntityModel model = EntityParts(root);

        if (spell) {
            Spell(root, unit, weapons[unit.attacks]);
            return root;
        }

        root.AddComponent<EntityControlBehaviour_DeployTime>();
        root.AddComponent<EntityControlBehaviour_KillEffectHandler>().Type =
            suicidal ? DestroyBehaviourType.DamageOnDeath : switchesSide ? DestroyBehaviourType.SwitchSide : DestroyBehaviourType.DestroyUnit;
        EntityViewBehaviour_HPBarView hpBar = root.AddComponent<EntityViewBehaviour_HPBarView>();
        hpBar.ShowType = building ? HPBarShowType.Always : HPBarShowType.OnDamage;
        hpBar.DestroyType = switchesSide ? HPBarDestroyType.Stay : HPBarDestroyType.Remove;
        if (unit.deployTime > 0) {
            root.AddComponent<EntityViewBehaviour_DeployView>();
        }

        for (int i = 0; i < attacks.Length; i++) {
            Weapon(root, model, weapons[attacks[i]], i);
        }
        if (attacks.Length > 0) {
            root.AddComponent<EntityControlBehaviour_Attacking>();
            GameObject rangeIndicator = Object("RangeIndicator", root.transform);
            root.AddComponent<EntityViewBehaviour_HasRangeViz>().RangeIndicator = rangeIndicator;
        }

        if (unit.moveSpeed > 0) {
            if (unit.type == "Ground") {
                EntityControlBehaviour_FollowPath path = root.AddComponent<EntityControlBehaviour_FollowPath>();
                path.waypointPrefab = temporaryWaypoint;
                path.unitCollider = root.GetComponent<BoxCollider2D>();
            } else {
                root.AddComponent<EntityControlBehaviour_GoToWaypoint>();
            }
            if (attacks.Length > 0 && unit.aggroRange > 0) {
                root.AddComponent<EntityControlBehaviour_Aggroable>().AggroRangeCollider = Range("AggroRange", root.transform, unit.aggroRange);
            }
            bool artillery = attacks.Any(a => weapons[a].minRange > 0);
            root.AddComponent<EntityControlBehaviour_BehaviourTree>().BehaviourTreeId = artillery ? "Artillery" : "DummyUnit";
            root.AddComponent<EntityViewBehaviour_Moving>().MinDistanceColliderRelay =
                Range("StopDistance", root.transform, unit.stopAtRange).GetComponent<Triggerable2DColliderRelay>();
        } else {
            root.AddComponent<EntityControlBehaviour_BehaviourTree>().BehaviourTreeId = "DummyBuilding";
        }

        if (unit.lifetime > 0) {
            root.AddComponent<EntityControlBehaviour_LooseHealth>();
        }
        if (!string.IsNullOrEmpty(unit.spawnUnitId)) {
            Transform spawnPoint = Object("SpawnPoint", root.transform).transform;
            spawnPoint.localPosition = new Vector3(0, 2f, 0);
            Set(root.AddComponent<EntityControlBehaviour_SpawnUnits>(), "spawnUnitPosition", spawnPoint);
        }
        bool addsStatMod = false;
        for (int i = 0; i < mods.Length; i++) {
            float range;
            if (i < modRanges.Length && float.TryParse(modRanges[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out range)) {
                EntityControlBehaviour_Aura aura = root.AddComponent<EntityControlBehaviour_Aura>();
                Set(aura, "RangeCollider", Range("Aura" + (i + 1), root.transform, range));
                Set(aura, "StatModIndex", i);
                Set(aura, "Target", statMods[mods[i]].statName == "AttackSpeed" ? StatModTarget.AttackHandlers : StatModTarget.Model);
            } else {
                addsStatMod = true;
            }
        }
        if (addsStatMod) {
            root.AddComponent<EntityControlBehaviour_AddStatMod>().AddType = switchesSide ? AddType.OnPlayerChange : AddType.OnDeployed;
        }
        if (building && attacks.Length == 0 && mods.Length == 0 && string.IsNullOrEmpty(unit.spawnUnitId)) {
            root.AddComponent<EntityControlBehaviour_CreateEnergy>();
        }
        return root;
    }

    /// <summary>
    /// A turret on the unit with its range (and min range), the projectiles its damage implies (none for a direct
    /// hit, a laser for a continuous weapon, a missile for area damage, else a bullet; three of them for a burst;
    /// the blast effect for a suicidal weapon) and a muzzle for each, and the view that turns it.
    /// </summary>
    private static void Weapon(GameObject root, EntityModel model, attackData weapon, int index) {
        damageData damage = damages[weapon.damageDataID];
        CircleCollider2D range = Range("Weapon" + (index + 1), root.transform, weapon.range);
        AttackHandler handler = range.gameObject.AddComponent<AttackHandler>();
        handler.AttackId = weapon.uniqueID;
        handler.RangeCollider = range;
        handler.WeaponType = index == 0 ? WeaponType.Primary : WeaponType.Secondary;
        handler.WeaponIndex = index;
        if (weapon.minRange > 0) {
            handler.MinRangeCollider = Range("MinRange", range.transform, weapon.minRange);
        }

        GameObject projectile = null;
        if (weapon.attackTypes.Contains("Suicidal")) {
            projectile = effect;
        } else if (weapon.attackTypes.Contains("Continuous")) {
            projectile = Laser();
        } else if (damage.speed > 0) {
            projectile = damage.areaDamageRadius > 0 ? Missile(damage.speed) : Bullet(damage.speed);
        }
        int shots = projectile == null ? 0 : weapon.burstFrequenz > 0 ? 3 : 1;
        handler.AttackPrefabs = Enumerable.Repeat(projectile, shots).ToArray();
        handler.AttackSpawnPositions = new Transform[shots];
        for (int i = 0; i < shots; i++) {
            handler.AttackSpawnPositions[i] = Object("Muzzle" + (i + 1), range.transform).transform;
            handler.AttackSpawnPositions[i].localPosition = new Vector3(0.1f * (i - shots / 2), 0.5f, 0);
        }
        model.AttackHandlers.Add(handler);

        EntityViewBehaviour_WeaponView view = root.AddComponent<EntityViewBehaviour_WeaponView>();
        view.MyAttackHandler = handler;
        view.WeaponAttackEffects = new List<GameObject>();
        view.WeaponAttackEffectLocations = new List<Transform>();
    }

    /// <summary>
    /// A spell's projectiles, from its damage: no speed and no area strike the strongest enemies in range after a
    /// delay; a lifetime fires a missile from a random start at a random spot each attack interval until it ends;
    /// else one volley lands on the spot (from the own base when the damage flies, three missiles, else one blast
    /// on the spot itself).
    /// </summary>
    private static void Spell(GameObject root, unitData unit, attackData weapon) {
        damageData damage = damages[weapon.damageDataID];
        EntityControlBehaviour_ShootProjectile shoot = root.AddComponent<EntityControlBehaviour_ShootProjectile>();
        shoot.DamageAreaIndicator = Object("DamageArea", root.transform);
        shoot.RelativeStartingTransforms = new List<Transform>();
        shoot.RelativeTargetPositions = new List<Transform>();
        shoot.SpawnDelays = new List<float>();
        shoot.WaitAfterLastMissileBeforeDestroy = 0.5f;
        float r = weapon.range / 2f;
        Vector2[] targets;
        if (damage.speed == 0 && damage.areaDamageRadius == 0) {
            shoot.StartingPositionType = StartingPositionType.StrongestTargetsPos;
            shoot.ProjectilePrefab = Strike();
            targets = new[] { Vector2.zero, Vector2.zero, Vector2.zero };
        } else if (unit.lifetime > 0) {
            shoot.StartingPositionType = StartingPositionType.RandomPosition;
            shoot.EffectLength = EffectLength.LifeTimeLength;
            shoot.ProjectilePrefab = Missile(damage.speed);
            targets = new[] { Vector2.zero, new Vector2(-r, -r), new Vector2(r, -r), new Vector2(-r, r), new Vector2(r, r) };
            shoot.RelativeStartingTransforms.Add(Point("Start1", root.transform, new Vector2(-2f, -6f)));
            shoot.RelativeStartingTransforms.Add(Point("Start2", root.transform, new Vector2(2f, -6f)));
        } else {
            shoot.StartingPositionType = damage.speed > 0 ? StartingPositionType.PlayerBase : StartingPositionType.RelativePosition;
            shoot.ProjectilePrefab = Missile(damage.speed);
            targets = damage.speed > 0 ? new[] { Vector2.zero, new Vector2(-r, r / 2), new Vector2(r, r / 2) } : new[] { Vector2.zero };
        }
        for (int i = 0; i < targets.Length; i++) {
            Transform target = Point("Target" + (i + 1), root.transform, targets[i]);
            shoot.RelativeTargetPositions.Add(target);
            shoot.SpawnDelays.Add(0.2f * i);
            if (shoot.StartingPositionType == StartingPositionType.RelativePosition) {
                shoot.RelativeStartingTransforms.Add(target);
            }
        }
    }

    private static GameObject Bullet(float speed) {
        GameObject bullet = Projectile<Bullet>("Bullet", speed, 3f);
        bullet.AddComponent<CircleCollider2D>().isTrigger = true;
        return bullet;
    }

    private static GameObject Missile(float speed) {
        GameObject missile = Projectile<Missile>("Missile", speed, 10f);
        Missile projectile = missile.GetComponent<Missile>();
        Set(projectile, "ProjectileHeightCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)));
        Set(projectile, "ProjectileRotationCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0)));
        return missile;
    }

    private static GameObject Laser() {
        GameObject laser = Projectile<Laser>("Laser", 0, 10f);
        Set(laser.GetComponent<Laser>(), "lineRenderer", laser.AddComponent<LineRenderer>());
        return laser;
    }

    private static GameObject Strike() {
        GameObject strike = Projectile<DelayedDirektStrike>("Strike", 0, 1.5f);
        strike.GetComponent<DelayedDirektStrike>().Delay = 1;
        return strike;
    }

    private static GameObject Projectile<T>(string name, float speed, float lifetime) where T : ProjectileBase {
        GameObject root = Asset(name);
        T projectile = root.AddComponent<T>();
        projectile.ProjectileBody = Object("Body", root.transform);
        Set(projectile, "Speed", speed);
        Set(projectile, "Lifetime", lifetime);
        Set(projectile, "HitEffect", effect);
        return root;
    }

    private static PrefabMapping EffectMapping(PrefabId id) {
        return new PrefabMapping { Id = id, Prefab = effect, TargetPlayers = new List<PlayerSlot> { PlayerSlot.Player1, PlayerSlot.Player2, PlayerSlot.Neutral } };
    }

    /// <summary>A trigger circle on its own child with its own rigidbody, so its contacts reach only its relay.</summary>
    private static CircleCollider2D Range(string name, Transform parent, float radius) {
        GameObject range = Object(name, parent);
        range.AddComponent<Rigidbody2D>();
        CircleCollider2D collider = range.AddComponent<CircleCollider2D>();
        collider.isTrigger = true;
        collider.radius = radius;
        Relay(range);
        return collider;
    }

    private static void Relay(GameObject go) {
        go.AddComponent<Triggerable2DColliderRelay>().EntitiesInRange = new List<Entity>();
    }

    private static Transform Point(string name, Transform parent, Vector2 at) {
        Transform point = Object(name, parent).transform;
        point.localPosition = new Vector3(at.x, at.y, 0);
        return point;
    }

    /// <summary>
    /// Bar over an entity, placed from the bottom left of its root: a slider with the team-coloured fill and
    /// background, HP and level texts, hero stage icons.
    /// </summary>
    private static GameObject BuildHealthBar() {
        GameObject bar = UiAsset("HealthBar");
        RectTransform place = (RectTransform)bar.transform;
        place.anchorMin = place.anchorMax = Vector2.zero;
        HealthBar healthBar = bar.AddComponent<HealthBar>();
        Set(healthBar, "fillbar", bar.AddComponent<Slider>());
        Set(healthBar, "healthbar", Add<Image>("Fill", bar.transform));
        Set(healthBar, "healthbarBG", Add<Image>("Background", bar.transform));
        Set(healthBar, "TxtHPs", Label("HP", bar.transform));
        Set(healthBar, "TxtLevel", Label("UnitLevel", bar.transform));
        List<Image> heroIcons = new List<Image>();
        for (int i = 0; i < 3; i++) {
            heroIcons.Add(Add<Image>("HeroStage" + (i + 1), bar.transform));
            heroIcons[i].gameObject.SetActive(false);
        }
        Set(healthBar, "ImgHeroUnitIconsPerStage", heroIcons);
        Set(healthBar, "absoluteHeight", 10f);
        Set(healthBar, "relativeWidth", 20f);
        Set(healthBar, "minimumWidth", 40f);
        return bar;
    }

    private static GameObject BuildDeployTimer() {
        GameObject timer = UiAsset("DeployTimer");
        timer.AddComponent<DeployTimer>().FillSprite = Add<WarzoneImage>("Fill", timer.transform);
        return timer;
    }

    /// <summary>The energy popup; its animation ends at once, so it goes when it has played.</summary>
    private static GameObject BuildEnergyCosts() {
        GameObject popup = UiAsset("EnergyCosts");
        EnergyCostsElement element = popup.AddComponent<EnergyCostsElement>();
        element.PlayerElements = Object("PlayerElements", popup.transform);
        element.TxtCostPlayer = Label("EnergyChange", element.PlayerElements.transform);
        element.Animator = popup.AddComponent<Animator>();
        element.Animator.AttachBehaviour(null, new AnimatorFinished());
        return popup;
    }

    private static GameObject Asset(string name) {
        GameObject root = Object(name);
        EngineLoop.MakePrefab(root);
        return root;
    }

    private static GameObject UiAsset(string name) {
        GameObject root = Asset(name);
        root.AddComponent<RectTransform>();
        return root;
    }

    private static string[] Ids(string list) {
        return string.IsNullOrEmpty(list) ? new string[0] : list.Split(':');
    }

    /// <summary>A data table of the game's data folder, read into the game's row type as the game's loader does.</summary>
    private static List<T> Table<T>(string name) where T : new() {
        string path = Path.Combine(Application.dataPath, "DataTable", name + ".json");
        if (!File.Exists(path)) {
            return new List<T>();
        }
        IList rows = (IList)Zaltavik.Json.Deserialize(File.ReadAllText(path));
        return rows.Cast<IDictionary<string, object>>().Select(GameDataLoader.DictionaryToObject<T>).ToList();
    }
}
