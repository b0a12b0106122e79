/// <summary>
/// A card offered in the store: the unit id and its price in soft currency.
/// </summary>
public class StoreCardData
{
    public string id;
    public int cost;
}
