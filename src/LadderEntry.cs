/// <summary>
/// One row of the ladder: rank, player name and trophies, and whether it is the local player.
/// </summary>
public class LadderEntry
{
    public int position;
    public string username;
    public int trophies;
    public bool bIsPlayer;
}
