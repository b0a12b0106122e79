/*
 * Forwards an animator shoot event to Model, tagged with WeaponIndex.
 */
using UnityEngine;

public class AnimatorShootHandler : MonoBehaviour
{
    public EntityModel Model;
    public int WeaponIndex;

    public void AnimatorShoot()
    {
        Model.FireAnimatorShootEvent(WeaponIndex);
    }
}
