/*
 * Drives the deck editor, reading everything from GlobalAppData's player profile at
 * activeDeckIndex. It shows the active hand's commander, the hand's unit cards with their average
 * cost, and a scroller of the other usable units. Picking a scroller card opens the info popup,
 * whose callback marks that card selected; clicking a hand slot then writes the unit into the
 * slot, saves, and rebuilds the scroller. Choosing an empty hand slot starts deck creation: the
 * commander picker, then default cards, then Initialise again on success.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class DeckScreenHandler : ScreenHandlerBase
{
    [SerializeField]
    HandSelectorHandler[] handSlots;

    [SerializeField]
    CardHandler[] playerHandDisplay;

    [SerializeField]
    CardHandler commanderDisplayCard;

    [SerializeField]
    CardHandler commanderUnitDisplayCard;

    [SerializeField]
    CardInfoPopupHandler cardInfoDisplay;

    [SerializeField]
    CommanderInfoPopupHandler commanderInfoDisplay;

    [SerializeField]
    GridLayoutGroup cardScrollerContent;

    [SerializeField]
    CardHandler UnitCardPrefab;

    [SerializeField]
    GameObject selectedStateUI;

    [SerializeField]
    CardHandler selectedUnitDisplay;

    [SerializeField]
    Text averageCostTF;

    [SerializeField]
    Text commanderNameTF;

    [SerializeField]
    SelectCommanderPopupHandler selectCommanderPopup;

    unitData selectedCard;
    CommanderData currentCommander;

    /// <summary>
    /// Order matters: UpdatePlayerCommander may reset activeDeckIndex to 0, and the hand and
    /// scroller built after it read that index, while the slot highlights are drawn before it from
    /// the index as it stood.
    /// </summary>
    public override void Initialise()
    {
        base.Initialise();

        updateHandDisplay();
        UpdatePlayerCommander();
        UpdatePlayerHand();
        PopulateCardScroller();
    }

    void updateHandDisplay()
    {
        // Reads hands[i] for each slot, so the profile must hold at least as many hands as there
        // are slots.
        for (int i = 0; i < handSlots.Length; i++)
        {
            handSlots[i].Initialise(GlobalAppData.instance.playerProfile.hands[i], GlobalAppData.instance.activeDeckIndex == i, HandSelectorButtonClicked);
            handSlots[i].ToggleHighlight(GlobalAppData.instance.activeDeckIndex == i);
        }
    }

    void HandSelectorButtonClicked(HandData hand, int index)
    {
        // The active index changes before the branch, so both the creation flow and Initialise
        // work on the clicked hand.
        GlobalAppData.instance.ChangeHandIndex(index);

        if (string.IsNullOrEmpty(hand.generalID))
        {
            Debug.Log("NO HAND IN THIS SLOT : " + index);

            StartNewDeckCreationFlow();
        }
        else
        {
            Debug.Log("HAND IN THIS SLOT : " + hand.generalID);

            Initialise();
        }
    }

    void UpdatePlayerCommander()
    {
        // A hand without a commander falls back to hand 0, which then has to hold one for the
        // lookups below.
        if(string.IsNullOrEmpty(GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.activeDeckIndex].generalID))
        {
            GlobalAppData.instance.ChangeHandIndex(0);
        }

        currentCommander = GlobalAppData.instance.commanderDataDictionary[GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.activeDeckIndex].generalID];
        commanderDisplayCard.Initialise(currentCommander, OnCommanderSelect);

        unitData commanderUnit = GlobalAppData.instance.unitsDictionary[currentCommander.heroUnitInstanceID];
        commanderUnitDisplayCard.Initialise(commanderUnit, OnHeroUnitClick);

        commanderNameTF.text = currentCommander.hero_name;
    }

    void UpdatePlayerHand()
    {
        List<string> handArray = GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.activeDeckIndex].unitIDs;

        float totalCost = 0;
        int totalCards = 0;
        // Entry i of the hand fills display i, so there must be a display per entry. Empty IDs
        // give blank slots and are left out of the average. For example, costs 3, 4 and 5 with one
        // empty slot give 12 / 3 = 4.0, and with no cards at all the text shows 0.0.
        for (int i = 0; i < handArray.Count; i++)
        {
            if(string.IsNullOrEmpty( handArray[i]))
            {
                playerHandDisplay[i].Initialise(null, OnHandClick);
                continue;
            }

            unitData data = GlobalAppData.instance.unitsDictionary[handArray[i]];
            playerHandDisplay[i].Initialise(data, OnHandClick);

            totalCost += data.cost;
            totalCards++;
        }

        float averageCost = totalCards > 0 ? totalCost / totalCards : 0f;
        averageCostTF.text = averageCost.ToString("0.0");
    }

    void PopulateCardScroller()
    {
        // Old cards are destroyed first, so repeated rebuilds don't stack duplicates.
        int numChildren = cardScrollerContent.transform.childCount;
        if (numChildren > 0)
        {
            for (int i = numChildren - 1; i >= 0; i--)
            {
                GameObject.Destroy(cardScrollerContent.transform.GetChild(i).gameObject);
            }
        }

        // The scroller leaves out units already in the active hand, units with cost 0, and
        // inactive units.
        foreach (unitData data in GlobalAppData.instance.units)
        {
            if (GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.activeDeckIndex].unitIDs.Contains(data.uniqueID))
            {
                continue;
            }

            foreach (string unitID in GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.activeDeckIndex].unitIDs)
            {
                if(string.Compare(unitID, data.uniqueID) == 0)
                {
                    continue;
                }
            }

            if(data.cost == 0 || data.bActive == false )
            {
                continue;
            }

            CardHandler newCard = Instantiate(UnitCardPrefab);
            newCard.Initialise(data, OnCardSelect);

            newCard.gameObject.transform.SetParent(cardScrollerContent.gameObject.transform, false);
        }
    }

    /// <summary>
    /// Opens the info popup with MarkCardAsSelected as its callback, which is how a scroller card
    /// becomes selected.
    /// </summary>
    void OnCardSelect(unitData unit, int index)
    {
        cardInfoDisplay.gameObject.SetActive(true);
        cardInfoDisplay.Initialise(unit, MarkCardAsSelected, true);
    }

    /// <summary>
    /// Stores the chosen unit and swaps the scroller for the selected-card view; the next hand-slot
    /// click places it.
    /// </summary>
    void MarkCardAsSelected(string unitID)
    {
        unitData data = GlobalAppData.instance.unitsDictionary[unitID];
        if (data != selectedCard)
        {
            selectedCard = data;
        }

        cardInfoDisplay.gameObject.SetActive(false);

        selectedStateUI.SetActive(true);
        selectedUnitDisplay.Initialise(data);

        cardScrollerContent.gameObject.SetActive(false);
    }

    void OnHandClick(unitData unitData, int index)
    {
        string currentUnitID = GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.activeDeckIndex].unitIDs[index];

        // With no card selected, clicking a hand slot only shows that card's info; an empty slot
        // does nothing.
        if (selectedCard == null)
        {
            if (string.IsNullOrEmpty(currentUnitID))
            {
                return;
            }
            unitData data = GlobalAppData.instance.unitsDictionary[currentUnitID];
            cardInfoDisplay.gameObject.SetActive(true);
            cardInfoDisplay.Initialise(data, null, false);

            return;
        }
        
        // Placing the unit already in that slot changes and saves nothing. Either way the
        // selection ends, and the scroller is rebuilt so its contents follow the new hand.
        if(currentUnitID != selectedCard.uniqueID)
        {
            GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.activeDeckIndex].unitIDs[index] = selectedCard.uniqueID;
            UpdatePlayerHand();

            GlobalAppData.instance.SavePlayerHand();
        }

        CloseCardSelectUI();
        PopulateCardScroller();
    }

    public void CloseCardSelectUI()
    {
        selectedCard = null;
        selectedStateUI.SetActive(false);
        cardScrollerContent.gameObject.SetActive(true);
    }

    /// <summary>
    /// The commander's own unit opens the info popup with no select callback.
    /// </summary>
    void OnHeroUnitClick(unitData unit, int index)
    {
        cardInfoDisplay.gameObject.SetActive(true);
        cardInfoDisplay.Initialise(unit, null, false);
    }

    /// <summary>
    /// The id argument is ignored: the popup always shows the active hand's commander, and its
    /// callback opens the commander picker.
    /// </summary>
    void OnCommanderSelect(string id)
    {
        commanderInfoDisplay.gameObject.SetActive(true);
        commanderInfoDisplay.Initialise(GlobalAppData.instance.commanderDataDictionary[GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.activeDeckIndex].generalID], OpenCommanderSelectPopup);
    }

    void OpenCommanderSelectPopup(string id)
    {
        cardInfoDisplay.gameObject.SetActive(false);

        selectCommanderPopup.gameObject.SetActive(true);
        selectCommanderPopup.Initialise(CloseCommanderSelectPopup, false);
    }

    /// <summary>
    /// Refreshes the commander cards once the picker closes.
    /// </summary>
    void CloseCommanderSelectPopup()
    {
        selectCommanderPopup.gameObject.SetActive(false);
        UpdatePlayerCommander();
    }

    void StartNewDeckCreationFlow()
    {
        selectCommanderPopup.gameObject.SetActive(true);

        // The picker gets true here and false when opened from the info popup; its callback here
        // moves on to filling default cards.
        selectCommanderPopup.Initialise(DeckCreationPopulateBasicCards, true);
    }

    void DeckCreationPopulateBasicCards()
    {
        selectCommanderPopup.gameObject.SetActive(false);

        GlobalAppData.instance.PopulateCurrentDeckWithDefaultCards(DeckPopulationComplete);
    }

    /// <summary>
    /// On success the whole screen is rebuilt for the new hand; on failure only a warning is logged
    /// and the screen stays as it was.
    /// </summary>
    void DeckPopulationComplete(bool bSuccess)
    {
        if(bSuccess)
        {
            Initialise();
        }
        else
        {
            Debug.LogWarning("FAILED TO SAVE NEW PROFILE TO SERVER");
        }
    }
}
