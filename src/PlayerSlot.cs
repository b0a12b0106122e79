/// <summary>
/// The side an entity or player belongs to. Player1 is 0 and Player2 is 1, because the value
/// indexes Level.PlayerConfigs and Level.Players and 1 - slot gives the enemy; Neutral has no
/// player. The names are parsed from text (EntityIntegrationTestUI) and compared with
/// PlayerConfig.PlayerId.
/// </summary>
public enum PlayerSlot
{
    Player1 = 0,
    Player2 = 1,
    Neutral = 2
}
