using UnityEngine;

namespace HWRWeaponSystem
{
    /// <summary>
    /// The scene component that marks the weapon system's object pool; WeaponSystemManager finds it
    /// and shares it as WeaponSystem.Pool.
    /// </summary>
    public class ObjectPoolManager : MonoBehaviour
    {
    }
}
