/*
 * Moves and turns an entity's transform toward the model's current move target on each update, but
 * only while the behaviour is enabled, the model is in the Moving state and the model is not
 * stunned. It listens to the model's action-state changes: entering Moving starts the move sound
 * and any other state stops it. An optional trigger collider, sized from the config's minimum move
 * distance, halts movement while it holds any entity owned by another player slot.
 */
using UnityEngine;

public class EntityViewBehaviour_Moving : EntityBehaviourBase<EntityView> {
  public Triggerable2DColliderRelay MinDistanceColliderRelay;

  private float RotationSpeed = 1.0f;

  protected override void SetBehaviourId() {
    BehaviourId = "Moving";
  }

  public override void Setup(EntityModel model, EntityView view) {
    base.Setup(model, view);
    
    if (MinDistanceColliderRelay != null) {
      // The relay's circle radius comes from MoveMinDistance, so that config value sets how close
      // other-side entities can get before movement stops.
      MinDistanceColliderRelay.GetComponent<CircleCollider2D>().radius = Model.EntityConfig.MoveMinDistance;
    }

    Model.OnCurrentActionStateChanged += HandleActionStateChanged;
  }

  #region Setup
  private void HandleActionStateChanged(EntityActionState newActionState) {
    switch (newActionState) {
      case EntityActionState.Moving: {
        StartMoving();
        break;
      } default: {
        // Stopping the sound does not check IsEnabled, so leaving Moving silences it even while
        // the behaviour is disabled.
        HandleUnitNotMoving();
        break;
      }
    }
  }

  private void StartMoving() {
    if (IsEnabled) {
      HandlerAsView.SetAudioActivation(SoundId.Move, true);
      PlayAnimationOnStartMoving();
    }
  }

  private void HandleUnitNotMoving() {
    HandlerAsView.SetAudioActivation(SoundId.Move, false);
  }

  private void PlayAnimationOnStartMoving() {
  }
  #endregion

  public override void UpdateBehaviour() {
    if (!IsEnabled || Model.CurrentActionState != EntityActionState.Moving || Model.IsStunned) {
        return;
    }
    UpdateMoving();
  }
  #region Updating
  private void UpdateMoving() {
    MoveTowardsTarget();
    LookTowardsTarget(Model.CurrentMoveTarget);
  }

  private void MoveTowardsTarget() {
    if (Model.CurrentMoveTarget == null) {
      return;
    }
    Vector2 vectorTowardsTarget = Model.CurrentMoveTarget.transform.position - Model.OwnEntity.transform.position;

    if (MinDistanceColliderRelay != null) {
      // avoid entities
      bool hasBlockingEntities = false;
      // Only entities of a different player slot block movement; same-side entities in range are
      // ignored.
      foreach (Entity e in MinDistanceColliderRelay.EntitiesInRange) {
        if (e.Model.PlayerSlotBelongingTo != Model.PlayerSlotBelongingTo) {
          hasBlockingEntities = true;
        }
      }
      if (hasBlockingEntities) {
        return;
      }
    }

    // move
    float moveDistance = Model.EntityConfig.MoveSpeed.AsFloat() * Time.deltaTime;
    // The step is speed times frame time, e.g. MoveSpeed 2 at 0.02 s gives 0.04 units. Normalizing
    // the direction keeps the step independent of how far away the target is.
    Vector2 normalizedVectorTowardsTarget = vectorTowardsTarget.normalized;
    Translate(normalizedVectorTowardsTarget, moveDistance);
  }

  private void LookTowardsTarget(GameObject target) {
    if (Model.CurrentMoveTarget == null) {
      return;
    }

    Vector3 difference = Model.CurrentMoveTarget.transform.position - transform.position;
    Vector3 directionVector = difference.normalized;

    float requiredRotation = Warzone.Helper.VectorHelper.SignedAngleBetween(directionVector, transform.up);

    UpdateRotation(requiredRotation);
  }

  public void Translate(Vector2 moveDirection, float moveDistance) {
    Model.OwnEntity.transform.position += moveDirection.ToVector3() * moveDistance;
  }

  public void UpdateRotation(float rotation) {
    // The turn per frame is proportional to the given angle: 90 degrees at 0.02 s with
    // RotationSpeed 1 turns 1.8 degrees, so turning slows as the entity lines up.
    float rotationAngle = rotation * Time.deltaTime * RotationSpeed;
    Model.OwnEntity.transform.Rotate(new Vector3(0f, 0f, rotationAngle));
  }
  #endregion

  protected override void OnDestroyBehaviour() {
  }

  protected override void HandleEntityDropped() {
  }

  #region Activation
  protected override void BehaviourEnabled() {
    // Re-enabling while already moving restarts the move sound; BehaviourDisabled stops it.
    if (Model.CurrentActionState == EntityActionState.Moving) {
      StartMoving();
    }
  }

  protected override void BehaviourDisabled() {
    HandlerAsView.SetAudioActivation(SoundId.Move, false);
  }
  #endregion

  protected override void HandleEntityDeployed() {
  }

}
