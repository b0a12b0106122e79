/*
 * Runs the chest panel. Initialise shows the battle box timer and asks global app data for lucky
 * box status. The status callback then sets the free chest button, the random chest counter and
 * the battle box gauge. Opening a chest goes through the UI manager, which shows the reward and
 * then runs a local callback that refreshes the deck screen and the status. A free chest less than
 * five minutes away schedules a delayed status request, and OnDestroy cancels any pending Invoke
 * so none runs on a destroyed object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class LootCrateDisplayHandler : MonoBehaviour
{
    // free chest
    [SerializeField]
    private Text freeChestTimeRemainingTF;
    [SerializeField]
    private Button freeChestButton;
    [SerializeField]
    private GameObject freeChestAnim;

    // random box
    [SerializeField]
    private Text chestCounterTF;

    // battle box
    [SerializeField]
    private BattleChestBlockHandler[] battleChestCounters;
    [SerializeField]
    private Button battleChestButton;
    [SerializeField]
    private GameObject battleChestAnim;
    [SerializeField]
    private GameObject battleChestBar;
    [SerializeField]
    private GameObject battleChestTimeRemainingTF;

    public void Initialise()
    {
        EnableBattleBoxTimer(true);
        CheckFreeChest();
    }

    /// <summary>
    /// The gauge bar and the timer text are shown one at a time: true shows the timer and hides the
    /// bar. Either reference may be left unassigned.
    /// </summary>
    void EnableBattleBoxTimer(bool bEnable)
    {
        if ((bool)battleChestBar)
            battleChestBar.SetActive(!bEnable);

        if ((bool)battleChestTimeRemainingTF)
            battleChestTimeRemainingTF.SetActive(bEnable);
    }

    void CheckFreeChest()
    {
        GlobalAppData.instance.RequestLuckyBoxStatusData(ChestDataCallback);
    }

    /// <summary>
    /// Days are ignored: 1 day 2 hours reads "2 HOURS 0 MINUTES", 90 seconds reads "1 MINUTES", and
    /// 45 seconds reads "&lt;1 MINUTE". The three branches cover every case.
    /// </summary>
    string MakeTimeString(TimeSpan span)
    {
        string str = string.Empty;
        if (span.Hours > 0)
        {
            str = span.Hours + " HOURS " + span.Minutes + " MINUTES";
        }
        else if (span.Minutes >= 1)
        {
            str = span.Minutes + " MINUTES";
        }
        else if (span.Minutes < 1)
        {
            str = "<1 MINUTE";
        }
        return str;
    }

    void ReloadBattleBoxControl(LuckyBox.LuckyBoxStatus chestData)
    {
        int availableBattleBoxes = chestData.GetCollectableBattleBoxAmount();
        // The gauge counts as full when it equals its max. The timer shows only when no box can be
        // collected and the gauge is not full; in every other case the gauge is shown.
        bool bIsWaitingForNextBox = chestData.GetBattleBoxGauge() == chestData.GetMaxBattleBoxGauge();
        if (availableBattleBoxes == 0 && !bIsWaitingForNextBox)
        {
            // show timer
            EnableBattleBoxTimer(true);
            int nextBoxTime = chestData.GetRemainingTimeForNextBattleBox();
            TimeSpan nextBoxRemainingDays = TimeSpan.FromSeconds(nextBoxTime);
            // The timer reference is a GameObject, so its Text is fetched here. If it has no Text,
            // the label is left as it was.
            Text battleChestTimeRemainingText = battleChestTimeRemainingTF.GetComponent<Text>();
            if ((bool)battleChestTimeRemainingText)
            {
                string timeRemainingString = MakeTimeString(nextBoxRemainingDays);
                battleChestTimeRemainingText.text = timeRemainingString;
            }
        }
        else
        {
            // enable gauge
            EnableBattleBoxTimer(false);
        }

        UpdateBattleChestDisplay(chestData);
    }

    void ChestDataCallback(bool bSuccess, LuckyBox.LuckyBoxStatus chestData)
    {

        if (bSuccess)
        {
            // FREE CHEST TIMER
            int freeChests = chestData.GetAvailableFreeBoxAmount();
            if (freeChests > 0)
            {
                freeChestButton.interactable = true;
                freeChestTimeRemainingTF.text = "FREE CHEST READY";
                freeChestAnim.gameObject.SetActive(true);
            }
            else
            {
                freeChestButton.interactable = false;
                int timeTilNextFree = chestData.GetRemainingTimeForNextFreeBox();
                TimeSpan freeCoolDownRemaining = TimeSpan.FromSeconds(timeTilNextFree);
                string freeCooldownString = MakeTimeString(freeCoolDownRemaining);
                freeChestTimeRemainingTF.text = freeCooldownString;
                freeChestAnim.gameObject.SetActive(false);
                // A recheck is scheduled only under five minutes. With 3 min 20 s left, Minutes is
                // 3, so the call comes after (3+1)*60 = 240 seconds, 40 s after the cooldown ends;
                // the extra minute covers the seconds that Minutes drops.
                if (freeCoolDownRemaining.Days + freeCoolDownRemaining.Hours == 0 && freeCoolDownRemaining.Minutes < 5)
                {
                    Invoke("OnFreeChestTimerComplete", (freeCoolDownRemaining.Minutes + 1) * 60.0f);
                }
            }

            // RANDOM CHEST TIMER
            playerLevelConfig config = GlobalAppData.instance.GetPlayerLevelInfo();
            int timeTilNextRandom = chestData.GetRemainingTimeForNextLootBox();
            TimeSpan randomChestCooldownRemaining = TimeSpan.FromSeconds(timeTilNextRandom);
            string randomChestCooldownString = MakeTimeString(randomChestCooldownRemaining);
            // With 2 available and 3 chests per day, the counter reads "2 / 3". With none
            // available, it shows the time until the next box.
            if (chestData.GetAvailableLootBoxAmount() > 0)
            {
                chestCounterTF.text = chestData.GetAvailableLootBoxAmount().ToString() + " / " + config.chestsPerDay.ToString();
            }
            else
            {
                chestCounterTF.text = randomChestCooldownString;
            }

            // BATTLE CHEST TIMER

            ReloadBattleBoxControl(chestData);
        }
        else
        {

        }
    }

    void OnDestroy()
    {
        Debug.Log("DESTROYING THE LOOT CRATE DISPLAY AND CANCELLING THE INVOKE");
        CancelInvoke();
    }

    void OnFreeChestTimerComplete()
    {
        // Waits half a second more, then asks for fresh status.
        Invoke("CheckFreeChest", 0.5f);
    }

    void UpdateBattleChestDisplay(LuckyBox.LuckyBoxStatus chestData)
    {

        int gauge = chestData.GetBattleBoxGauge();
        int maxGauge = chestData.GetMaxBattleBoxGauge();
        // Counters at index maxGauge or above are hidden. Each counter gets true while its index
        // is below gauge: with gauge 2 and max 3, counters 0 and 1 get true, and counter 2 is
        // visible with false.
        for (int i = 0; i < battleChestCounters.Length; i++)
        {
            battleChestCounters[i].gameObject.SetActive(i < maxGauge);
            battleChestCounters[i].Initialise(i < gauge);
        }

        // The chest can be claimed only once the gauge reaches its max.
        battleChestButton.interactable = (gauge >= maxGauge);
        battleChestAnim.SetActive(gauge >= maxGauge);
    }

    public void OnBattleChestClick()
    {
        // The box id ends with the arena level; at arena level 3 it is "lbi_02_3".
        OpenLuckyBox(LuckyBox.SlotType.Battle, "lbi_02_" + GlobalAppData.instance.getArenaLevel(), 0, 0, BattleChestCallback);
    }

    void BattleChestCallback()
    {
        Debug.Log("BATTLE CHEST CALLBACK");
        battleChestButton.interactable = false;
        battleChestAnim.SetActive(false);
        for (int i = 0; i < battleChestCounters.Length; i++)
        {
            battleChestCounters[i].gameObject.SetActive(false);
        }
        // Reloads from the status cached in global app data, not from a new request.
        ReloadBattleBoxControl(GlobalAppData.instance.luckyBoxStatus);
        UIManager.instance.ReInitialiseDeckScreen();
    }

    public void OnFreeChestClick()
    {
        OpenLuckyBox(LuckyBox.SlotType.Free, "lbi_01_1", 0, 0, FreeChestCallback);
    }

    void OpenLuckyBox(LuckyBox.SlotType type, string id, int costSC, int costHC, Action callback)
    {
        // Ask the server to get the Lucky Box, do not pass the callback to the server
        BackendManager backendMan = GlobalAppData.instance.GetBackendManager();
        UIManager uiMan = UIManager.instance;
        // The caller's callback runs only if the server returned box data, and only after the box
        // display ends. A null result leaves the panel unchanged.
        uiMan.OpenLuckyBox(backendMan, type, id, costSC, costHC, (luckyBoxData boxData) =>
        {
            if (boxData != null)
            {
                uiMan.ShowLuckyBox(boxData, () =>
                {
                    if (callback != null)
                        callback();
                });
            }
        });
    }

    void FreeChestCallback()
    {
        UIManager.instance.ReInitialiseDeckScreen();
        CheckFreeChest();
    }
}
