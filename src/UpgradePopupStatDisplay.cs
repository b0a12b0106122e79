using UnityEngine;
using UnityEngine.UI;

public class UpgradePopupStatDisplay : MonoBehaviour {

    private const float interval = 0.05f;

    [SerializeField]
    private Text labelTF;
    [SerializeField]
    private Text MainValueTF;
    [SerializeField]
    private Text differenceTF;

    float oldValue;
    float newValue;
    float lerp;

    /// <summary>
    /// A newValue of zero hides the row. Equal old and new values show the old value with no
    /// difference and no animation.
    /// </summary>
    public void Initialise(string name, float oldValue, float newValue)
    {
        this.oldValue = oldValue;
        this.newValue = newValue;

        // check if the new value is 0
        // this means we should switch off this stat display as there is no benefit
        // to the upgrade
        if(newValue == 0.0f)
        {
            gameObject.SetActive(false);
            return;
        }
        else
        {
            // else just make sure the control is on
            gameObject.SetActive(true);
        }

        labelTF.text = name;
        MainValueTF.text = oldValue.ToString();
        differenceTF.text = string.Empty;

        if(oldValue!= newValue)
        {
            MainValueTF.text = oldValue.ToString();
            float difference = newValue - oldValue;
            differenceTF.text = "+" + difference.ToString();
            // After a one-second delay the main value moves from old to new in 0.05 steps. For
            // example, 10 to 14 shows "+4", and the value reads 12 halfway through.
            InvokeRepeating("UpdateValues", 1.0f, interval);
        }

    }

    public void UpdateValues()
    {
        lerp += interval;
        MainValueTF.text = Mathf.Lerp(oldValue, newValue, lerp).ToString();

        if(lerp>= 1.0f)
        {
            // Reset so a later animation starts from the old value.
            lerp = 0.0f;
            CancelInvoke("UpdateValues");
        }
    }
}
