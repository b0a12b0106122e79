using System.Collections.Generic;

/// <summary>
/// The store's current offer: single cards and crates.
/// </summary>
public class StoreData
{
    public List<StoreCardData> cards;
    public List<StoreCrateData> crates;
}
