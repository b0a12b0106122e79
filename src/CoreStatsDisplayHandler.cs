/*
 * Fills four stat elements with a unit's health, deploy time, lifetime and speed. A null unit only
 * logs a warning and leaves the elements as they were.
 */
using UnityEngine;

public class CoreStatsDisplayHandler : MonoBehaviour
{
	[SerializeField]
	private StatDisplayElement healthStat;

	[SerializeField]
	private StatDisplayElement deployTimeStat;

	[SerializeField]
	private StatDisplayElement lifeTimeStat;

	[SerializeField]
	private StatDisplayElement speedStat;

	public void Initialise(unitData unit)
	{
		if (unit == null)
		{
			Debug.LogWarning("UNIT IS NULL CANNOT INITIALISE CORE STAT DISPLAY");
			return;
		}
		healthStat.Initialise(unit.TotalMaxHealthForLocalPlayer);
		deployTimeStat.Initialise(unit.deployTime);
		lifeTimeStat.Initialise(unit.lifetime);
		speedStat.Initialise(unit.moveSpeed);
	}
}
