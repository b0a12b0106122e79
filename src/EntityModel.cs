/*
 * Holds an entity's state and acts as the hub for its events; the controller, the view and the
 * behaviours subscribe to the events raised here. Setup loads the config, starting health and the
 * stat-mod system, and must run before anything reads OwnEntity or StatModSystem. Health changes
 * take two steps. AdjustHealth, on the master client or in single-player, asks the owning Entity
 * to send a new value, and the Sync methods apply a value and raise OnCurrentHealthChanged and
 * OnEntityDamaged. ApplyDamage adds ailments and picks the damage amount before calling
 * AdjustHealth, and stat-mod ticks turn into DoT damage through OnDoTTicked.
 */
using System;
using System.Collections.Generic;
using TrueSync;
using UnityEngine;

public class EntityModel : MonoBehaviour {

    public GameObject Body;
    public GameObject Shadow;
    public GameObject RootObject;
    public GameObject RuinGO;
    public List<AttackHandler> AttackHandlers;
    private AttackHandler _primaryWeaponAttackHandlder;
    /// <summary>
    /// Looked up lazily from AttackHandlers on first read and then cached; while no handler has
    /// WeaponType.Primary, the search repeats on each read and returns null.
    /// </summary>
    public AttackHandler PrimaryWeaponAttackHandler {
        get {
            if (_primaryWeaponAttackHandlder == null) {
                _primaryWeaponAttackHandlder = AttackHandlers.Find(x => x.WeaponType == WeaponType.Primary);
            }
            return _primaryWeaponAttackHandlder;
        }
    }
    public List<MaterialsForRendererDefintion> MaterialsPerRenderer;

    public Entity OwnEntity {
        get;
        private set;
    }

    /// <summary>
    /// Kill removes the GameObject only while this is true; it defaults to true.
    /// </summary>
    public bool ReadyToBeDestroy = true;

    public GameObject MoveTarget {
        get;
        set;
    }
    public Entity _currentAggroTarget;
    public GameObject CurrentMoveTarget {
        get;
        set;
    }

    public Entity CurrentAggroTarget {
        get {
            return _currentAggroTarget;
        }
        set {
            // Only a change of target is sent through OwnEntity.SyncAggroTarget; assigning the
            // same target again just stores it.
            if (_currentAggroTarget != value) {
                OwnEntity.SyncAggroTarget(value);
            }
            _currentAggroTarget = value;
        }
    }

    public bool CanBeDropped { get; set; }
    public bool IsGhost = true;

    public bool IsDestroyed {
        get;
        set;
    }

    public PlayerSlot PlayerSlotBelongingTo {
        get;
        set;
    }

    private EntityActionState _currentActionState;
    public EntityActionState CurrentActionState {
        get {
            return _currentActionState;
        }
        set {
            // Animated entities signal start and stop on the explicit StartMoving and StopMoving
            // states. Other entities signal start on entering Moving and stop on going from Moving
            // to any other state.
            if(IsAnimated) {
                if(_currentActionState != EntityActionState.StartMoving && value == EntityActionState.StartMoving) {
                    OnStartMoving();
                }
                if(_currentActionState != EntityActionState.StopMoving && value == EntityActionState.StopMoving) {
                    OnStopMoving();
                }
            } else {
                if(_currentActionState != EntityActionState.Moving && value == EntityActionState.Moving) {
                    OnStartMoving();
                }
                if(_currentActionState == EntityActionState.Moving && value != EntityActionState.Moving) {
                    OnStopMoving();
                }
            }
            _currentActionState = value;
            // OnCurrentActionStateChanged fires on every assignment, even when the state is
            // unchanged.
            OnCurrentActionStateChanged(value);
        }
    }
	public bool IsAnimated;
    public AnimatorState AnimatorState;
	private FP _currentDeployTime;
    public FP CurrentDeployTime {
        get {
            return _currentDeployTime;
        }
        set {
            _currentDeployTime = value;
            // Each assignment raises OnDeployTimeChanged with the new value.
            OnDeployTimeChanged(value);
        }
    }
    public PlayerSlot LastPlayerDealingDamage;
	public bool WaitWithAttackForAnimationEvent;

    /// <summary>
    /// Each event starts with an empty handler, so invoking it with no subscribers does not throw.
    /// </summary>
    public event Action OnCurrentHealthChanged = () => { };
    public event Action OnPositionChanged = () => { };
    public event Action<Entity> OnDestroyed = entity => { };
    public event Action<Entity> OnInstantDestroy = thisEntity => { };
    public event Action<float, bool> OnEntityDamaged = (damageVal, selfDamage) => { };
    public event Action<EntityActionState> OnCurrentActionStateChanged = newState => { };
    public event Action OnEntityDropped = () => { };
    public event Action<Damage> OnDoTTicked = damage => { };
    public event Action OnDeployFinished = () => { };
    public event Action<FP> OnDeployTimeChanged = newTime => { };
    public event Action<string, float> OnStatModSystemTick = (statName, statValue) => { };
	public event Action OnDeathDamage = () => { };
    public event Action<AttackHandler, float> OnWeaponAngleChanged = (handler, angle) => { };
    public event Action<AttackHandler> OnShooting = attackHandler => { };
    public event Action OnStartMoving = () => { };
    public event Action OnStopMoving = () => { };
	public event Action OnSwitchPlayerSide = () => {};
    public event Action<Entity> OnRemove = (ownEntity) => {};
	public event Action<int> OnAnimatorShoot = (handlerIndex) => {};

    public EntityConfig EntityConfig {
        get; set;
    }

    public int MaxHealth {
        get {
            // The stat modifier is cast to int, which truncates toward zero: a config value of 100
            // plus 12.7 gives 112, and 100 minus 12.7 gives 88.
            return EntityConfig.MaxHealth + (int)StatModSystem.GetStatValue("MaxHealth");
        }
    }

    public int CPCost {
        get {
            return EntityConfig.CPCost + (int)StatModSystem.GetStatValue("CPCost");
        }
    }

    public bool IsStunned {
        get {
            // Any nonzero Stun value counts as stunned, negative values included.
            return StatModSystem.GetStatValue("Stun") != 0f;
        }
    }

    private FP _currentHealth = FP.One;
    public FP CurrentHealth { get { return _currentHealth; } set { _currentHealth = value; } }

    protected StatModSystem StatModSystem;

    public float AttackSpeed {
        get {
            return StatModSystem.GetStatValue("AttackSpeed");
        }
    }

	public bool steadfast = false;

    void Update() {
        // Stat mods advance once per frame, but only after Setup has created the system.
        if (StatModSystem != null) {
            StatModSystem.Update();
        }
    }

    public virtual void Setup(EntityConfig config, GameObject moveTarget) {
        EntityConfig = config;
        MoveTarget = moveTarget;
        // Setup resets IsAnimated to false, overwriting any serialized value.
        IsAnimated = false;
        // Health starts at the config's base MaxHealth, without stat modifiers, since the stat
        // system is created afterwards.
        _currentHealth = (FP)config.MaxHealth;
        OwnEntity = RootObject.gameObject.GetComponent<Entity>();
        SetupStatModSystem();
        Rigidbody2D rigidbody = RootObject.gameObject.GetComponent<Rigidbody2D>();
        // Weight is applied as Rigidbody2D mass when a body exists; otherwise only a log line is
        // written.
        if(rigidbody != null) {
            rigidbody.mass = config.Weight;
        } else {
            Debug.Log("could not find rigidbody to apply weight");
        }

		// Only entities of UnitType Building are steadfast.
		steadfast = EntityConfig.UnitType == UnitType.Building;
    }

	public void Deploy() {
		// OnDeployFinished fires before CurrentDeployTime is set, so its handlers still read the
		// previous deploy time.
		OnDeployFinished();
		CurrentDeployTime = EntityConfig.DeployTime;
	}

    private void SetupStatModSystem() {
        StatModSystem = new StatModSystem();
        StatModSystem.OnStatModTicked += HandleStatModTicked;
    }

    /// <summary>
    /// For each renderer definition this takes the material list for targetSlot. A single material
    /// goes to material, several go to materials as an array, and a null or empty list only logs an
    /// error and leaves the renderer unchanged.
    /// </summary>
    public void SetupMaterialForTargetSlot(MaterialTarget targetSlot) {

        foreach (MaterialsForRendererDefintion definition in MaterialsPerRenderer)
        {
            Renderer targetRenderer = definition.TargetRenderer;
            List<Material> materials = definition.MaterialsPerPlayer.Find(x => x.PlayerId == targetSlot).Materials;
            if(materials == null) {
                Debug.LogError("Missing Materials for " + targetSlot + " in Entity " + OwnEntity.EntityId);
            } else {
                if(materials.Count == 0) {
                    Debug.LogError("Missing Materials for " + targetSlot + " in Entity " + OwnEntity.EntityId);
                } else {
                    if(materials.Count == 1) {
                        targetRenderer.material = materials[0];
                    } else {
                        targetRenderer.materials = materials.ToArray();
                    }
                }
            }
        }
    }

    public void SetupMaterialForCurrentPlayerSlot() {
        MaterialTarget usedTarget = MaterialTarget.Neutral;

        if(PlayerSlotBelongingTo == PlayerSlot.Neutral) {
            usedTarget = MaterialTarget.Neutral;
        } else {
            PlayerSlot targetPlayerSlotForMaterial = PlayerSlotBelongingTo;
            // In multiplayer, when the local faction is Player2, the slot is swapped through
            // Player.GetEnemySlotForSlot before the materials are chosen.
            if(GameManager.IsMultiplayer & GameManager.Instance.PlayerFaction == PlayerSlot.Player2) {
                targetPlayerSlotForMaterial = Player.GetEnemySlotForSlot(targetPlayerSlotForMaterial);
            }
            // The cast maps a PlayerSlot to a MaterialTarget by underlying value, so the two enums
            // must line up.
            usedTarget = (MaterialTarget)targetPlayerSlotForMaterial;
        }
        SetupMaterialForTargetSlot(usedTarget);
    }

    public void Kill() {
        // Listeners already see IsDestroyed as true when OnDestroyed fires, and colliders are
        // switched off whether or not the object is removed.
        IsDestroyed = true;
        OnDestroyed(OwnEntity);

        SetColliderActivation(false);
		if(ReadyToBeDestroy) {
			Remove();
		}
    }


    public void SwitchPlayer(PlayerSlot newPlayer) {
        SyncedSwitchPlayer(newPlayer);
    }

    /// <summary>
    /// Switching sides also raises OnDestroyed, so listeners end their work for the old owner.
    /// Colliders stay off until the OnSwitchPlayerSide handlers have run for the new slot.
    /// </summary>
    public void SyncedSwitchPlayer(PlayerSlot newPlayer) {

        // disable colliders
        SetColliderActivation(false);

        // do stuff to handle end of routine
        OnDestroyed(OwnEntity);

        PlayerSlotBelongingTo = newPlayer;

        OnSwitchPlayerSide();

        SetColliderActivation(true);
    }

    /// <summary>
    /// Returns true if any primary-weapon handler reports an enemy in range, and false when there
    /// is no primary handler.
    /// </summary>
    public bool EnemyIsInRange() {
        bool enemyIsInRangeTmp = false;
        foreach (AttackHandler ah in AttackHandlers)
        {
			if(ah.WeaponType == WeaponType.Primary) {
				enemyIsInRangeTmp = enemyIsInRangeTmp || ah.EnemyInRange; 
			}
        }
        return enemyIsInRangeTmp;
    }

    public void DropEntity() {
        OnEntityDropped();
    }

    private void HandleStatModTicked(string statName, float statValue, OriginDefinition origin) {
        // Every tick is relayed. A DamageOverTime tick also becomes damage equal to the stat value
        // cast to int, credited to the origin player's slot; for example, 4.9 gives 4.
        OnStatModSystemTick(statName, statValue);
        if(statName == "DamageOverTime") {
            DamageDefinition dmgDef = DamageDefinition.CreateSimpleDefFromValue((int) statValue);
            Damage damage = new Damage();
            damage.SlotDealingDamage = origin.OriginPlayer.Slot;
            damage.DamageDefintion = dmgDef;
            OnDoTTicked(damage);
        }
    }

    public void AddStatMod(StatModDefinition statModDef, OriginDefinition origin) {
        StatModSystem.AddStatMod(statModDef, origin);
    }

    public void RemoveStatMod(StatModDefinition statModDef) {
        StatModSystem.RemoveStatMod(statModDef);
    }

    public void AddHealth(int healthAmount) {
        AdjustHealth(healthAmount, false);
    }

    public void AdjustHealth(float value, bool selfDamage = false) {
        // Only the master client or a single-player game sends the new health, which is current
        // health plus value with no clamping here; on other clients this call has no effect.
        if(PhotonNetwork.isMasterClient || GameManager.IsSinglePlayer) {
            OwnEntity.SendSetHealth(CurrentHealth.AsFloat() + value, selfDamage);
        }
    }
	public void SyncAdjustHealth(float value, bool selfDamage = false) {
        // Clamped only at MaxHealth: with health 90, max 100 and a value of 20 the result is 100,
        // yet OnEntityDamaged reports -20, the requested change rather than the applied one.
        float newHealthTarget = Mathf.Min(CurrentHealth.AsFloat() + value, (float) MaxHealth);
        CurrentHealth = (FP)newHealthTarget;
        OnCurrentHealthChanged();
        OnEntityDamaged(-value, selfDamage);
    }
    public void SyncSetHealth(float value, bool selfDamage) {
        // Clamped only below, at 0, while the reported difference uses the unclamped value: health
        // 30 and a value of -20 give 0 health and OnEntityDamaged(50).
        float newHealthTarget = Mathf.Max(0f, value);
        float difference =  value - CurrentHealth.AsFloat();
        CurrentHealth = (FP) newHealthTarget;
        OnCurrentHealthChanged();
        OnEntityDamaged(-difference, selfDamage);
    }

    public void ApplyDamage(Damage damage) {
        DamageDefinition def = damage.DamageDefintion;

        string statAilment = def.StatMod.StatName;
        // Ailments are applied only when the damage definition names a stat.
        if (statAilment != string.Empty && statAilment != null) {
            // The ailment's origin is the attacking player, so its ticks are credited to them.
            OriginDefinition defOrigin = OriginDefinition.GetStandardPlayerOrigin(Level.Instance.GetPlayerForSlot(damage.SlotDealingDamage));
            // DamageOverTime and Stun go through OverrideStatMod; every other ailment goes through
            // AddStatMod.
            if(statAilment == "DamageOverTime" || statAilment == "Stun") {
                StatModSystem.OverrideStatMod(def.StatMod, defOrigin);
            }       else {
                StatModSystem.AddStatMod(def.StatMod, defOrigin);
            }
        }

        float damageValue = def.DamageValue;
        // Spell damage against a BaseBuilding card uses PlayerBaseDamage instead of DamageValue.
        if(def.IsSpellDamage && EntityConfig.CardType == CardType.BaseBuilding) {
            damageValue = def.PlayerBaseDamage;
        }
        // The dealing slot is sent through OwnEntity before the health change is requested.
        OwnEntity.SendPlayerDealingDamage(damage.SlotDealingDamage);
        // Damage is a negative adjustment, so it follows the same master or single-player path as
        // healing.
        AdjustHealth(-damageValue, false);
    }

    public void SetColliderActivation(bool activation) {
        // Only the colliders on OwnEntity's own GameObject are toggled, not those on its children.
        Collider2D[] colliders = OwnEntity.gameObject.GetComponents<Collider2D>();

        foreach (Collider2D collider in colliders) {
            collider.enabled = activation;
        }
    }

	public bool EntityIsSelf(Entity entity) {
		return entity == OwnEntity;
	}

    /// <summary>
    /// Destroy and Remove both destroy OwnEntity's GameObject; they differ only in raising
    /// OnInstantDestroy or OnRemove.
    /// </summary>
    public void Destroy() {
        OnInstantDestroy(OwnEntity);
        Destroy(OwnEntity.gameObject);
    }
    public void Remove() {
       OnRemove(OwnEntity);
        Destroy(OwnEntity.gameObject);
    }

    /// <summary>
    /// The Fire methods let other classes raise these events, which C# otherwise allows only inside
    /// the declaring class.
    /// </summary>
    public void FireOnShooting(AttackHandler myAttackHandler) {
        OnShooting(myAttackHandler);
    }

	public void FireOnDeathDamage() {
		OnDeathDamage();
	}

    public void FireOnWeaponAimChanged(AttackHandler attackHandler, float newAngle) {
        OnWeaponAngleChanged(attackHandler, newAngle);
    }

	public void FireAnimatorShootEvent(int index) {
		OnAnimatorShoot(index);
	}

    private void OnDestroy() {
        // Clearing the events on destruction drops this object's references to its subscribers.
        OnCurrentHealthChanged = null;
        OnPositionChanged = null;
        OnDestroyed = null;
        OnInstantDestroy = null;
        OnEntityDamaged = null;
        OnCurrentActionStateChanged = null;
        OnEntityDropped = null;
        OnDoTTicked = null;
        OnDeployFinished = null;
        OnDeployTimeChanged = null;
        OnStatModSystemTick = null;
        OnDeathDamage = null;
        OnShooting = null;
        OnStartMoving = null;
        OnStopMoving = null;
        OnSwitchPlayerSide = null;
        OnRemove = null;
    }
}
