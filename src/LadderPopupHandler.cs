/*
 * Shows a ladder popup. On first use, Initialise requests the ladder data through GlobalAppData.
 * Once a name is cached it redraws from the stored copy instead. The callback stores what it
 * receives and redraws only on success. UpdatePopup fills in the name, a remaining-time label and
 * the prize slots, then rebuilds the leaderboard rows from a prefab.
 */
using UnityEngine;
using System;
using UnityEngine.UI;


#region LadderPopupHandler

public class LadderPopupHandler : MonoBehaviour
{
    [SerializeField]
    private Text ladderNameTF;
    [SerializeField]
    private prizeDisplayHandler[] prizeDisplayElements;
    [SerializeField]
    private Text timeRemainingTF;
    [SerializeField]
    private Transform ladderContentHolder;
    [SerializeField]
    private LeaderboardDisplayHandler ladderEntryPrefab;

    /// <summary>
    /// Starts as an empty LadderInfo so Initialise can treat an empty name as not yet loaded; the
    /// callback replaces it with whatever it receives.
    /// </summary>
    private LadderInfo ladderData = new LadderInfo();

    public void Initialise()
    {
        if (string.IsNullOrEmpty(ladderData.name))
        {
            GlobalAppData.instance.RequestLadderData(DataReciever);
        }
        else
        {
            UpdatePopup();
        }
    }

    private void DataReciever(bool bSucess, LadderInfo info)
    {
        // Unity's overloaded equality reports a destroyed component as null, so this returns early
        // if the request completes after the popup was destroyed.
        if (this == null)
        {
            Debug.LogError("[SSLog] LadderPopupHandler is null in DataReceiver callback.");
            return;
        }
        ladderData = info;

        if (bSucess)
        {
            UpdatePopup();
        }
        else
        {

        }
    }

    private void UpdatePopup()
    {
        ladderNameTF.text = ladderData.name;

        string timeString = string.Empty;
        if (ladderData.bEnded)
        {
            timeString = "ENDED";
        }
        else
        {

            TimeSpan timeRemaining = ladderData.endTime - DateTime.Now;
            // Minutes are ignored: 1 day 0 hours 30 minutes shows "1 DAY ", while 0 days 0 hours
            // 45 minutes shows "< 1 HOUR".
            if (timeRemaining.Days == 0 && timeRemaining.Hours == 0)
            {
                timeString = "< 1 HOUR";
            }
            else
            {
                if (timeRemaining.Days > 0)
                {
                    timeString += timeRemaining.Days.ToString() + (timeRemaining.Days > 1 ? " DAYS " : " DAY ");
                }
                if (timeRemaining.Hours > 0)
                {
                    timeString += timeRemaining.Hours.ToString() + (timeRemaining.Hours > 1 ? " HOURS " : " HOUR ");
                }
            }
        }

        timeRemainingTF.text = timeString;

        if (ladderData.prizes != null)
        {
            for (int iter = 0; iter < ladderData.prizes.Count; iter++)
            {
                // Prize i goes into display slot i, so the prize list and the serialized slot
                // array are matched by position.
                prizeDisplayElements[iter].Initialise(ladderData.prizes[iter]);
            }
        }

        int tableSize = ladderContentHolder.childCount;
        if (tableSize > 0)
        {
            // All existing rows are removed before rebuilding, so repeated calls don't stack
            // duplicate entries.
            for (int iter = tableSize - 1; iter >= 0; iter--)
            {
                UnityEngine.Object.Destroy(ladderContentHolder.GetChild(iter).gameObject);
            }
        }

        foreach (LadderEntry entry in ladderData.leaderboard)
        {
            LeaderboardDisplayHandler newEntry = UnityEngine.Object.Instantiate(ladderEntryPrefab);
            newEntry.Initialise(entry);
            // Passing false keeps the prefab's local position, rotation and scale rather than its
            // world transform, so it lays out under the holder as authored.
            newEntry.gameObject.transform.SetParent(ladderContentHolder, false);
        }
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
    }
}

#endregion //LadderPopupHandler
