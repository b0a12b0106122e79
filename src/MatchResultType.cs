/// <summary>
/// Outcome of a match for the local player. Sent to the backend as its int value ("win" of
/// CC_UpdateMatchResult): Lose 0, Win 1, Draw 2.
/// </summary>
public enum MatchResultType
{
    Lose = 0,
    Win = 1,
    Draw = 2
}
