/*
 * Fills one achievement row from an AchievementData: its icon, name and description, plus a row of
 * level markers lit up to its level.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementDisplayHandler : MonoBehaviour
{
	[SerializeField]
	private Image icon;

	[SerializeField]
	private Text nameTF;

	[SerializeField]
	private Text descriptionTF;

	[SerializeField]
	private GameObject[] levelIcons;

	public void Initialise(AchievementData data)
	{
		icon.sprite = GlobalAppData.instance.GetUnitIcon(data.iconID);
		nameTF.text = data.name;
		descriptionTF.text = data.description;
		for (int i = 0; i < levelIcons.Length; i++)
		{
			// Markers 0 through level stay on, so level 2 lights the first three and level 0 still
			// lights one.
			levelIcons[i].SetActive(i <= data.level);
		}
	}
}
