namespace HWRWeaponSystem
{
    /// <summary>
    /// Shared state of the weapon system: the scene's object pool, set by WeaponSystemManager
    /// (null when the scene has none).
    /// </summary>
    public static class WeaponSystem
    {
        public static ObjectPoolManager Pool;
    }
}
