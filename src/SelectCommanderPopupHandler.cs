/*
 * A popup that lists commanders the player can switch to. Initialise stores the close callback and
 * blocking flag, clears the grid, and adds a card for each commander except the current hand's
 * general. Picking a card changes the general, turns off blocking and closes. While blocking is
 * on, ClosePopup does nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SelectCommanderPopupHandler : MonoBehaviour
{
    [SerializeField]
    private GridLayoutGroup cardScrollerContent;
    [SerializeField]
    private CardHandler UnitCardPrefab;
    private System.Action closeCallback;
    private bool bBlockClose;

    public void Initialise(System.Action closeCallback, bool bBlockClose = false)
    {
        this.bBlockClose = bBlockClose;
        this.closeCallback = closeCallback;
        PopulateCardScroller();
    }

    void PopulateCardScroller()
    {
        int count = cardScrollerContent.transform.childCount;
        if (count > 0)
        {
            // Children are destroyed from last to first. Destroy takes effect at the end of the
            // frame, so the old cards still exist while the new ones are added.
            for (int i = count - 1; i >= 0; i--)
                GameObject.Destroy(cardScrollerContent.transform.GetChild(i).gameObject);
        }

        List<CommanderData> cards = GlobalAppData.instance.commanderData;
        foreach (CommanderData data in cards)
        {
            // skip the one we already have
            if (string.Compare(data.uniqueID, GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.playerProfile.currentHand].generalID) == 0)
                continue;

            // add to the scroller
            CardHandler cardHandler = Instantiate(UnitCardPrefab);
            cardHandler.Initialise(data, OnGeneralSelection);
            // Passing false keeps the prefab's local scale and position, so the grid layout places
            // the card.
            cardHandler.gameObject.transform.SetParent(cardScrollerContent.gameObject.transform, false);
        }
    }


    void OnGeneralSelection(string id)
    {
        GlobalAppData.instance.ChangePlayerGeneral(id);
        bBlockClose = false;
        ClosePopup();
    }

    public void ClosePopup()
    {
        // check if the popup is in forced mode
        if (bBlockClose)
            return;

        // else clse the popup
        if (closeCallback != null)
            closeCallback();
    }


}
