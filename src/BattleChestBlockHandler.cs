/*
 * After Initialise, a chest slot shows exactly one of its two icons, active or inactive.
 */
using UnityEngine;

public class BattleChestBlockHandler : MonoBehaviour
{
	[SerializeField]
	private GameObject activeIcon;

	[SerializeField]
	private GameObject inactiveIcon;

	public void Initialise(bool bActive)
	{
		activeIcon.SetActive(bActive);
		inactiveIcon.SetActive(!bActive);
	}
}
