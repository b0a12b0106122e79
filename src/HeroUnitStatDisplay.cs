/*
 * Passes a hero unit's health, move speed and lifetime to three stat elements, one value to each.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroUnitStatDisplay : MonoBehaviour
{
	[SerializeField]
	private StatDisplayElement healthDisplay;

	[SerializeField]
	private StatDisplayElement moveSpeedDisplay;

	[SerializeField]
	private StatDisplayElement lifeTimeDisplay;

	public void Initialise(float health, float moveSpeed, float LifeTime)
	{
		healthDisplay.Initialise(health);
		moveSpeedDisplay.Initialise(moveSpeed);
		lifeTimeDisplay.Initialise(LifeTime);
	}
}
