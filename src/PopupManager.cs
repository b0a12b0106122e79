using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviour {

	private List<PopupData> displayList = new List<PopupData>();

    [SerializeField]
    private GameObject overlay;
    [SerializeField]
    private PopupMessageHandler messagePopup;


    /// <summary>
    /// Popups queue in arrival order; an add shows the oldest one unless a popup is already on
    /// screen, whose close shows the next.
    /// </summary>
    public void AddPopup(PopupData data)
    {
        displayList.Add(data);
        if (!messagePopup.gameObject.activeInHierarchy)
            AttemptToShowPopup();
    }

    /// <summary>
    /// Takes the oldest queued popup. With an empty queue it hides the overlay instead.
    /// </summary>
    void AttemptToShowPopup()
    {
        if (displayList.Count > 0)
        {
            PopupData nextPopup = displayList[0];
            displayList.RemoveAt(0);
            overlay.SetActive(true);
            messagePopup.Initialise(nextPopup);
            messagePopup.gameObject.SetActive(true);
        }
        else
        {
            overlay.SetActive(false);
            Debug.LogWarning("NO MORE MESSAGES TO SHOW. POPUP LIST IS EMPTY");
        }
    }

    /// <summary>
    /// Closing hides the message and moves on to the next queued popup, or hides the overlay when
    /// none remain.
    /// </summary>
    public void PopupCloseCallback()
    {
        messagePopup.gameObject.SetActive(false);
        AttemptToShowPopup();
    }
	
	
}
