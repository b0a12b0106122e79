/// <summary>
/// One card of the player's collection: its id, its level and how many copies are owned toward
/// the next upgrade. Stored with the profile on the backend.
/// </summary>
public class CardCollectionInfo
{
    public string uniqueID { get; set; }
    public int level { get; set; }
    public int owned { get; set; }
}
