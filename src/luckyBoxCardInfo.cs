/// <summary>
/// One card drop of an opened lucky box: the unit id and how many copies. Read from the backend's
/// answer.
/// </summary>
public class luckyBoxCardInfo
{
    public string id { get; set; }
    public int amount { get; set; }
}
