using System.Collections.Generic;

/// <summary>
/// One side's match setup, serialized on Level.PlayerConfigs with the entry index equal to Slot.
/// PlayerId is the slot's name ("Player1", "Player2"); Level finds a player's config by it.
/// </summary>
[System.Serializable]
public class PlayerConfig
{
    public PlayerSlot Slot;
    public PlayerType Type;
    public string PlayerId;
    public List<BaseBuildingPosition> BaseBuildingPositions;
    public List<DropZoneDefinition> DropZones;
    public float EnergyGenSpeedBase;
    public float MaxHeroEnergy;
    public int MaxEnergyPoints;
}
