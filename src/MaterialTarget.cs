/// <summary>
/// Which team colours an entity's renderers get. Player1 and Player2 have the same values as in
/// PlayerSlot, because EntityModel casts a slot to this; Ghost is the preview of a unit being
/// placed.
/// </summary>
public enum MaterialTarget
{
    Player1 = 0,
    Player2 = 1,
    Neutral = 2,
    Ghost = 3
}
