/*
 * One segment of a segmented energy bar, covering the slice of the energy range between two
 * threshold fractions.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroEnergyBarElement : MonoBehaviour {
	public Image ImgFill;
	public Animator Animator;

	private float MinFillThreshold;
	private float MaxFillThreshold;

	private float FillLength { get { return MaxFillThreshold - MinFillThreshold; } }

	public void Setup(float minFill, float maxFill)
	{
		MinFillThreshold = minFill;
		MaxFillThreshold = maxFill;
		ImgFill.fillAmount = 0f;
	}

	public void UpdatForFill(float newFillValue)
	{
		// Energy arrives as 0..100 while thresholds are fractions, so it is divided by 100 first;
		// with min 0.25, max 0.5 and energy 40, (0.4 - 0.25) / 0.25 = 0.6.
		float relativeToThreshFill = (newFillValue / 100f) - MinFillThreshold;
		float percentageFill = (relativeToThreshFill / FillLength);
		percentageFill = Mathf.Clamp01(percentageFill);
			
		ImgFill.fillAmount = percentageFill;
		// The PowerUp glow turns on only when the segment is full after clamping.
		SetGlow(percentageFill >= 1f);
	}

	void SetGlow(bool newActivation)
	{
		Animator.SetBool("PowerUp", newActivation);
	}
}
