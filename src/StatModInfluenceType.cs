/// <summary>
/// How a stat mod's value combines: Additional values are summed first, then Multiplicative ones
/// scale the sum. Parsed by name from StatModData.influenceType.
/// </summary>
public enum StatModInfluenceType
{
    Additional,
    Multiplicative
}
