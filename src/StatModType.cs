/// <summary>
/// How long a stat mod lasts: None adds nothing, Permanent stays, Timed expires after its
/// duration, Ticking applies its value every tick interval. Parsed by name from StatModData.type.
/// </summary>
public enum StatModType
{
    None,
    Permanent,
    Timed,
    Ticking
}
