/// <summary>
/// Who a unit's stat mod is applied to: its owning player or the unit itself. Parsed by name from
/// StatModData.influenceTarget.
/// </summary>
public enum InfluenceTarget
{
    Player,
    Self
}
