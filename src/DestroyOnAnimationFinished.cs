/*
 * Destroys its GameObject when the animator's AnimatorFinished state behaviour reports that its
 * state was entered.
 */
using UnityEngine;
using System;

public class DestroyOnAnimationFinished : MonoBehaviour
{
	public Animator ReferencedAnimator;

	private void Start ()
	{
		if (ReferencedAnimator == null)
		{
			ReferencedAnimator = this.gameObject.GetComponent<Animator>();

			if (ReferencedAnimator == null)
			{
				throw new Exception ("DestroyParticleOnFinished: Missing animator effect!");
			}
		}

		// GetBehaviour returns the first AnimatorFinished on the controller, so subscribing here
		// ties this object's lifetime to that state.
		AnimatorFinished animatorState = ReferencedAnimator.GetBehaviour<AnimatorFinished>();
		animatorState.OnStateEntered += HandleFinishedStateEntered;
	}

	void HandleFinishedStateEntered()
	{
		Destroy(this.gameObject);
	}
}
