/// <summary>
/// How the computer opponent places a unit: Attacking and Tank at attack spots, Passive and
/// Spawning at defence spots, Normal at normal spots. Parsed by name from unitData.AIInfo.
/// </summary>
public enum UnitInfo
{
    Attacking,
    Tank,
    Passive,
    Spawning,
    Normal
}
