using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

//MONO BEHAVIOUR FOR THE MAIN MENU SCENE
public class UIManager : MonoBehaviour
{
    public static UIManager instance;

    // Loading screen overlay, 'on-top' of all other elements.
    [SerializeField]
    private GameObject loadingOverlay;

    [SerializeField]
    private MenuScreenScrollManager screenNavigationManager;

    //References to our menu screens
    [SerializeField]
    private ScreenHandlerBase[] screens;

    [SerializeField]
    private HeaderHandler headerInstance;

    //The references to the footer
    [SerializeField]
    private GameObject footer;

    /// <summary>
    /// The first instance wins; later copies keep running but are never reachable through instance.
    /// </summary>
    private void Awake() {
        if (instance == null) {
            instance = this;
        }
    }

    // Use this for initialization
    IEnumerator Start() {
        // DELAY - needed to let backend manager fetch data.
        yield return new WaitForSeconds(0.1f);

        //Set the player current hand to what they have equipped
        GlobalAppData.instance.playerProfile.currentHand = GlobalAppData.instance.activeDeckIndex;

        //Initialise the header instance (gets all data from the server)
        headerInstance.Initialise();

        //Start Loading Overlay
        ToggleScreenOverlay(true);

        bool done = false;

        // Wait until after logging in and getting user data from server to check for lucky boxes...
        yield return StartCoroutine(this.CheckForLuckyBox(
            delegate (luckyBoxData box) {
                if (box != null)
                {
                    ShowLuckyBox(box, delegate () {
                        // When a box is shown, screens are initialised by
                        // LuckyBoxItemDisplayCallback and again by InitialiseScreens below.
                        done = true;
                        this.LuckyBoxItemDisplayCallback();
                    });
                } else
                {
                    done = true;
                }
            }
        ));
        yield return new WaitUntil(() => done == true);

        yield return StartCoroutine(GetLuckyBoxStatus());


        //Initialise the screens with the initial data and start their queries
        //WITH THE SERVER
        InitialiseScreens();

        ////Start the loading portion of the game
        ToggleScreenOverlay(false);

        yield return null;
    }

    private IEnumerator CheckForLuckyBox(System.Action<luckyBoxData> callback)
    {
        GlobalAppData gApp = GlobalAppData.instance;

        // Is there a lucky box?
        if (gApp.DEBUG_ListMatchReward.Count > 0)
        {
            // Create an object to store box data, and also hook into samples back-end (BackendManager).
            BackendManager server = gApp.GetBackendManager();


            // Get previous match type - assume all 
            MatchType eMatchType = MatchType.SinglePlayer;
            // Only the first pending reward decides the match type; anything but MultiPlayer is
            // treated as single player.
            if (gApp.DEBUG_ListMatchReward[0] == MatchType.MultiPlayer)
            {
                eMatchType = MatchType.MultiPlayer;
            }

            // Perform cloud request to get a random lucky box id...
            server.CollectLuckyBox(eMatchType, gApp.luckyBoxStatus.GetAvailableLootBoxAmount(), gApp.getArenaLevel(),
                delegate (CollectLuckyBoxResultData collectResult) {

                    // CloudRequest to collect a random box has completed...
                    if (collectResult != null && collectResult.item != null)
                    {
                        // Keep handle to result data object.
                        CollectLuckyBoxResultData.Box boxResult = collectResult.item;

                        // Keep track of player's arena level.
                        int arenaLevel = gApp.getArenaLevel();

                        // boxID for 'presently' available lucky box...
                        string boxID = boxResult.boxID;

                        // Call BackendManager to get 'card drops' from opening of the box...
                        OpenLuckyBox(server, LuckyBox.SlotType.Loot, boxID, 0, 0, callback);

                    } else
                    {
                        // The server has no available boxes for reward...
                        callback(null);
                    }

                }
            );

        }
        else
        {
            callback(null);
        }

        yield return null;
    }

    //Show the lucky box and load all scriptable objects after 
    public void ShowLuckyBox(luckyBoxData luckyBox, System.Action callback)
    {
        // Only one pending callback is kept; showing a second box before the first ends replaces
        // it.
        this.luckyBoxCallback = callback;

        //Enable our little display of all the cards the player has earned and hide the screens first after
        ToggleScreenOverlay(false);
        HideUI(false, true);


        // Header currency is credited locally for display before the profile is refetched from the
        // server.
        headerInstance.AddSC(luckyBox.sc);
        headerInstance.AddHC(luckyBox.hc);

        luckyBoxDisplay.gameObject.SetActive(true);

        //initialise the display 
        luckyBoxDisplay.Initialise(luckyBox, this.EndOfLuckyBox);
    }

    public IEnumerator GetLuckyBoxStatus()
    {
        BackendManager server = GlobalAppData.instance.GetBackendManager();

        bool done = false;
        server.GetLuckyBoxStatus(
            delegate(LuckyBox.LuckyBoxStatus result) {
                if (result != null) {
                    GlobalAppData.instance.luckyBoxStatus = result;
                } 
                // done is set even on a null result so the coroutine never waits forever; the old
                // status is kept then.
                done = true;
            }
        );
        yield return new WaitUntil(() => done == true);
    }

    // NOTE: Opening a lucky box requires currency updates before callback.
    public void OpenLuckyBox(BackendManager server, LuckyBox.SlotType slotType, string boxID, int costSC, int costHC, 
        System.Action<luckyBoxData> callback
   )
    {
        // Callback order on success: open box, refetch profile, refresh lucky box status, then
        // hand the built data to the caller.
        server.OpenLuckyBox(slotType, boxID, costSC, costHC,
            delegate (OpenLuckyBoxResultData openResult) {

                if (openResult == null)
                {
                    // Warn about failure - to open the box.
                    Debug.LogError("[SSLog] OpenLuckyBox has failed.");

                    callback(null);

                    return;
                }

                luckyBoxData lbData = new luckyBoxData();
                lbData.hc = openResult.hc;
                lbData.sc = openResult.sc;
                lbData.luckyBoxName = openResult.name;
                lbData.bonusRate = openResult.bonusRate;

                // Awkward conversion from List of key-value pair to array; to mimic existing LuckyBox.cs behaviour.
                List<luckyBoxCardInfo> cards = new List<luckyBoxCardInfo>();
                
                // Flattens drops from all keys into one array; e.g. keys with 2 and 3 cards give a
                // 5-entry array.
                foreach (KeyValuePair<string, List<luckyBoxCardInfo>> cardDrop in openResult.cardDrops)
                {
                    cards.AddRange(cardDrop.Value);
                }

                lbData.cards = new luckyBoxCardInfo[cards.Count];
                int index = 0;
                foreach (luckyBoxCardInfo entry in cards)
                {
                    lbData.cards[index] = entry;
                    index++;
                }

                // Obtain updated player profile (currency - they used d-f for purchasing the box/spinning).
                server.GetUserData (
                    delegate(bool success, ProfileData profile) {

                        GlobalAppData gApp = GlobalAppData.instance;

                        if (success)
                        {
                            gApp.playerProfile = profile;

                            // Clear reward list (remove existing lucky box - reward > use > replenish).
                            gApp.DEBUG_ListMatchReward.Clear();
                        }

                        // To update counters - on completion of card.
                        gApp.RequestLuckyBoxStatusData(
                            delegate (bool successLuckyBox, LuckyBox.LuckyBoxStatus lbStatus) {
                                // The callback fires even if the status request fails.
                                callback(lbData);
                            }
                        );
                    }
                );
            }
        );
    }

    public void HideUI(bool bHideHeader = false, bool bHideFooter = false)
    {
        // Hiding always removes the screen scroller; the flags only cover header and footer.
        screenNavigationManager.gameObject.SetActive(false);
        headerInstance.gameObject.SetActive(!bHideHeader);
        footer.SetActive(!bHideFooter);
    }

    public void EnableUI() {
        screenNavigationManager.gameObject.SetActive(true);
        headerInstance.gameObject.SetActive(true);
        footer.SetActive(true);
    }

    //Some callbacks
    private void EndOfLuckyBox()
    {
        luckyBoxDisplay.gameObject.SetActive(false);
        EnableUI();

        // Cleared after invoking so the same callback never runs twice.
        if (luckyBoxCallback != null) {
            luckyBoxCallback();
            luckyBoxCallback = null;
        }
    }

    private void LuckyBoxItemDisplayCallback() {
        Debug.Log("END OF LUCKY BOX DISPLAY");
        this.InitialiseScreens();

    }

    //Our main starting point for the UI itself
    private void InitialiseScreens()
    {
        //Initialise the initial data of the screens and connect them to the server if needed
        foreach (ScreenHandlerBase screen in this.screens)
        {
            screen.Initialise();
        }
        screenNavigationManager.InitialiseFooterButton();
    }

    public void ReinitialiseScreen(int index)
    {
        foreach (ScreenHandlerBase screen in this.screens)
        {
            // Only the first screen with a matching Index is reactivated.
            if (screen.Index == index)
            {
                screen.OnScreenActivate();
                return;
            }
        }
    }

    public void ReInitialiseDeckScreen() {
        foreach (ScreenHandlerBase screen in this.screens) {
            // Every deck screen is fully reinitialised, not just reactivated.
            if (screen is DeckScreenHandler) {
                screen.Initialise();
            }
        }
    }

    //These are callbacks from STORE SCREEN
    public void UpdateHeaderXP(int newXP)
    {
        this.headerInstance.AddXP(newXP);
    }

    public void UpdateHeaderSC(int sc)
    {
        this.headerInstance.AddSC(sc);
    }

    public void UpdateHeaderHC(int hc)
    {
        this.headerInstance.AddHC(hc);
    }

    //Call back from Footer to navigate screen
    public void OnButtonPressed(int index)
    {
        screenNavigationManager.OnNavigationButtonPressed(index);
    }

    public void ToggleScreenOverlay(bool bActive)
    {
        loadingOverlay.gameObject.SetActive(bActive);
    }

    //Called from Global App Data
    //For all forms of popups
    public void ShowPopup(PopupData data)
    {
        popupManager.AddPopup(data);
    }


    [SerializeField]
    private LuckyBoxLootDisplayHandler luckyBoxDisplay;
    private Action luckyBoxCallback;

    //For all component popups
    [SerializeField]
    private PopupManager popupManager;
}
