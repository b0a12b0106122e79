using System;
using UnityEngine;

/// <summary>
/// Placed on an animator state that something waits for; raises OnStateEntered when the animator
/// enters it.
/// </summary>
public class AnimatorEnteredState : StateMachineBehaviour
{
    public event Action OnStateEntered = delegate { };

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OnStateEntered();
    }
}
