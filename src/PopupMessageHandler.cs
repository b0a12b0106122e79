/*
 * Copies a popup's header and body text into its two text fields.
 */
using UnityEngine;
using UnityEngine.UI;


public class PopupMessageHandler : MonoBehaviour {

    [SerializeField]
    private Text headerTF;
    [SerializeField]
    private Text bodyTF;
	
    public void Initialise(PopupData data)
    {
        headerTF.text = data.headerText;
        bodyTF.text = data.bodyText;
    }

}
