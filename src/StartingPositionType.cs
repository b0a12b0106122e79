/// <summary>
/// Where a spell's projectiles start (EntityControlBehaviour_ShootProjectile): at the owner's base,
/// at the spell's own start transforms, on the strongest enemies in the area, or at a random one
/// of the start transforms.
/// </summary>
public enum StartingPositionType
{
    PlayerBase,
    RelativePosition,
    StrongestTargetsPos,
    RandomPosition
}
