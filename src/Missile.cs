/*
 * Flies an arc to a fixed target point and damages there. Each frame UpdateProjectile divides
 * elapsed lifetime by flight time. Below 1, FollowParabel moves the root in a straight line and
 * raises the body by the height curve; otherwise Explode spawns the hit effect, deals damage and
 * raises OnHitTarget.
 */
using Zaltavik;
using UnityEngine;

public class Missile : ProjectileBase {
  const string LOG_TAG = "Missile";
  private CircleCollider2D RangeCollider {
    get { return Collider as CircleCollider2D; }
  }
  [SerializeField]
  AnimationCurve ProjectileHeightCurve;
  [SerializeField]
  AnimationCurve ProjectileRotationCurve;
  [SerializeField]
  float HeightFactor = 1f;
  [SerializeField]
  float RotationFactor = 1f;
  [SerializeField]
  float MinDistance;
  Vector3 StartRotation;
  float RotationOffset;
  float TotalTimeToReachTargetLocation {
    // Distance over speed, e.g. 10 units at speed 5 gives 2 seconds.
    get { return 1f / Speed * TotalDistanceToTargetLocation; }
  }
  float startTime;
  Vector3 positionLastFrame;
  public override void Setup(Vector3 targetPos, PlayerSlot playerDealingDmg, PlayerSlot enemySlot, DamageDefinition dmgDef) {
    base.Setup(targetPos, playerDealingDmg, enemySlot, dmgDef);
    // Exact type check, so subclasses skip it; the base Setup picks AreaDamageHandler only for a
    // positive area radius.
    if (this.GetType() == typeof(Missile) && DamageHandler.GetType() != typeof(AreaDamageHandler)) {
      Debug.LogWarning("Missile: Using missile without AoE Damage. This is not supported.");
    }
    this.transform.rotation = Quaternion.Euler(0, 0, 0);
    ProjectileBody.transform.LookAt(TargetLocation);
    StartRotation = ProjectileBody.transform.rotation.eulerAngles;
  }
  protected override void UpdateProjectile() {
    var timeToTargetNormalized = LifetimeWatch.TimePastSinceStart / TotalTimeToReachTargetLocation;
    // Explode's DealDamage disables or destroys this component, so Update stops and no second
    // explosion happens.
    if (timeToTargetNormalized < 1) {
      FollowParabel(timeToTargetNormalized, TravelVectorToLocation);
    } else {
      Explode();
    }
  }
  protected virtual void FollowParabel(float traveledDistanceNoramlized, Vector3 travelVectorToTarget) {
    var minDistanceFactor = EvaluateMinDistanceFactor();
    Vector3 direction = travelVectorToTarget.normalized;
    var heightValue = ProjectileHeightCurve.Evaluate(traveledDistanceNoramlized) * HeightFactor * minDistanceFactor;
    // Rotate along the thrown bias.
    var rotationValue = RotationOffset + (ProjectileRotationCurve.Evaluate(traveledDistanceNoramlized) * RotationFactor);

    // Move the projectiles origin along its traversal.
    var towards = StartPos + (direction * LifetimeWatch.TimePastSinceStart * Speed);

    transform.position = towards.ToVector2();

    var towardsNormalized = StartPos + (travelVectorToTarget * traveledDistanceNoramlized);
    // Height becomes a negative z offset on the interpolated z; e.g. curve 0.5, HeightFactor 2,
    // factor 1 and start and target z 0 give body z -1.
    Vector3 offsetPos = new Vector3(0, 0, -heightValue + towardsNormalized.z);
    var pos = transform.position;
    pos.z = offsetPos.z;
    ProjectileBody.transform.position = pos;
    // Faces the body along its motion since last frame.
    ProjectileBody.transform.LookAt(ProjectileBody.transform.position - positionLastFrame + ProjectileBody.transform.position);
 
    positionLastFrame = ProjectileBody.transform.position;
  }

  float EvaluateMinDistanceFactor() {
    if (MinDistance == 0) {
      return 1;
    }
    // E.g. MinDistance 4 and distance 2 give 4/16 = 0.25, a quarter-height arc.
    return TotalDistanceToTargetLocation <= MinDistance ? (TotalDistanceToTargetLocation * TotalDistanceToTargetLocation) / (MinDistance * MinDistance) : 1;
  }
  /// <summary>
  /// Contacts never deal damage; a missile hits only when its flight time runs out.
  /// </summary>
  protected override void HandleProjectileCollided(Collider2D targetHit) {
  }

  protected virtual void Explode(Vector2 position) {
    TargetLocation = position;
    Explode();
  }

  protected virtual void Explode() {
    if (this.GetType() == typeof(Missile) && DamageDefinition.AreaDamageRadius <= 0) {
      throw new System.Exception("Missile: DamageDefinition does not specifiy an area damage radius which is necessary for misisles!");
    }
    var effect = GameObject.Instantiate(HitEffect);
    effect.transform.position = TargetLocation;
    DealDamage();
    FireOnHitTarget();
  }
  protected override void DealDamage() {
    base.DealDamage();
  }
}
