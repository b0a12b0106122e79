/*
 * Fills a scroll list with one display entry per achievement, fetching the data on first
 * initialisation, and hides the popup when closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementPopupHandler : MonoBehaviour
{
	private List<AchievementData> data;

	[SerializeField]
	private AchievementDisplayHandler achievementPrefab;

	[SerializeField]
	private Transform scrollerContent;

	public void Initialise()
	{
		// Data is requested only while the cached list is null or empty, so reopening after a
		// successful load adds no duplicate entries.
		if (data == null || data.Count == 0)
		{
			GlobalAppData.instance.RequestAchievementData(PopulateData);
		}
	}

	private void PopulateData(List<AchievementData> data)
	{
		this.data = data;

		foreach (AchievementData ach in data)
		{
			AchievementDisplayHandler newAch = Instantiate<AchievementDisplayHandler>(achievementPrefab);
			newAch.Initialise(ach);
			newAch.gameObject.transform.position = Vector3.zero;
			newAch.gameObject.transform.SetParent(scrollerContent);
		}
	}

	public void Close()
	{
		this.gameObject.SetActive(false);
	}
}
