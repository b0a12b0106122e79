/*
 * Awake stores an ObjectPoolManager found in the scene into static WeaponSystem.Pool, null when
 * none exists.
 */
using UnityEngine;
using TrueSync;
namespace HWRWeaponSystem
{
    public class WeaponSystemManager : MonoBehaviour
    {
        private void Awake()
        {
            WeaponSystem.Pool = (ObjectPoolManager)FindObjectOfType(typeof(ObjectPoolManager));
        }

        private void Start()
        {

        }
    }
}
