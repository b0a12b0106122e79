/*
 * Shows the store's cards and crates from StoreData requested through GlobalAppData. The data
 * callback caches the data and calls PopulateCardScroller. That method clears both containers,
 * spawns one StoreCardHandler per item wired to PurchaseCard or PurchaseCrate, and hides the
 * loading overlay half a second later. Purchases check soft currency first and cover the screen
 * with the UIManager overlay until the server replies.
 */
using UnityEngine;

public class StoreScreenHandler : ScreenHandlerBase
{
    /// <summary>
    /// Null until the first successful store response; OnScreenActivate only rebuilds the lists
    /// once it is set.
    /// </summary>
    private StoreData data;

    [SerializeField]
    private GameObject content;

    [SerializeField]
    private GameObject loadingOverlay;

    [SerializeField]
    private Transform cardStoreContent;
    [SerializeField]
    private Transform chestStoreContent;

    [SerializeField]
    private StoreCardHandler UnitCardPrefab;

    public override void Initialise() {
        base.Initialise();

        //Start Loading Overlay
        loadingOverlay.SetActive(true);

        GlobalAppData.instance.RequestStoreData(this.StoreDataCallback);
    }

    public override void OnScreenActivate() {
        base.OnScreenActivate();

        // Start loading overlay.
        loadingOverlay.SetActive(true);

        // Needs to update data, in case player status has changed, e.g. has not bought card previously.
        // Before the store data has arrived, its callback fills the scroller.
        if (data != null)
            PopulateCardScroller();
    }

    /// <summary>
    /// On failure nothing is cached and the loading overlay shown by Initialise stays visible.
    /// </summary>
    private void StoreDataCallback(bool bSuccess, StoreData data) {
        if (bSuccess) {
            this.data = data;
            PopulateCardScroller();
            // Loading overlay is disabled after card initialisation completes.
        } else {
            Debug.LogWarning("ERROR GETTING STORE INFO");
        }
    }

    private void PopulateCardScroller() {
        

        int count = cardStoreContent.childCount;

        if (count > 0) {
            // Removes every existing item before rebuilding, so repeated calls do not duplicate
            // entries.
            for (int i = count - 1; i >= 0; i--) {
                Destroy(cardStoreContent.GetChild(i).gameObject);
            }
        }

        count = chestStoreContent.childCount;

        if (count > 0) {
            for (int i = count - 1; i >= 0; i--) {
                Destroy(chestStoreContent.GetChild(i).gameObject);
            }
        }

        foreach (StoreCardData card in data.cards)
        {
            StoreCardHandler cardInstance = Instantiate(UnitCardPrefab);
            cardInstance.Initialise(card, this.PurchaseCard);
            // Passing false keeps the prefab's local position, rotation and scale under the
            // container.
            cardInstance.gameObject.transform.SetParent(cardStoreContent, false);
        }

        foreach (StoreCrateData crate in data.crates) {
            StoreCardHandler crateInstance = Instantiate(UnitCardPrefab);
            crateInstance.Initialise(crate, this.PurchaseCrate);
            crateInstance.gameObject.transform.SetParent(chestStoreContent, false);
        }

        // Invoke finds ShowUI by its name string, so renaming that method means changing this
        // string too.
        Invoke("ShowUI", 0.5f);
    }

    private void ShowUI() {
        loadingOverlay.SetActive(false);
    }

    private void PurchaseCard(StoreCardData storeItem) {
        // With too little soft currency only a warning is logged; no overlay or server request
        // happens.
        if (GlobalAppData.instance.playerProfile.softCurrency >= storeItem.cost) {
            //Start Loading Overlay
            UIManager.instance.ToggleScreenOverlay(true);

            GlobalAppData.instance.PurchaseStoreCard(storeItem, this.CardPurchaseCallback);
        } else {
            Debug.LogWarning("ATTEMPTING TO PURCHASE CARD WITHOUT HAVING ENOUGH SC");
        }
    }

    private void PurchaseCrate(StoreCrateData crate) {
        if (GlobalAppData.instance.playerProfile.softCurrency >= crate.cost) {
            //Start Loading Overlay
            UIManager.instance.ToggleScreenOverlay(true);

            GlobalAppData.instance.PurchaseStoreCrate(crate, this.CratePurchaseCallback);
        } else {
            Debug.LogWarning("TRYING TO PURCHASE CRATE WITHOUT HAVING ENOUGH SC");
        }
    }

    /// <summary>
    /// A null result means the crate purchase failed; otherwise the lucky box display runs, and
    /// LuckBoxDisplayCallback then reinitialises the deck screen.
    /// </summary>
    private void CratePurchaseCallback(luckyBoxData data) {
        UIManager.instance.ToggleScreenOverlay(false);
        if (data == null) {
            Debug.LogWarning("ERROR PURCHASING CRATE");
        } else {
            UIManager.instance.ShowLuckyBox(data, this.LuckBoxDisplayCallback);
        }
        
    }

    private void LuckBoxDisplayCallback() {
        Debug.Log("END OF LUCKY BOX DISPLAY");
        UIManager.instance.ReInitialiseDeckScreen();
    }

    /// <summary>
    /// On success the returned StoreData replaces the cache, the deck screen is reinitialised and
    /// both lists are rebuilt.
    /// </summary>
    private void CardPurchaseCallback(bool bSuccess, StoreData data) {
        UIManager.instance.ToggleScreenOverlay(false);
        if (bSuccess) {
            this.data = data;
            UIManager.instance.ReInitialiseDeckScreen();
            PopulateCardScroller();
        } else {
            Debug.Log("PURCHASE FAILED");
        }
    }
}
