/*
 * Drives the local player's card hand in the battle UI. A shuffled cycle of unit ids holds the
 * hand in its first N slots (N = CardHandlers.Count), a preview card at index N, and a queue after
 * it. Clicks and drags select a card and pass its id to Level. On Level's success event the played
 * card moves to the end of the cycle and the preview takes its slot, while a failure only clears
 * the selection. Each running frame it shades cards by the player's energy, and separate debug
 * handlers list playable units in data order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCardsHandler : MonoBehaviour
{
    private const string LOG_TAG = "PlayerCardsHandler";
    #region Static

    /// <summary>
    /// Set in Awake; the last instance to wake replaces any earlier one.
    /// </summary>
    static PlayerCardsHandler _instance;
    public static PlayerCardsHandler Instance
    {
        get
        {
            return _instance;
        }
    }

    #endregion

    public List<CardHandler> CardHandlers;
    public List<IngameCardHandler> IngameCardHandlers;
    /// <summary>
    /// Number of cards drawn from the deck into the cycle. It must exceed the number of hand slots
    /// so that index N exists for the preview.
    /// </summary>
    public int DeckSize = 8;

    private Player Player;
    private int PlayerDeckSize
    {
        get
        {
            return GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.playerProfile.currentHand].unitIDs.Count;
        }
    }

    private string[] PlayerDeck
    {
        get { return GlobalAppData.instance.playerProfile.hands[GlobalAppData.instance.playerProfile.currentHand].unitIDs.ToArray(); } 
    }

    /// <summary>
    /// Its length stays equal to the number of cards drawn, because each play appends one entry and
    /// removes one.
    /// </summary>
    private List<string> PlayerHandCycle;
    private int PlayerHandSize
    {
        get { return CardHandlers.Count; }
    }

    public CardHandler PreviewCardHandler;
    public IngameCardHandler PreviewIngameCardHandler;

    /// <summary>
    /// Holds at most one id, the card last selected or dragged; HandleCardsPlayed uses its first
    /// entry to decide which card to rotate out.
    /// </summary>
    private List<string> SelectedCards;

    void Awake()
    {
        _instance = this;
    }

    // Use this for initialization
    void Start()
    {
        //Making sure GlobalAppData are properly initted
        if (GlobalAppData.instance == null || !GlobalAppData.instance.IsPrepared)
        {
            throw new System.Exception("PlayerCardsHandler: GlobalAppData either not initialized or not finished preparing.");
        }

        // The cycle and hand visuals are built before the Level events are subscribed; the player
        // reference only arrives when OnPlayersCreated fires.
        InitNewCardCycle();

        Level.Instance.OnPlayersCreated += SetupForPlayer;
        Level.Instance.OnCardsPlayedSuccessfull += HandleCardsPlayed;
        Level.Instance.OnCardsPlayedUnsuccessfull += HandleCardsUnableToPlay;

        // Each debug handler takes the next active unit with nonzero cost, and once the unit list
        // is exhausted the remaining handlers are hidden. DebugCards is filled in the same order,
        // so its index i matches debug handler i.
        for (int i = 0; i < DebugCardHandlers.Count; i++)
        {
            unitData unit = getNextAvailableCard();
            CardHandler cardHandler = DebugCardHandlers[i];
            if (unit != null) cardHandler.Initialise(GlobalAppData.instance.unitsDictionary[unit.uniqueID]);
            else cardHandler.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Energy is only read while the match is running or in overtime; Player is assigned only by
    /// SetupForPlayer.
    /// </summary>
    void Update()
    {
        if(!GameIsRunning)
        {
            return;
        }

        foreach (var handler in CardHandlers)
        {
            handler.SetOverlayFillByEnergyAmount(Player.CurrentEnergyPoints);
        }
    }

    private bool GameIsRunning
    {
        get
        {
            return (Level.Instance.CurrentGameState == GameState.Running || Level.Instance.CurrentGameState == GameState.Overtime);
        }
    }

    #region AllCards
    /// <summary>
    /// Rebuilt on every access from the units flagged active, in data order.
    /// </summary>
    private List<string> AllPossibleCards 
    {
        get
        {
            List<unitData> allActiveUnits = GlobalAppData.instance.units.FindAll(x => x.bActive == true);
            List<string> allActiveUnitDataIds = new List<string>();
            allActiveUnits.ForEach(x => allActiveUnitDataIds.Add(x.uniqueID));
            return allActiveUnitDataIds;
        }
    }
    public List<CardHandler> DebugCardHandlers;
    private int debugUnitCounter = -1;
    private List<string> DebugCards = new List<string>();

    /// <summary>
    /// Advances the shared counter and recurses past inactive or zero-cost entries. Each call
    /// consumes at least one entry, and the method returns null once the counter passes the end of
    /// the unit list.
    /// </summary>
    private unitData getNextAvailableCard()
    {
        debugUnitCounter += 1;
        Debug.Log("debugUnitCounter: " + debugUnitCounter);
        if(debugUnitCounter >= GlobalAppData.instance.units.Count)
        {
            Debug.Log("not more Units in Game: " + debugUnitCounter);
            return null;
        }
        var unit = GlobalAppData.instance.units[debugUnitCounter];
        if (unit.bActive && unit.cost != 0)
        {
            DebugCards.Add(unit.uniqueID);
            Debug.Log("Added: " + unit.uniqueID);
            return unit;
        }
        Debug.Log("not active or cost == 0");
        return getNextAvailableCard();
    }

    public void InitNewCardCycle()
    {
        //set a shuffled copy of the player's deck to a cardCycle
        PlayerHandCycle = GenerateRandomCardCycle(PlayerDeck, DeckSize);
        SelectedCards = new List<string>();
        UpdateCardHandlers();
    }
    public void CreateCardCycleOfAllActiveUnits()
    {
        // Draws every active unit, so the cycle is a full shuffle rather than a subset of the
        // deck.
        PlayerHandCycle = GenerateRandomCardCycle(AllPossibleCards.ToArray(), AllPossibleCards.Count);
        SelectedCards = new List<string>();
        UpdateCardHandlers();
    }
    #endregion
    /// <summary>
    /// Draws without replacement: each pass picks a random remaining index (the int upper bound of
    /// Random.Range is exclusive), moves that card out and shrinks the pool. The result is deckSize
    /// picks in random order. If deckSize exceeds the card count the pool empties and indexing
    /// throws.
    /// </summary>
    private List<string> GenerateRandomCardCycle(string[] cardsToShuffle, int deckSize)
    {
        List<string> tempList = new List<string>(cardsToShuffle);

        List<String> newList = new List<string>();

        //Randomly pull cards out of available cards (until deckSize cards are pulled out)
        int indexToRemove;
        for (int newListSize = deckSize; newListSize > 0; --newListSize)
        {
            indexToRemove = UnityEngine.Random.Range(0, tempList.Count);
            newList.Add(tempList[indexToRemove]);
            tempList.RemoveAt(indexToRemove);
        }

        return newList;
    }

    void SetupForPlayer()
    {
        Player = Level.Instance.GetPlayerForSlot(GameManager.Instance.PlayerFaction);
    }

    /// <summary>
    /// Reinitialises every hand slot from the first N cycle entries and the preview from entry N.
    /// IngameCardHandlers, when present, needs at least as many entries as CardHandlers.
    /// </summary>
    void UpdateCardHandlers()
    {
        for (int i = 0; i < CardHandlers.Count; i++)
        {

            var handler = CardHandlers[i];
            handler.Initialise(GlobalAppData.instance.unitsDictionary[PlayerHandCycle[i]]);

            IngameCardHandler inGameHandler = null;

            if (IngameCardHandlers != null)
            {
                inGameHandler = IngameCardHandlers[i];
                inGameHandler.UpdateForCard(GlobalAppData.instance.unitsDictionary[PlayerHandCycle[i]]);
            }
        }

        var previewCardPos = PlayerHandSize;
        PreviewCardHandler.Initialise(GlobalAppData.instance.unitsDictionary[PlayerHandCycle[previewCardPos]]);

        if(PreviewIngameCardHandler != null)
            PreviewIngameCardHandler.UpdateForCard(GlobalAppData.instance.unitsDictionary[PlayerHandCycle[previewCardPos]]);
    }

    #region CardEventHanldingCallAfterSuccessfulPlay

    /// <summary>
    /// Ignored while a drag is in progress; otherwise the clicked card toggles and Level is told to
    /// select or clear that card.
    /// </summary>
    public void CardClicked(int selectedCardPos)
    {
        if (CardDragHandler.Instance.IsCurrentlyDragging)
        {
            return;
        }
        var isNowSelected = UpdateSelectForCardAtPos(selectedCardPos);

        if (isNowSelected)
        {
            Level.Instance.SelectCardForLocalPlayer(PlayerHandCycle[selectedCardPos]);
        }
        else
        {
            Level.Instance.DeselectCardForLocalPlayer();
        }
    }

    public void DebugCardClicked(int selectedCardPos)
    {
        Level.Instance.SelectCardForLocalPlayer(DebugCards[selectedCardPos]);
    }

    /// <summary>
    /// For the clicked index the new state is the inverse of its current one, and every other card
    /// becomes unselected. With card 2 selected, clicking 2 deselects everything and returns false;
    /// clicking 1 selects 1, deselects 2 and returns true.
    /// </summary>
    private bool UpdateSelectForCardAtPos(int selectedCardPos)
    {
        bool isNowSelected = true;
        for (int i = 0; i < CardHandlers.Count; i++)
        {
            var handler = CardHandlers[i];

            var newState = (i == selectedCardPos && handler.CurrentSelectState != (i == selectedCardPos));
            if (i == selectedCardPos)
            {
                isNowSelected = newState;
            }
            handler.SetSelectState(newState);
        }

        SelectedCards.Clear();

        if(isNowSelected)
            SelectedCards.Add(PlayerHandCycle[selectedCardPos]);

        return isNowSelected;


    }

    private void DeselectAllCards()
    {
        for (int i = 0; i < CardHandlers.Count; i++)
        {
            var handler = CardHandlers[i];
            handler.SetSelectState(false);
        }
    }

    /// <summary>
    /// FindIndex returns the first match, or -1 when the id is not in the cycle, which makes the
    /// indexing in UseUpCardAtPos throw.
    /// </summary>
    private void UseUpCardWithId(string selectedCardId)
    {
        var selectedCardPos = PlayerHandCycle.FindIndex(x => x == selectedCardId);
        UseUpCardAtPos(selectedCardPos);
    }

    /// <summary>
    /// With four hand slots and cycle A B C D E F G H, playing B (position 1) appends B and copies
    /// the preview E into position 1. Removing the old preview entry leaves A E C D F G H B, with F
    /// as the new preview.
    /// </summary>
    private void UseUpCardAtPos(int selectedCardPos)
    {
        AppendSelectedCardToEndOfCylce(selectedCardPos);

        MovePreviewCardToSelectedPos(selectedCardPos);

        UpdateCardHandlers();
    }

    private void AppendSelectedCardToEndOfCylce(int selectedCardPos)
    {
        PlayerHandCycle.Add(PlayerHandCycle[selectedCardPos]);
    }

    /// <summary>
    /// Must run after the append; the preview index is N no matter how long the list has grown.
    /// </summary>
    private void MovePreviewCardToSelectedPos(int selectedCardPos)
    {
        var previewCardPos = PlayerHandSize;
        PlayerHandCycle[selectedCardPos] = PlayerHandCycle[previewCardPos];
        PlayerHandCycle.RemoveAt(previewCardPos);
    }

    #endregion


    #region CardEventHanldingCallAfterSuccessfulPlay

    /// <summary>
    /// Starts only when no drag is running. It registers the card's object with the drag handler,
    /// asks Level to create the unit in hand and records the card as the selection.
    /// </summary>
    public void CardDragged(int pos)
    {
        if(CardDragHandler.Instance.IsCurrentlyDragging)
        {
            return;
        }
        InputHandler.Instance.SetDragging(true);

        var handler = CardHandlers[pos];
        CardDragHandler.Instance.RegisterDragCardObj(handler.gameObject, DragDistanceType.Long);

        CreateEntityInHandForCardPos(pos);
    }

    private void CreateEntityInHandForCardPos(int selectedCardPos)
    {
        Level.Instance.AddEntityForPlayerInHand(PlayerHandCycle[selectedCardPos], GameManager.Instance.PlayerFaction);

        SelectedCards.Clear();
        SelectedCards.Add(PlayerHandCycle[selectedCardPos]);
    }

    public void DebugCardDragged(int pos)
    {
        if (CardDragHandler.Instance.IsCurrentlyDragging)
        {
            return;
        }
        InputHandler.Instance.SetDragging(true);

        var handler = DebugCardHandlers[pos];
        CardDragHandler.Instance.RegisterDragCardObj(handler.gameObject, DragDistanceType.Long);

        CreateDebugEntityInHandForCardPos(pos);
    }

    /// <summary>
    /// Unlike the normal drag path, this leaves SelectedCards unchanged, so a later successful play
    /// rotates whichever card was last selected, if any.
    /// </summary>
    private void CreateDebugEntityInHandForCardPos(int selectedCardPos)
    {
        Level.Instance.AddEntityForPlayerInHand(DebugCards[selectedCardPos], GameManager.Instance.PlayerFaction);
    }

    #endregion

    #region CardPlayResults

    /// <summary>
    /// Does nothing without a selection; otherwise the selected card is cycled out and all hand
    /// cards are shown as deselected.
    /// </summary>
    private void HandleCardsPlayed()
    {
        if (SelectedCards.Count == 0)
        {
            return;
        }

        UseUpCardWithId(SelectedCards[0]);
        DeselectAllCards();
    }

    /// <summary>
    /// Clears the selection without touching the cycle, so the hand stays as it was.
    /// </summary>
    private void HandleCardsUnableToPlay()
    {
        SelectedCards.Clear();
        DeselectAllCards();
    }

    #endregion


}
