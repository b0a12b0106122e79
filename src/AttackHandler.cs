/*
 * Finds, picks and attacks targets for one weapon of an entity. Setup wires trigger relays on the
 * range colliders, which fill EntitiesInRange. UpdateEnemiesInRangeList filters that list to
 * entities of other player slots, sorted by distance, and its first entry is the current target.
 * UpdateAttack, meant to run every frame, ticks the cooldown and fires once the turret faces the
 * target and attacking is allowed, either at once or on an animator shoot event. In multiplayer
 * only the master client handles range triggers, and other clients get their target through
 * SyncCurrentTarget.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TrueSync;
using Warzone.Helper;
using Warzone.System;

public class AttackHandler : MonoBehaviour
{

	public event Action<Entity> OnAttacking = delegate { };
	public event Action<int> OnProjectileFired = delegate { };
	public event Action<Entity> OnTargetChanged = delegate { };

	public string AttackId;
	public CircleCollider2D RangeCollider;
	public CircleCollider2D MinRangeCollider;
	public WeaponType WeaponType;
	public GameObject[] AttackPrefabs;
	public Transform[] AttackSpawnPositions;
	public int WeaponIndex;
	public bool RotateWhenEnemiesInRange = true;

	/// <summary>
	/// Last target seen by the CurrentAttackTarget getter, so a change can be detected and synced.
	/// </summary>
	Entity CurrentAttackTargetFromLastCheck;

	string LOG_TAG { get { return "AttackHandler-" + AttackId; } }
	public bool EnemyInRange { get { return EnemiesInRange.Count > 0; } }
	public bool AttackingAllowed { get; set; }
	/// <summary>
	/// Reading this property has side effects: when the first enemy differs from the last one read,
	/// it sends the new target through SyncTarget and stores it. Every read, including the reads
	/// inside UpdateEnemiesInRangeList, can therefore trigger a sync.
	/// </summary>
	public Entity CurrentAttackTarget
	{
		get
		{
			if (EnemiesInRange != null && EnemiesInRange.Count > 0)
			{
				if (CurrentAttackTargetFromLastCheck != EnemiesInRange[0])
				{
					SyncTarget(EnemiesInRange[0]);
				}
				CurrentAttackTargetFromLastCheck = EnemiesInRange[0];
				return EnemiesInRange[0];
			}
			else
			{
				if (CurrentAttackTargetFromLastCheck != null)
				{
					SyncTarget(null);
				}
				CurrentAttackTargetFromLastCheck = null;
				return null;
			}
		}
	}
	/// <summary>
	/// True only with no enemies in range and the handler's transform back at identity rotation.
	/// </summary>
	public bool IsIdle { get { return EnemiesInRange.Count == 0 && transform.rotation == Quaternion.identity; } }

	EntityModel Model;
	Triggerable2DColliderRelay ColliderRelay;
	Triggerable2DColliderRelay MinRangeColliderRelay;
	Stopwatch AttackStopwatch;
	bool SetupFinished;

	public List<Entity> EnemiesInRange;
	public List<Entity> EntitiesInRange;
	List<Entity> EntitiesInMinRange;

	PlayerSlot PlayerBelongingTo { get { return Model.PlayerSlotBelongingTo; } }
	Entity OwnerNetEntity { get { return Model.OwnEntity; } }
	bool AttackReady { get { return AttackStopwatch.TimeIsUp; } }
	bool IsContinuousAttack { get { return (AttackConfig.AttackType & AttackType.Continuous) == AttackType.Continuous; } }
	FP AttackSpeed { get { return (FP)StatModSystem.GetStatValue("AttackSpeed"); } }
	FP AttackRange { get { return AttackConfig.AttackRange; } }
	public FP TurretRotationSpeed { get { return AttackConfig.TurretRotationSpeed; } }
	DamageDefinition DamageDefinition { get { return AttackConfig.DamageDefinition; } }
	float BurstFrequenz { get { return AttackConfig.BurstFrequenz; } }

	int currentProctileNumber = 0;
	Laser laserProjectile;

	protected StatModSystem StatModSystem;

	AttackConfig AttackConfig;

	#region init

	public void Awake()
	{
		// The range trigger stays off until the model raises OnEntityDropped (see Setup), so
		// nothing is targeted before that.
		RangeCollider.enabled = false;
	}

    /// <summary>
    /// Must run before UpdateAttack or any trigger event, since it creates the lists and the
    /// stopwatch. RangeCollider's object needs a Triggerable2DColliderRelay, while MinRangeCollider
    /// is optional.
    /// </summary>
    public void Setup(AttackConfig config, EntityModel model)
	{
		Model = model;
		ColliderRelay = RangeCollider.gameObject.GetComponent<Triggerable2DColliderRelay>();

		if (MinRangeCollider != null)
		{
			MinRangeColliderRelay = MinRangeCollider.gameObject.GetComponent<Triggerable2DColliderRelay>();
		}

		AttackConfig = config;
		EntitiesInRange = new List<Entity>();
		EnemiesInRange = new List<Entity>();
		EntitiesInMinRange = new List<Entity>();
		AttackStopwatch = new Stopwatch();

		SetupStatModSystem();
		SetHitRange(AttackRange);
		ResetAttackTimer();

		ColliderRelay.OnTrigger2DColliderEnter += HandleColliderEnteredRange;
		ColliderRelay.OnTrigger2DColliderExit += HandleColliderLeftRange;

		if (MinRangeColliderRelay != null)
		{
			MinRangeColliderRelay.OnTrigger2DColliderEnter += HandleColliderEnteredMinRange;
			MinRangeColliderRelay.OnTrigger2DColliderExit += HandleColliderLeftMinRange;
		}

		Model.OnAnimatorShoot += HandleAnimatorShoot;
		Model.OnDeathDamage += HandleDeathDamage;
		Model.OnSwitchPlayerSide += HandlePlayerSideSwitched;
		// Turns the range trigger on once the entity is dropped, which undoes the disable in
		// Awake.
		Model.OnEntityDropped += () => RangeCollider.enabled = true;
		// Subscribes before SetupFinished is set, so target changes during later setup steps still
		// reach HandleTargetChanged.
		OnTargetChanged += HandleTargetChanged;

		SetupFinished = true;
	}

	void OnDestroy()
	{
		if (laserProjectile != null)
		{
			Destroy(laserProjectile.gameObject);
		}
		if (EntitiesInRange != null)
		{
			EntitiesInRange.ForEach(entity => entity.Model.OnDestroyed -= HandleEntityInRangeKilled);
		}
	}

	/// <summary>
	/// Destroys a running laser when the target changes, so the next continuous shot creates a new
	/// laser for the new target.
	/// </summary>
	void HandleTargetChanged(Entity newTarget)
	{
		if (IsContinuousAttack && laserProjectile != null)
		{
			Destroy(laserProjectile.gameObject);
		}
	}


	#endregion init

	#region stats-handling

	/// <summary>
	/// Seeds AttackSpeed as a permanent additional mod from the config. Mods added later through
	/// AddStatMod combine with this base in StatModSystem.GetStatValue.
	/// </summary>
	void SetupStatModSystem()
	{
		StatModSystem = new StatModSystem();

		StatModDefinition statMod = new StatModDefinition();
		statMod.Value = AttackConfig.AttackSpeed.AsFloat();
		statMod.StatName = "AttackSpeed";
		statMod.InfluenceType = StatModInfluenceType.Additional;
		statMod.Type = StatModType.Permanent;

		StatModSystem.AddStatMod(statMod, OriginDefinition.GetStandardUndefinedOrigin());
	}

	public void AddStatMod(StatModDefinition def)
	{
		StatModSystem.AddStatMod(def, OriginDefinition.GetStandardUndefinedOrigin());
	}

	public void RemoveStatMod(StatModDefinition def)
	{
		StatModSystem.RemoveStatMod(def);
	}

	#endregion stats handling

	#region collider-events

	void HandlePlayerSideSwitched()
	{
		UpdateEnemiesInRangeList();
	}

	void SetHitRange(FP range)
	{
		RangeCollider.radius = range.AsFloat();
	}

	void HandleColliderEnteredRange(Collider2D other)
	{
		// Non-master clients ignore range changes and take their targets from the master through
		// SyncCurrentTarget.
		if (GameManager.IsMultiplayer && !PhotonNetwork.isMasterClient)
		{
			return;
		}
		Entity entity = GetEntityFromCollider(other);
		if (entity != null)
		{
			HandleEntityEnteredRange(entity);
		}
	}

	Entity GetEntityFromCollider(Collider2D other)
	{
		return other.GetComponent<Entity>();
	}

	void HandleColliderLeftRange(Collider2D other)
	{
		if (GameManager.IsMultiplayer && !PhotonNetwork.isMasterClient)
		{
			return;
		}
		Entity entity = GetEntityFromCollider(other);
		if (entity != null)
		{
			HandleEntityLeftRange(entity);
		}
	}

	void HandleEntityEnteredRange(Entity enteringEntity)
	{
		if (!SetupFinished)
		{
			return;
		}

		// An entity is accepted only if it is not itself and not listed yet. Its unit type must
		// share a flag with AttackTargetTypes, neither side may be held by the player, and it must
		// not be a ghost.
		bool ownEntity = Model.EntityIsSelf(enteringEntity);
		bool InRangeAlready = EntitiesInRange.Contains(enteringEntity);
		if (!ownEntity && !InRangeAlready)
		{
			bool enteringEntityHeldByPlayer = enteringEntity.Model.CurrentActionState == EntityActionState.HeldByPlayer;

			bool isOwnEntityHeldByPlayer = Model.CurrentActionState == EntityActionState.HeldByPlayer;

			bool validTargetType = ((AttackConfig.AttackTargetTypes & enteringEntity.Model.EntityConfig.UnitType) != 0);

			if (validTargetType && !enteringEntityHeldByPlayer && !isOwnEntityHeldByPlayer && !enteringEntity.Model.IsGhost)
			{
				AddEntityInRange(enteringEntity);
				// Subscribes so a destroyed entity is removed from range without needing a trigger
				// exit.
				enteringEntity.Model.OnDestroyed += HandleEntityInRangeKilled;
			}
		}
	}

	void HandleColliderEnteredMinRange(Collider2D other)
	{
		Entity entity = GetEntityFromCollider(other);
		if (entity != null)
		{
			// Entities listed here are dropped from range in the next UpdateAttack.
			EntitiesInMinRange.Add(entity);
		}
	}

	void HandleColliderLeftMinRange(Collider2D other)
	{
		HandleColliderEnteredRange(other);
	}

	bool EntityBelongsToEnemy(Entity entity)
	{
		return (entity.Model.PlayerSlotBelongingTo != PlayerBelongingTo);
	}

	void HandleEntityLeftRange(Entity leavingEntity)
	{
		if (!SetupFinished)
		{
			return;
		}
		leavingEntity.Model.OnDestroyed -= HandleEntityInRangeKilled;
		RemoveEntityInRange(leavingEntity);
	}

	#endregion collider-events

	#region entity-handling

	/// <summary>
	/// The enemy list is rebuilt only when it is empty. While a target exists, new arrivals join
	/// EntitiesInRange but do not change the sorted enemy order until the next rebuild.
	/// </summary>
	public void AddEntityInRange(Entity entity)
	{
		EntitiesInRange.Add(entity);

		if (EnemiesInRange.Count == 0)
		{
			UpdateEnemiesInRangeList();
		}
	}

	/// <summary>
	/// The list is rebuilt only when the leaving entity is the current target, which picks the
	/// nearest remaining enemy.
	/// </summary>
	public void RemoveEntityInRange(Entity entity)
	{
		EntitiesInRange.Remove(entity);

		if (entity == CurrentAttackTarget)
		{
			UpdateEnemiesInRangeList();
		}
	}

	void UpdateEnemiesInRangeList()
	{
		// Captured before the rebuild so OnTargetChanged fires only when the first enemy actually
		// differs.
		var OldTarget = CurrentAttackTarget;

		var newList = EntitiesInRange.FindAll((x) => x.Model.PlayerSlotBelongingTo != Model.PlayerSlotBelongingTo);

		newList.Sort((x, y) =>
		{
			if (Model == null)
			{
				return 0;
			}
			else
			{
				var distX = (Model.OwnEntity.transform.position - x.transform.position).magnitude;
				var distY = (Model.OwnEntity.transform.position - y.transform.position).magnitude;
				// Distances are cut to whole units before subtracting. For example, 2.7 and 2.2
				// both become 2 and compare equal, while 3.1 against 1.9 gives 3 - 1 = 2, so the
				// nearer one sorts first.
				return (int)distX - (int)distY;
			}
		});
		EnemiesInRange = newList;

		if (OldTarget != CurrentAttackTarget)
		{
			OnTargetChanged(CurrentAttackTarget);
		}
	}

	#endregion entity handling

	#region attack-handling

	/// <summary>
	/// CHECK EVWERY FRAME
	/// </summary>
	public void UpdateAttack()
	{
		UpdateTimeUntilAttack();

		// The cooldown restarts only when a shot is actually released, so a ready timer waits for
		// alignment and permission.
		if (CurrentAttackTarget != null && AttackReady && AttackingAllowed && TurretAlignedToTarget())
		{
			ResetAttackTimer();
			HandleReadyToShoot();
		}

		// Walks backwards because each pass removes from EntitiesInMinRange, which keeps the lower
		// indices valid.
		if (EntitiesInMinRange.Count > 0)
		{
			for (int i = EntitiesInMinRange.Count - 1; i >= 0; i--)
			{
				RemoveEntityInRange(EntitiesInMinRange[i]);
				EntitiesInMinRange.Remove(EntitiesInMinRange[i]);
			}
		}
	}

	public void UpdateTimeUntilAttack()
	{
		AttackStopwatch.UpdateTime();
	}

	/// <summary>
	/// Passes the current AttackSpeed stat, including any stat mods, as the stopwatch duration.
	/// </summary>
	void ResetAttackTimer()
	{
		AttackStopwatch.Start(AttackSpeed.AsFloat());
	}

	bool TurretAlignedToTarget()
	{
		Vector3 directionToOtherTransform = CurrentAttackTarget.transform.position - transform.position;
		var angleToTargetFromUp = VectorHelper.SignedAngleBetween(directionToOtherTransform, transform.up); //without signed angle sometimes when attacking from diagonal direction, it would not align

		// Fires only when the signed angle between the handler's up direction and the target
		// direction has a magnitude below 1.
		return Mathf.Abs(angleToTargetFromUp) < 1;
	}

	void HandleReadyToShoot()
	{

		// When the model waits for an animation event, damage is dealt later in
		// HandleAnimatorShoot. The attack event and FireOnShooting are still raised now.
		if (!Model.WaitWithAttackForAnimationEvent)
		{
			AttackCurrentTarget();
		}
		OnAttacking(CurrentAttackTarget);
		Model.FireOnShooting(this);
	}

	void HandleAnimatorShoot(int handlerIndex)
	{
		// The animator reports a handler index, and only the handler whose WeaponIndex matches
		// fires.
		if (handlerIndex == WeaponIndex)
		{
			AttackCurrentTarget();
		}
	}

	void AttackCurrentTarget()
	{
		// A suicidal attack takes away the model's whole current health instead of firing at the
		// target.
		if (AttackConfig.AttackType == AttackType.Suicidal)
		{
			Model.AdjustHealth(-Model.CurrentHealth.AsFloat(), true);
		}
		else if (AttackPrefabs != null && AttackPrefabs.Length > 0)
		{
			if (AttackSpawnPositions.Length < AttackPrefabs.Length)
			{
				throw new Exception(LOG_TAG + ": Less SpawnPositions than AttackPrefabs!");
			}

			// With several prefabs, one delayed call is queued per prefab. For example, 3 prefabs
			// with BurstFrequenz 0.1 fire at 0, 0.1 and 0.2 seconds, and the counter reset here
			// lets each shot use the next prefab and spawn position.
			if (AttackPrefabs.Length > 1)
			{
				currentProctileNumber = 0;
				for (int i = 0; i < AttackPrefabs.Length; i++)
				{
					Invoke("ShootProjectile", (i * BurstFrequenz));
				}
			}
			else
			{
				ShootProjectile();
			}
		}
		else if (CurrentAttackTarget != null)
		{
			var damager = new DirectDamageHandler(Model.PlayerSlotBelongingTo, CurrentAttackTarget.Model.PlayerSlotBelongingTo);
			damager.DamageEntity(DamageDefinition, CurrentAttackTarget);

		}
	}

	void ShootProjectile()
	{
		// Queued burst shots check again, because the target may be gone by the time the delayed
		// call runs.
		if (CurrentAttackTarget == null)
		{
			return;
		}

		if (IsContinuousAttack)
		{
			// A continuous attack keeps one laser alive and only applies damage again on later
			// shots. HandleTargetChanged destroys it when the target changes.
			if (laserProjectile != null)
			{
				laserProjectile.ApplyDamage();
				return;
			}

			OnProjectileFired(currentProctileNumber);
			GameObject projectileObject = CreateProjectileObject();
			laserProjectile = projectileObject.GetComponent<Laser>();
			laserProjectile.setAttackType(AttackConfig.AttackType);
			laserProjectile.ApplyDamage();
		}
		else
		{
			OnProjectileFired(currentProctileNumber);
			CreateProjectileObject();
		}
	}

	GameObject CreateProjectileObject()
	{
		GameObject prefab = AttackPrefabs[currentProctileNumber];
		Vector3 spawnPos = AttackSpawnPositions[currentProctileNumber].position;
		GameObject projectileObject = Instantiate(prefab, spawnPos, Quaternion.identity);
		ProjectileBase projectileBase = projectileObject.GetComponent<ProjectileBase>();
		if (projectileBase != null)
		{
			DamageDefinition def = AttackConfig.DamageDefinition;
			// DamageDefinition is a struct, so this changes a copy and the config keeps its full
			// value. The integer division splits damage over the burst, for example 10 over 3
			// prefabs gives 3 per shot.
			def.DamageValue = def.DamageValue / AttackPrefabs.Length; //divide to have for each shot the same amount
			projectileBase.Setup(CurrentAttackTarget, Model.PlayerSlotBelongingTo, def);
		}

		// The index advances only for bursts, so a single prefab always uses slot 0.
		if (AttackPrefabs.Length > 1)
		{
			currentProctileNumber++;
		}

		return projectileObject;
	}

	void HandleEntityInRangeKilled(Entity entity)
	{
		entity.Model.OnDestroyed -= HandleEntityInRangeKilled;
		RemoveEntityInRange(entity);
	}

	/// <summary>
	/// Relies on AttackPrefabs having at least one entry, because its first prefab is passed to the
	/// area damage.
	/// </summary>
	public void HandleDeathDamage()
	{
		//use first attack prefab for damage projectile
		var damager = new AreaDamageHandler(AttackPrefabs[0], Model.PlayerSlotBelongingTo, Player.GetEnemySlotForSlot(Model.PlayerSlotBelongingTo));
		damager.DamageAllEnemyEntitiesAtLocation(DamageDefinition, transform.position);
	}

	void SyncTarget(Entity entity)
	{
		Model.OwnEntity.SyncAttackHandlerTarget(this, entity);
	}

	/// <summary>
	/// Used on clients to take the master's choice. It replaces the whole enemy list with just this
	/// target, or empties it for null.
	/// </summary>
	public void SyncCurrentTarget(Entity newEntityTarget)
	{
		// This read of CurrentAttackTarget runs through its getter and can itself call SyncTarget.
		if (CurrentAttackTarget == newEntityTarget)
		{
			return;
		}

		if (CurrentAttackTarget != null)
		{
			CurrentAttackTarget.Model.OnDestroyed -= HandleEntityInRangeKilled;
		}

		EnemiesInRange.Clear();
		if (newEntityTarget != null)
		{
			EnemiesInRange.Add(newEntityTarget);
			OnTargetChanged(newEntityTarget);
			newEntityTarget.Model.OnDestroyed += HandleEntityInRangeKilled;
		}
		else
		{
			OnTargetChanged(null);
		}
	}

	#endregion attack-handling
}
