/*
 * Plays an animation once the entity is dropped or deployed, whichever AnimationEventTiming
 * selects, by setting the animator's Play bool to true. Nothing here sets the bool back, so it
 * stays true afterwards.
 */
using UnityEngine;

public class EntityViewBehaviour_AnimationOnEvent : EntityBehaviourBase<EntityView> {

	public enum EventType {
		OnDrop,
		OnDeploy
	}

	public Animator AnimatorOfAnimation;
	public EventType AnimationEventTiming;

	protected override void SetBehaviourId() {
        BehaviourId = "AnimationOnEvent";
    }

    protected override void HandleEntityDeployed() {
		if(AnimationEventTiming == EventType.OnDeploy) {
			this.PlayAnimation();
		}
	}

    protected override void HandleEntityDropped() {
		if(AnimationEventTiming == EventType.OnDrop) {
	        this.PlayAnimation();
		}
    }

    private void PlayAnimation() {
        AnimatorOfAnimation.SetBool("Play", true);
    }

    public override void UpdateBehaviour() {
		// empty
    }

    protected override void OnDestroyBehaviour() {
		// empty
	}
}
