/*
 * Each death of one of the player's own units adds one fill at the player's hero generation speed.
 */
using Zaltavik;
using UnityEngine;

public class HeroMechanicUnitsDied : HeroMechanicBase
{
    public override void Setup(Player player, string commanderId)
    {
        base.Setup(player, commanderId);

        TargetPlayer.OnOwnUnitDied += HandleUnitDied;
    }

    private void HandleUnitDied(Player player)
    {
        FillupHeroEnergie(FillUpType.ByGenSpeed, 0);
    }
}
