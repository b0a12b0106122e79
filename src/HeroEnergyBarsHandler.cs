/*
 * Builds the segmented hero energy bar for a player. Setup gives each element the slice between
 * consecutive charge thresholds and subscribes to the player's energy event. After that, every
 * change refills all segments and the cooldown overlay, and OnDestroy removes the subscription.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class HeroEnergyBarsHandler : MonoBehaviour {

	public List<HeroEnergyBarElement> HeroEnergyBarElements;

	public PlayerClientType PlayerClientToRepresent;

	public Image ImgHeroUnitIconCD;

    private Player TargetPlayer;

	public void Setup(Player targetPlayer)
	{
        TargetPlayer = targetPlayer;
        TargetPlayer.OnHeroEnergyChanged += HandleHeroEnergyChanged;

		// HeroEnergyBarElements needs at least as many entries as there are thresholds; thresholds
		// [0.3, 0.6, 1] give slices 0-0.3, 0.3-0.6 and 0.6-1.
		for (int i = 0; i < TargetPlayer.HeroMechanic.HeroChargeThresholds.Count; i++)
		{
			HeroEnergyBarElement elem = HeroEnergyBarElements[i];

			float max = TargetPlayer.HeroMechanic.HeroChargeThresholds[i];
			float min = 0f;

			if(i > 0) {
				min = TargetPlayer.HeroMechanic.HeroChargeThresholds[i - 1];
			}


			elem.Setup(min, max);
		}

		if (ImgHeroUnitIconCD != null)

		{
            // The cooldown overlay starts fully covered because no energy has been reported yet.
            ImgHeroUnitIconCD.fillAmount = 1f;
			ImgHeroUnitIconCD.gameObject.SetActive(true);
		}
	}

	void HandleHeroEnergyChanged(float newValue)
	{
        UpdateBarFillsForValue(newValue);
 
	}

	void UpdateBarFillsForValue(float newValue)
	{
		foreach (HeroEnergyBarElement elem in HeroEnergyBarElements)
		{
			elem.UpdatForFill(newValue);
		}

		if (ImgHeroUnitIconCD != null)
		{

			// The overlay shrinks as the first segment fills, e.g. a half-full first segment
			// leaves 0.5 covered.
			ImgHeroUnitIconCD.fillAmount = 1f - HeroEnergyBarElements[0].ImgFill.fillAmount;
        }
	}
    public void OnDestroy()
    {
        if (TargetPlayer != null)
            TargetPlayer.OnHeroEnergyChanged -= HandleHeroEnergyChanged;
    }

}
