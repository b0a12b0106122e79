/*
 * Plays a loot box reveal one card at a time: coins, then gems, then each unit card, and finally
 * Complete hides the overlay and fires the callback. Initialise sets counter to -1, and the
 * sequence starts only when ShowCoins is called. Each reveal triggers the box and card animators,
 * shows the text field after 1.5 s, and schedules DestroyOpenCard after 5 s. DestroyOpenCard
 * clears the card and uses counter to Invoke the next step 0.8 s later. OnClick lets the player
 * shorten the current wait.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LuckyBoxLootDisplayHandler : MonoBehaviour
{

    Action callback;
    Action uiCallback;

    luckyBoxData data;

    [SerializeField]
    GameObject[] luckyBoxPrefabs;

    [SerializeField]
    Animator boxAnimator;

    [SerializeField]
    Animator cardAnimator;

    [SerializeField]
    Material CardFrontMaterial;

    [SerializeField]
    GameObject UIOverlay;

    [SerializeField]
    GameObject UIItemField;

    [SerializeField]
    Text boxNameTF;

    [SerializeField]
    Text nameTF;

    [SerializeField]
    Text amountTF;

    [SerializeField]
    AudioSource normalCardSound;

    [SerializeField]
    AudioSource rareCardSound;

    [SerializeField]
    Text bonusTF;

    [SerializeField]
    CardUpgradeDisplay upgradeData;

    /// <summary>
    /// Is -1 while the coin card is due or showing; afterwards it holds the index of the next unit
    /// card to reveal.
    /// </summary>
    int counter;
    Animator luckyBoxAnimator;

    public void Initialise(luckyBoxData data, Action callback)
    {
        this.data = data;
        this.callback = callback;

        ActivateLuckyBox(data.luckyBoxName);
        
        UIOverlay.SetActive(true);
        UIItemField.gameObject.SetActive(false);

        Sprite icon = GlobalAppData.instance.GetUnitIcon("coins_card");
        // The coin texture is loaded up front so the first card shows coins.
        CardFrontMaterial.SetTexture("_MainTex", icon.texture);

        // The box title comes from the localisation entry named after the box plus "_name".
        boxNameTF.text = GlobalAppData.instance.GetLocalisationForID(data.luckyBoxName + "_name").localisedString;

        counter = -1;
    }

    void ActivateLuckyBox(string id)
    {
        // Only the prefab whose object name equals id is enabled and its Animator kept; if none
        // match, luckyBoxAnimator keeps its previous value.
        foreach (GameObject box in luckyBoxPrefabs)
        {
            if (string.Compare(id, box.name) == 0)
            {
                box.SetActive(true);

                luckyBoxAnimator = box.GetComponent<Animator>();
                Debug.Log( luckyBoxAnimator.gameObject.name);
            }
            else
            {
                box.SetActive(false);
            }
        }
    }

    public void ShowCoins()
    {
        // With no coins, the coin card is skipped: the gems come next if any, else the cards from
        // index 0, else Complete.
        if (data.sc == 0)
        {
            counter = 0;
            if (data.hc > 0)
            {
                ShowGems();
            }
            else if (data.cards == null || data.cards.Length == 0)
            {
                Complete();
            }
            else
            {
                ShowUnit();
            }
        }
        else
        {
            // For example, bonusRate 0.25 gives "+25% BONUS"; zero or less leaves the text empty.
            bonusTF.text = data.bonusRate > 0 ? "+" + (data.bonusRate * 100).ToString() + "% BONUS" : string.Empty;

            normalCardSound.Play();

            cardAnimator.SetTrigger("box_card_go");
            luckyBoxAnimator.SetTrigger("lucky_box_go");

            nameTF.text = "Coins";
            amountTF.text = "+" + data.sc.ToString();

            Invoke("showUnitField", 1.5f);

            upgradeData.gameObject.SetActive(false);

            Invoke("showUnitField", 1.5f);
            Invoke("DestroyOpenCard", 5f);
        }
    }

    public void ShowGems()
    {
        Sprite icon = GlobalAppData.instance.GetUnitIcon("gems_card");
        CardFrontMaterial.SetTexture("_MainTex", icon.texture);

        

        this.normalCardSound.Play();

        cardAnimator.SetTrigger("box_card_go");
        luckyBoxAnimator.SetTrigger("lucky_box_go");

        nameTF.text = "Credits";
        amountTF.text = "+" + data.hc.ToString();

        upgradeData.gameObject.SetActive(false);

        Invoke("showUnitField", 1.5f);
        Invoke("DestroyOpenCard", 5f);
    }

    void ShowUnit()
    {
        // Drops any other queued ShowUnit so the counter advances once per reveal.
        CancelInvoke("ShowUnit");

        Sprite icon = null;
        if(data.cards.Length > counter)
        {
            icon = GlobalAppData.instance.GetUnitIcon(data.cards[counter].id);
            if (icon != null)
            {
                CardFrontMaterial.SetTexture("_MainTex", icon.texture);
                nameTF.text = GlobalAppData.instance.unitsDictionary[data.cards[counter].id].name;
                amountTF.text = "+" + data.cards[counter].amount.ToString();

                upgradeData.gameObject.SetActive(true);
                upgradeData.Initialise(data.cards[counter].id);

                Invoke("showUnitField", 1.5f);

                // Rarity 0 plays the normal sound and any other value the rare one; the same
                // rarity goes to the card animator.
                if (GlobalAppData.instance.unitsDictionary[data.cards[counter].id].rarity == 0)
                {
                    normalCardSound.Play();
                }
                else
                {
                    rareCardSound.Play();
                }
            }
            else
            {
                Debug.LogWarning("NO ICON FOR ID : " + data.cards[counter].id);
            }
        }
        else
        {
            Debug.LogWarning("Array index is out of range:" +counter);
        }

        cardAnimator.SetInteger("rarityTrigger", GlobalAppData.instance.unitsDictionary[data.cards[counter].id].rarity);

        // Advancing after the reveal makes counter the index of the next card, which
        // DestroyOpenCard compares with the card count.
        counter++;

        cardAnimator.SetTrigger("box_card_go");
        luckyBoxAnimator.SetTrigger("lucky_box_go");

        Invoke("DestroyOpenCard", 5f);
    }

    void showUnitField()
    {
        UIItemField.gameObject.SetActive(true);
    }

    void DestroyOpenCard()
    {
        amountTF.text = string.Empty;
        nameTF.text = string.Empty;
        UIItemField.gameObject.SetActive(false);

        cardAnimator.SetTrigger("box_card_die");

        bonusTF.text = string.Empty;

        // Picks the next step from counter. For example, with coins, gems and two cards, counter
        // goes from -1 to 0 here and ShowGems runs. Next, ShowUnit shows cards 0 and 1 as counter
        // rises to 2, and at 2 Complete runs.
        if (counter == -1)
        {
            counter = 0;

            string invokeFunction = string.Empty;
            if (data.hc > 0)
            {
                invokeFunction = "ShowGems";
            }
            else if (data.cards == null || data.cards.Length == 0)
            {
                invokeFunction = "Complete";
            }
            else
            {
                invokeFunction = "ShowUnit";
            }

            Invoke(invokeFunction, 0.8f);
        }
        else if(data.cards == null || data.cards.Length == 0)
        {
            Invoke("Complete", 0.8f);
        }
        else if (counter < data.cards.Length)
        {
            Invoke("ShowUnit", 0.8f);
        }
        else
        {
            Invoke("Complete", 0.8f);
        }
    }

    /// <summary>
    /// Closes the overlay and calls the callback if one was given.
    /// </summary>
    void Complete()
    {
        UIOverlay.SetActive(false);

        if (callback != null)
        {
            callback();
        }
    }

    public void OnClick()
    {
        // Skipping while the card is shown removes it at once. The cancel comes after the call and
        // only hits the earlier timed removal, since DestroyOpenCard schedules only other methods.
        if (cardAnimator.GetCurrentAnimatorStateInfo(0).IsName("box_card_ani_02"))
        {
            DestroyOpenCard();
            CancelInvoke("DestroyOpenCard");
        }
        if (cardAnimator.GetCurrentAnimatorStateInfo(0).IsName("idle") && counter < data.cards.Length)
        {
            Debug.LogWarning("was idle cant skip");
        }
        if (cardAnimator.GetCurrentAnimatorStateInfo(0).IsName("box_card_ani_03"))
        {
            Debug.LogWarning("destroying cant skip");
        }

        // During the fly-in, the animation jumps ahead and the text field appears after 0.1 s
        // instead of 1.5 s.
        if (cardAnimator.GetCurrentAnimatorStateInfo(0).IsName("box_card_go"))
        {
            CancelInvoke("showUnitField");
            cardAnimator.SetTrigger("box_card_now");
            Invoke("showUnitField", 0.1f);
        }
    }
}
