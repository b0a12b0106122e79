using System;

/// <summary>
/// What kind of unit an entity is. Weapons combine the kinds they can hit (Ground | Air) and test
/// them with &amp;, so each member is its own bit. Parsed by name from unitData.type, and a single
/// member's name is also the physics layer name of that kind.
/// </summary>
[Flags]
public enum UnitType
{
    Building = 1,
    Ground = 2,
    Air = 4
}
