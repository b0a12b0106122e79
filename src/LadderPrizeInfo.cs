/// <summary>
/// A ladder prize for the ranks maxPos to minPos (0-based, maxPos the better rank): amount of the
/// item itemID.
/// </summary>
public class LadderPrizeInfo
{
    public int maxPos;
    public int minPos;
    public string itemID;
    public int amount;
}
