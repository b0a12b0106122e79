/*
 * Animates a level-up. After a one-second delay, a repeating tick fills a bar and counts cards
 * toward cardsNeeded, then shows the new level and runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradePopupLevelDisplay : MonoBehaviour {

    private const float interval = 0.05f;

    // UI Component references
    [SerializeField]
    private Text levelTF;
    [SerializeField]
    private Image cardsNeededFillBar;
    [SerializeField]
    private Text cardsNeededTF;

    int level;          // the new level the unit is
    int cardsNeeded;    // cards neeed for level up
    float Lerp = 0.0f;   // the current lerp amount from 0 - 1
    System.Action callback;

    public void Initialise(int newLevel, int cardsNeeded, System.Action callback)
    {
        this.level = newLevel;
        this.cardsNeeded = cardsNeeded;
        this.callback = callback;

        // Shows the previous level until the fill finishes.
        levelTF.text = "LEVEL : " + (level-1);

        InvokeRepeating("UpdateDetails", 1.0f, interval);
    }

    void UpdateDetails()
    {
        // Each 0.05 s tick adds 0.05, so about 20 ticks fill the bar. With cardsNeeded 10, Lerp
        // 0.25 shows "2 / 10".
        Lerp += interval;

        float current = Mathf.Floor(cardsNeeded * Lerp);

        cardsNeededTF.text = current.ToString() + " / " + cardsNeeded.ToString();
        cardsNeededFillBar.fillAmount = Lerp;

        if(Lerp >= 1.0f)
        {
            CancelInvoke("UpdateDetails");
            levelTF.text = "LEVEL : " + level;

            // The reset lets a later Initialise start again from zero.
            Lerp = 0.0f;
            if(callback != null)
                callback();
        }
    }

}
