/*
 * Shows one attack-type icon for a card, chosen from the unit's first weapon entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class IngameCardHandler : MonoBehaviour
{
	public Image Img_AttackTypeBuilding;
	public Image Img_AttackTypeGround;
	public Image Img_AttackTypeAir;
	public Image Img_AttackTypeAirAndGround;

	public  void UpdateForCard(unitData data)
	{

		// All icons are hidden first, so a card with no attacks shows none and switching cards
		// never leaves an old icon on.
		Img_AttackTypeBuilding.gameObject.SetActive(false);
		Img_AttackTypeGround.gameObject.SetActive(false);
		Img_AttackTypeAir.gameObject.SetActive(false);
		Img_AttackTypeAirAndGround.gameObject.SetActive(false);


		if (data.attacks == string.Empty || data.attacks == null)
			return;

		// Only the part before the first colon is used as the weapon key, and the dictionary
		// indexer throws if that key has no entry.
		string[] split = data.attacks.Split(':');

		string attackKey = split[0];

		attackData atkData = GlobalAppData.instance.weaponsDictionary[attackKey];

		AttackIconType type = AttackIconType.Building;

		// Both flags select air-and-ground, a single flag selects ground or air, and neither falls
		// back to the building icon.
		if (atkData.bAttackAir && atkData.bAttackGround)
		{
			type = AttackIconType.AirAndGround;
		}
		else if (atkData.bAttackGround)
		{
			type = AttackIconType.Ground;
		}
		else if (atkData.bAttackAir)
		{
			type = AttackIconType.Air;
		}


		switch (type)
		{
			case AttackIconType.AirAndGround:
				Img_AttackTypeAirAndGround.gameObject.SetActive(true);
				break;
			case AttackIconType.Ground:
				Img_AttackTypeGround.gameObject.SetActive(true);
				break;
			case AttackIconType.Air:
				Img_AttackTypeAir.gameObject.SetActive(true);
				break;
			default:
				Img_AttackTypeBuilding.gameObject.SetActive(true);
				break;
		}
	}
}
