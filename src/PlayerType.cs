/// <summary>
/// Who drives a player. Human is 0, so an unset PlayerConfig is played by a person; Level sets AI
/// for the second slot in single player, and Player then builds a RandomAI.
/// </summary>
public enum PlayerType
{
    Human = 0,
    AI = 1
}
