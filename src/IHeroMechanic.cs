/*
 * Per-player hero contract: set up with a commander id, raise hero energy, match hero unit ids per
 * stage.
 */
using UnityEngine;
using System.Collections.Generic;

public interface IHeroMechanic
{
    void Setup(Player player, string commanderId);
    void IncreaseHeroEnergie();
    bool StringEqualsAnyHeroUnitId(string entityId);
    List<string> HeroUnitIdsPerStage { get; }
    string HeroUnitForCurrentStage { get; }
    List<float> HeroChargeThresholds { get;}
}
