/// <summary>
/// What GlobalAppData.GetUpgradeInfo finds for a card: its data row, the player's copy of it, and
/// the cost of the next upgrade (null at max level).
/// </summary>
public class UpgradeInformation
{
    public unitData unit;
    public CardCollectionInfo cardInfo;
    public UpgradeCostData upgInfo;
}
