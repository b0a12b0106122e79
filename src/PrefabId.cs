/// <summary>
/// Id of an effect prefab in EntityView.PrefabMapping, placed when the entity dies, takes a
/// damage-over-time tick, or spawns.
/// </summary>
public enum PrefabId
{
    DeathEffect,
    DoTEffect,
    SpawnEffect
}
