/*
 * Charges hero energy in proportion to the damage amount from the player's OnUnitDamaged event,
 * skipping damage flagged as self-damage.
 */
using Zaltavik;
using UnityEngine;

public class HeroMechanicUnitsDamaged : HeroMechanicBase
{
    public override void Setup(Player player, string commanderId)
    {
        base.Setup(player, commanderId);

        TargetPlayer.OnUnitDamaged += HandleUnitDamaged;
    }

    private void HandleUnitDamaged(float damageAmount, bool isSelfDamage)
    {
        if (isSelfDamage)
        {
            return;
        }
        
        FillupHeroEnergie(FillUpType.ByRelativeAmount, damageAmount);
    }
}
