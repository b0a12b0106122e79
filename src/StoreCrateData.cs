/// <summary>
/// A crate offered in the store: the lucky box id opened when bought, its icon and its price in
/// soft currency.
/// </summary>
public class StoreCrateData
{
    public string id;
    public string iconId;
    public int cost;
}
