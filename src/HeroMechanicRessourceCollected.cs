/// <summary>
/// Charges hero energy in proportion to each energy amount the player gains, reported through
/// OnEnergyFilledUp.
/// </summary>
public class HeroMechanicRessourceCollected : HeroMechanicBase
{
    public override void Setup(Player player, string commanderId)
    {
        base.Setup(player, commanderId);

        TargetPlayer.OnEnergyFilledUp += HandlePlayerGainedEnergy;
    }

    private void HandlePlayerGainedEnergy(float energyGained)
    {
        FillupHeroEnergie(FillUpType.ByRelativeAmount, energyGained);
    }
}
