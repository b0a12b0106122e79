using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One handler serves either a store card or a crate, and each Initialise sets only its own data
/// and callback.
/// </summary>
public class StoreCardHandler : MonoBehaviour
{
	// attached store card data
	StoreCardData data;
	StoreCrateData crateData;
	System.Action<StoreCardData> callback;
	System.Action<StoreCrateData> crateCallback;
	
	// control references
	[SerializeField]
	private Button button;
	[SerializeField]
	private GameObject costDisplay;
	[SerializeField]
	private Text costTF;
	[SerializeField]
	private Image iconHolder;
	[SerializeField]
	private CardUpgradeDisplay upgradeDisplay;
	[SerializeField]
	private Text priceTF;

	/// <summary>
	/// Throws KeyNotFoundException if data.id is missing from unitsDictionary. The button is
	/// enabled only when soft currency covers the store price.
	/// </summary>
	public void Initialise(StoreCardData data, System.Action<StoreCardData> callback)
	{
		this.data = data;
		this.callback = callback;

		//look up the card data
		unitData info = GlobalAppData.instance.unitsDictionary[data.id];
		iconHolder.gameObject.SetActive(true);
        iconHolder.sprite = GlobalAppData.instance.GetUnitIcon(info.uniqueID);
        //card info
		costTF.text = info.cost.ToString();
		// The unit's cost badge appears only for a positive cost; priceTF holds the store price.
		costDisplay.gameObject.SetActive(info.cost > 0);
		//store info
		priceTF.text = data.cost.ToString();

        // Upgrade progress is shown only for cards the player already owns.
        if (GlobalAppData.instance.playerProfile.cardCollection.ContainsKey(info.uniqueID))
        {
            if (upgradeDisplay != null)
                upgradeDisplay.Initialise(info.uniqueID);
        }
        else
        {
            // we don;t have this card yet - DISABLE the upgrade detail as we only want to display actual sales
            if(upgradeDisplay != null)
                upgradeDisplay.gameObject.SetActive(false);
        }

        // check player funds to see if the store card is buyable
        button.interactable = GlobalAppData.instance.playerProfile.softCurrency >= data.cost;
    }


	public void Initialise(StoreCrateData data, System.Action<StoreCrateData> callback)
	{
		crateData = data;
		crateCallback = callback;

		//look up the card data
		iconHolder.gameObject.SetActive(true);
        iconHolder.sprite = GlobalAppData.instance.GetUnitIcon(data.iconId);
		//card info
		priceTF.text = data.cost.ToString();
		costDisplay.gameObject.SetActive(false);

		if(upgradeDisplay != null)
			upgradeDisplay.gameObject.SetActive(false);

		//check player funds to see if ther store card is buyable
        button.interactable = GlobalAppData.instance.playerProfile.softCurrency >= data.cost;
	}
	
	/// <summary>
	/// Invokes whichever callbacks have been set, so a handler initialised both ways fires both.
	/// </summary>
	public void OnClick()
	{
		if(callback != null)
		    callback(data);
		if(crateCallback != null)
			crateCallback(crateData);
	}

}
