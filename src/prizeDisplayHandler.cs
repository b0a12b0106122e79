/*
 * Fills a prize row with an item icon, the amount as "x" and a number, and a one-based position
 * range. With maxPos 0 and minPos 2 it reads "1 - 3"; when the two are equal it shows a single
 * number.
 */
using UnityEngine;
using UnityEngine.UI;

public class prizeDisplayHandler : MonoBehaviour {

    // control references
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Text amountTF;
    [SerializeField]
    private Text positionTF;


    public void Initialise(LadderPrizeInfo info)
    {
        // play with image
        icon.sprite = GlobalAppData.instance.GetUnitIcon(info.itemID);
        amountTF.text = "x" + info.amount.ToString();
        positionTF.text = info.maxPos==info.minPos?(info.maxPos+1).ToString():(info.maxPos+1).ToString()+" - "+(info.minPos+1).ToString();
    }
	
}
