/*
 * Sets the named bool parameter on the assigned Animator to true with ActivateBoolean or false
 * with DeactivateBoolean.
 */
using UnityEngine;

public class SetAnimatorBoolean : MonoBehaviour 
{
    public Animator Animator;
    public string BooleanName;

    public void ActivateBoolean() {
        this.Animator.SetBool(BooleanName, true);
    }

    public void DeactivateBoolean() {
        this.Animator.SetBool(BooleanName, false);
    }
}
