/*
 * Shared lifecycle for projectiles that fly to a target and destroy themselves. Setup fixes the
 * target, picks a damage handler and starts the lifetime watch, and Start records the start
 * position that all travel vectors measure from. Update moves the projectile and checks the watch,
 * and subclasses call DealDamage on impact. Destruction goes through FireOnDestroy, whose
 * OnDestroy event runs DestroyProjectile.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;
using Warzone.System;
using Zaltavik;

public abstract class ProjectileBase : MonoBehaviour {
  /// <summary>
  /// Both events start with an empty handler so invoking them never needs a null check.
  /// </summary>
  public event Action OnHitTarget = () => { };
  public event Action<GameObject, EntityTypes> OnDestroy = (GameObject unit, EntityTypes type) => { };

  [SerializeField] protected float Speed;
  [SerializeField] protected GameObject HitEffect;
  [SerializeField]protected float Lifetime;
  public float AfterHitLifetime;
  public MeshRenderer Renderer = null;
  public Collider2D Collider = null;
  public GameObject DeactivateOnHitEffectsGrp;

  protected PlayerSlot EnemyPlayerSlot;
  protected Vector3 TargetLocation;
  protected DamageDefinition DamageDefinition;
  protected Stopwatch LifetimeWatch;
  Entity _targetEntity;
  /// <summary>
  /// The getter logs and returns null when unset; use HasTargetEntity to test without logging.
  /// </summary>
  protected Entity TargetEntity {
    get {
      if(_targetEntity == null) {
        Debug.LogError("Trying to access not set entity.");
        return null;
      }
      return _targetEntity;
    }
    set { _targetEntity = value; }
  }
  protected bool HasTargetEntity {
    get { return _targetEntity != null; }
  }

  protected Vector3 StartPos;
  protected Vector3 TravelVectorToLocation {
    get {
      return TargetLocation - StartPos;
    }
  }
  protected Vector3 TravelVectorToLocationNormalized {
    get { return TravelVectorToLocation.normalized; }
  }
  protected float TotalDistanceToTargetLocation {
    get {
      return (TargetLocation - StartPos).magnitude;
    }
  }

  protected Vector3 TravelVectorToEntity {
    get { return TargetEntity.transform.position - StartPos; }
  }
  protected Vector3 TravelVectorToEntityNormalized {
    get { return TravelVectorToEntity.normalized; }
  }
  protected float TotalDistanceToTargetEntity {
    get {
      return (TargetEntity.transform.position - StartPos).magnitude;
    }
  }
  
  protected IDamageHandler DamageHandler;

  public GameObject ProjectileBody;

  /// <summary>
  /// Reads target position and enemy slot from the entity and calls the position overload, which is
  /// virtual so Missile's override runs; the target's destruction also destroys this projectile.
  /// </summary>
  public virtual void Setup(Entity targetEntity, PlayerSlot playerDealingDamage, DamageDefinition dmgDef) {
    var targetPos = targetEntity.Model.Body.transform.position;
    var ownSlot = playerDealingDamage; var enemySlot = targetEntity.Model.PlayerSlotBelongingTo;
    TargetEntity = targetEntity;
    Setup(targetPos, ownSlot, enemySlot, dmgDef);

    targetEntity.Model.OnDestroyed += FireOnDestroy;
  }

  public virtual void Setup(Vector3 targetPos, PlayerSlot ownSlot, PlayerSlot enemySlot, DamageDefinition dmgDef) {
    TargetLocation = targetPos;
    EnemyPlayerSlot = enemySlot;
    // Positive radius means area damage; zero or less means direct damage to one entity.
    if (dmgDef.AreaDamageRadius > 0) {
      DamageHandler = new AreaDamageHandler(HitEffect, ownSlot, EnemyPlayerSlot);
    } else {
      DamageHandler = new DirectDamageHandler(ownSlot, enemySlot);
    }
    Collider = GetComponent<Collider2D>();
    this.DamageDefinition = dmgDef;
    LifetimeWatch = new Stopwatch();
    // A Lifetime of zero or less leaves the watch unstarted.
    if (Lifetime > 0) {
      LifetimeWatch.Start(Lifetime);
    }
    if (ProjectileBody != null) {
      ProjectileBody.transform.LookAt(targetPos);
    }
    // Each Setup call adds another subscription.
    OnDestroy += DestroyProjectile; 
  }

  public void Start() {
    // Runs before this component's first Update, so StartPos is the position at that frame, which
    // may be after Setup ran.
    StartPos = transform.position;
  }

  private void DestroyProjectile(GameObject ignoredGO, EntityTypes ignoredEntityType) {
    if (HasTargetEntity) {
      // Unsubscribe so the target's later destruction does not call back into this destroyed
      // projectile.
      _targetEntity.Model.OnDestroyed -= FireOnDestroy;
    }
    Destroy(gameObject);
  }

  public void Update() {
    UpdateProjectile();
    UpdateLifetime();
  }

  protected virtual void UpdateProjectile() {
    if (!enabled) {
      return;
    }
    // Translate defaults to local space, so this direction is applied along the object's own axes.
    var direction = TravelVectorToLocationNormalized * Speed;
    this.transform.Translate(direction * Time.deltaTime);
  }

  private void UpdateLifetime() {
    LifetimeWatch.UpdateTime();
    if (LifetimeWatch.TimeIsUp) {
      FireOnDestroy();
    }
  }

  public void OnTriggerEnter2D(Collider2D collider) {
    HandleProjectileCollided(collider);
  }

  protected virtual void PlayOnHitEffect() {
    if (HitEffect != null) {
      var vfx = Object.Instantiate(HitEffect, transform.position, HitEffect.transform.rotation);
      Object.Destroy(vfx, 3f);
    }
  }

  protected void FireOnHitTarget() {
    OnHitTarget();
  }

  protected void FireOnDestroy() {
    // If all still exists
    if (this != null) {
      OnDestroy(gameObject, EntityTypes.Projectiles);
    }
  }
  protected void FireOnDestroy(Entity doesntMatter) {
    // If all still exists
    if (this != null) {
      OnDestroy(gameObject, EntityTypes.Projectiles);
    }
  }
  protected virtual void DealDamage() {
    if (HasTargetEntity) {
      DamageHandler.DamageEntity(DamageDefinition, TargetEntity);
    } else {
      DamageHandler.DamageAllEnemyEntitiesAtLocation(DamageDefinition, TargetLocation);
    }
    // With a delay, the projectile is hidden, its collider and Update are turned off, and it is
    // destroyed after AfterHitLifetime seconds; otherwise it is destroyed at once.
    if (AfterHitLifetime > 0) {
      Invoke("FireOnDestroy", AfterHitLifetime);
      if (Renderer != null) Renderer.enabled = false;
      if (DeactivateOnHitEffectsGrp != null) DeactivateOnHitEffectsGrp.SetActive(false);
      if(Collider != null) Collider.enabled = false;
      enabled = false;
    } else {
      FireOnDestroy();
    }

  }
  protected virtual void HandleProjectileCollided(Collider2D targetHit) {
  }

}
