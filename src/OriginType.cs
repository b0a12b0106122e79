/// <summary>
/// What caused a stat mod (see OriginDefinition): nothing known, a behaviour on an entity, or a
/// player.
/// </summary>
public enum OriginType
{
    Undefined,
    Behaviour,
    Player
}
