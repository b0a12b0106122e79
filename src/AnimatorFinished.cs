using System;
using UnityEngine;

/// <summary>
/// Placed on the animator state that ends an animation; raises OnStateEntered when the animator
/// enters it (scripts then destroy their object or give control back).
/// </summary>
public class AnimatorFinished : StateMachineBehaviour
{
    public event Action OnStateEntered = delegate { };

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OnStateEntered();
    }
}
