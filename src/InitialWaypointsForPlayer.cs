using System.Collections.Generic;

/// <summary>
/// The waypoints a unit of one player, dropped in a DropZone, starts its path from.
/// </summary>
[System.Serializable]
public class InitialWaypointsForPlayer
{
    public PlayerSlot PlayerSlot;
    public List<Waypoint> InitialPathWaypoints;
}
