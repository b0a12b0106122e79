/*
 * Flies the inherited arc toward the target entity's current position, recomputing distance and
 * flight time each frame, so it needs the entity Setup overload.
 */
using Zaltavik;
using UnityEngine;

public class SeekerMissile : Missile {
  float TotalTimeToReachTargetEntity {
    get { return 1f / Speed * TotalDistanceToTargetEntity; }
  }
  protected override void UpdateProjectile() {
    var timeToTargetNormalized = LifetimeWatch.TimePastSinceStart / TotalTimeToReachTargetEntity;
    if (timeToTargetNormalized < 1) {
      FollowParabel(timeToTargetNormalized, TravelVectorToEntity);
    } else {
      Explode();
    }
  }
}
