/// <summary>
/// Slot of a weapon on an entity: the first attack of a unit is Primary, every later one
/// Secondary.
/// </summary>
public enum WeaponType
{
    Primary = 0,
    Secondary = 1
}
