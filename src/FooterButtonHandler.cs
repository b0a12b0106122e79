/*
 * Sets one named animator bool to the same value on every animator in the list.
 */
using UnityEngine;

public class FooterButtonHandler : MonoBehaviour
{
	[SerializeField]
	private Animator[] animations;

	[SerializeField]
	private string animName;

	public void SetAnimator(bool bActive)
	{
		foreach (Animator animator in animations)
		{
			animator.SetBool(animName, bActive);
		}
	}
}
