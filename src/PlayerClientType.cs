/// <summary>
/// Which side a match display shows: the player on this device or the opponent. Player is the same
/// value as LocalPlayer (CommandoPointsBar uses that name).
/// </summary>
public enum PlayerClientType
{
    LocalPlayer = 0,
    Player = LocalPlayer,
    Opponent = 1
}
