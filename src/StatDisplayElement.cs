/*
 * Shows a stat value as text and hides the element when the value is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatDisplayElement : MonoBehaviour {

    [SerializeField]
    private Text valueTF;

    public void Initialise(float val)
    {
        gameObject.SetActive(val > 0);
        valueTF.text = val.ToString();
    }
    
}
