/*
 * Animates one weapon of an entity from its AttackHandler's state and events. Each update turns
 * the handler's transform toward the current attack target, or back to its starting rotation, and
 * reports a vertical aim angle to the model. Handler events drive the shoot sounds and muzzle
 * effects: attacking a non-null target starts the loop sound, losing the target stops it, and each
 * fired projectile spawns the effect for that muzzle. Setup must run before updates, because it
 * stores the starting direction, the rotation speed and the event subscriptions.
 */
using UnityEngine;
using System.Collections.Generic;
using Warzone.Helper;
using TrueSync;

public class EntityViewBehaviour_WeaponView : EntityBehaviourBase<EntityView> {
  #region Log
  private const string LOG_TAG = "EntityViewBehaviour_WeaponView";
  #endregion
  public AttackHandler MyAttackHandler;
  public bool RotateTurretWhileNotAttacking = true;

  public List<GameObject> WeaponAttackEffects;
  public List<Transform> WeaponAttackEffectLocations;
  public ShootAudioType ShootAudioType;
  public AudioSource ShootAudioSourceStart;
  public AudioSource ShootAudioSourceLoop;
  public AudioSource ShootAudioSourceStop;

  public bool UseDistanceOffsetWhenAiming;
  public float OffsetFactor;

  private Vector3 StartingDirection;

  /// <summary>
  /// Degrees per second; Setup replaces it with the handler's TurretRotationSpeed.
  /// </summary>
  private FP RotationSpeed = 5;

  protected override void SetBehaviourId() {
    BehaviourId = "WeaponView";
  }

  public override void Setup(EntityModel model, EntityView behaviourHandler) {
    base.Setup(model, behaviourHandler);

    StartingDirection = MyAttackHandler.transform.up;

    MyAttackHandler.OnAttacking += HandleAttacking;
    MyAttackHandler.OnTargetChanged += HandleTargetChanged;
    MyAttackHandler.OnProjectileFired += HandleShot;
    

    RotationSpeed = MyAttackHandler.TurretRotationSpeed;
  }

  #region Updating
  public override void UpdateBehaviour() { 
    if (!IsEnabled) {
      return;
    }
    RotateTowardsTarget();
  }
 
  private void RotateTowardsTarget() {
		// mind this when having a HeldByPlayer state for enemies: the weapon will rotate along with the player when moving the big object
		if (Model.CurrentActionState == EntityActionState.HeldByPlayer) {
			return;
		}

		// Outside the Attacking state, the turret keeps tracking or returning only if
		// RotateTurretWhileNotAttacking is set.
		if (Model.CurrentActionState != EntityActionState.Attacking && !RotateTurretWhileNotAttacking)  {
      return;
    }

    Vector3 directionVector = StartingDirection;
    float signedAngle = 0f;
    
    // use art-given starting rotation
    if (MyAttackHandler.CurrentAttackTarget != null) {
      directionVector = MyAttackHandler.CurrentAttackTarget.transform.position - MyAttackHandler.transform.position;
      signedAngle = VectorHelper.SignedAngleBetween(directionVector, MyAttackHandler.transform.up);
    } else {
      // rotate back to target start
      float currentRot = -MyAttackHandler.transform.localEulerAngles.z;

      // With no target, the negated local z angle is the turn back to the start. A local y of
      // about 180 means the transform is flipped, so 180 is added. The result is wrapped into
      // -180..180; for example, a local z of 350 gives -350, which becomes 10.
      if (MyAttackHandler.transform.localEulerAngles.y > 179.99f) {
        if (MyAttackHandler.transform.localEulerAngles.y < 180.01f) {
          currentRot += 180f;
        }
      }

      if (currentRot > 180f) {
        currentRot = currentRot - 360f;
      }

      if (currentRot < -180f) {
        currentRot = currentRot + 360f;
      }

      signedAngle = currentRot;
    }

    // Steps at most RotationSpeed times frame time toward the angle and snaps to it when that step
    // would overshoot. For example, speed 50 at 0.02 s turns 1 degree per frame, and a remaining
    // angle of 0.5 turns exactly 0.5. The sign is only used when the angle is non-zero.
    int sign = signedAngle > 0f ? 1 : -1;
    if (signedAngle != 0f) {
      if (Mathf.Abs(sign * Time.deltaTime * RotationSpeed.AsFloat()) > Mathf.Abs(signedAngle)) {
        MyAttackHandler.transform.Rotate(new Vector3(0f, 0f, signedAngle));
      } else {
        MyAttackHandler.transform.Rotate(new Vector3(0f, 0f, sign * Time.deltaTime * RotationSpeed.AsFloat()));
      }
    }
    UpdateLateralAngle();
  }

	private void UpdateLateralAngle() {
	  // Elevation is computed from the primary weapon handler's target and position, and is
	  // reported for MyAttackHandler.
	  if (Model.PrimaryWeaponAttackHandler.CurrentAttackTarget != null) {
	    Entity entity = Model.PrimaryWeaponAttackHandler.CurrentAttackTarget;

			
      Vector3 targetAttackVector = entity.Model.Body.transform.position - Model.PrimaryWeaponAttackHandler.transform.position;

      // z = towards camera
      // y = up
      // x = left right

      Vector3 otherVector = targetAttackVector;
      otherVector.z = 0f;
      // This is the angle between the vector to the target body and its projection onto the x-y
      // plane, which measures how far the target lies along z. It is never negative until the sign
      // is applied below.
      float angle = Vector3.Angle(targetAttackVector, otherVector);

      Debug.DrawLine(Model.PrimaryWeaponAttackHandler.transform.position, Model.PrimaryWeaponAttackHandler.transform.position + targetAttackVector);
      Debug.DrawLine(Model.PrimaryWeaponAttackHandler.transform.position, Model.PrimaryWeaponAttackHandler.transform.position + new Vector3(otherVector.x, otherVector.y, 0), Color.yellow);

      // Targets at positive z give a negative angle.
      if (targetAttackVector.z > 0) {
        angle = -angle;
      }

      // Adds distance times OffsetFactor degrees; e.g. a target 10 units away with factor 0.5 adds
      // 5.
      if (UseDistanceOffsetWhenAiming) {
        float distanceOffset = targetAttackVector.magnitude * OffsetFactor;
        angle += distanceOffset;
      }

      Model.FireOnWeaponAimChanged(MyAttackHandler, angle);
    } else {
      // With no target, a level aim of 0 is reported.
      Model.FireOnWeaponAimChanged(MyAttackHandler, 0f);
    }
  }
  #endregion

  protected override void OnDestroyBehaviour() {
  }

  protected override void HandleEntityDropped() {
  }

  #region Attacking
  private void HandleAttacking(Entity targetEntity) {
    // keine ahnung wieso, aber es wurde auch attacking für wille is aligned geschossen..
    if (targetEntity != null) {
      UpdatePlaySound();
    }
  }

  private void UpdatePlaySound() {
    // The loop source is required. The start clip plays only together with a newly started loop,
    // so repeated attack events while the loop runs do not retrigger it.
    if (ShootAudioSourceLoop == null) {
      return;
    }
    if (ShootAudioSourceLoop.isPlaying) {
      return;
    }
    
    ShootAudioSourceLoop.Play();
   
    if (ShootAudioType == ShootAudioType.StartContinuousStop
      && ShootAudioSourceStart != null
      ) {
      ShootAudioSourceStart.Play();
    }
  }

  private void HandleTargetChanged(Entity entity) {
    // Only losing the target (null) stops the loop and, for StartContinuousStop, plays the stop
    // clip. Switching to another target keeps the loop running.
    if (entity == null) {
      if (ShootAudioSourceLoop == null) {
        return;
      }
      ShootAudioSourceLoop.Stop();
      if (ShootAudioType == ShootAudioType.StartContinuousStop
        && ShootAudioSourceStop != null
        ) {
        ShootAudioSourceStop.Play();
      }
    }
	}

  private void HandleShot(int currentMuzzle) {
    SpawnEffects(currentMuzzle);
  }
  #endregion

  #region Animating
  private void SpawnEffects(int currentMuzzle) {
    // The muzzle index must be valid in both lists, or no effect is spawned. The effect is placed
    // at that muzzle's position and rotation but is not parented to it.
    if (WeaponAttackEffects.Count > currentMuzzle && WeaponAttackEffectLocations.Count > currentMuzzle) {
      GameObject effectPrefab = WeaponAttackEffects[currentMuzzle];
      Transform effectLocation = WeaponAttackEffectLocations[currentMuzzle];

      GameObject instantiatedEffect = GameObject.Instantiate(effectPrefab);
      instantiatedEffect.transform.position = effectLocation.position;
      instantiatedEffect.transform.rotation = effectLocation.rotation;
    }
  }

  private void AnimateAttack() {
    Model.FireOnShooting(MyAttackHandler);
  }
  #endregion

  protected override void HandleEntityDeployed() {
  }

}
