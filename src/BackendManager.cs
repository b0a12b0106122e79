/*
 * Connects the game to its backend through BackendAPIWrapper and offers request methods that
 * report their results through callbacks. On Start the component survives scene loads, initializes
 * the API, waits one second, logs in with a custom-ID request, and loads the profile into
 * GlobalAppData, setting the static Authenticated and ProfileIsReady flags along the way. Most
 * remote methods build a request, pass success and error lambdas to the wrapper, and on error log
 * and hand the callback null or false. Other methods build ladder, news, store, chest and
 * achievement data locally and call back at once, while UpgradeCard and PurchaseStoreCard change
 * the shared profile first and undo the change if saving fails.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Zaltavik;

using GooglePlayGames;
using GooglePlayGames.BasicApi;

public class BackendManager : MonoBehaviour {
    /// <summary>
    /// Set to true as soon as the custom-ID login succeeds, before the profile has been fetched, so
    /// it alone does not mean GlobalAppData holds a profile.
    /// </summary>
    public static bool Authenticated { get; private set; }
    /// <summary>
    /// Becomes true only after login succeeds and GetUserData returns a non-null profile; a login
    /// error leaves both flags false.
    /// </summary>
    public static bool ProfileIsReady { get; private set; }

    static Action<string> LogOut = null, LogError = null;
    static Action<bool, ProfileData> LogUser = null;
    /// <summary>
    /// Runs as a coroutine. The object is kept across scene loads and the API is initialized before
    /// the one-second wait, so Login always runs after initialization.
    /// </summary>
    IEnumerator Start()
    {
        DontDestroyOnLoad(this.gameObject);
        InitializeAPI();
        yield return new WaitForSeconds(1);
        Login();

    }

    void InitializeAPI()
    {
        BackendAPIWrapper.Initialize();
    }

    /// <summary>
    /// Starts the login chain: a successful login sets Authenticated, then requests the profile and
    /// stores it in GlobalAppData before raising ProfileIsReady. A failed login or profile fetch is
    /// only logged, and nothing retries it.
    /// </summary>
    void Login()
    {
        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest();
 
        BackendAPIWrapper.LoginWithCustomID(request,
            result =>
            {
                LogUtil.Info(result);
                Authenticated = true;
                GetUserData((bool success, ProfileData profile) =>
                {
                    if (success)
                    {
                        // The profile is stored before the flag is raised, so code that polls
                        // ProfileIsReady finds playerProfile already assigned.
                        GlobalAppData.instance.playerProfile = profile;
                        ProfileIsReady = true;
                    }
                });
            },
            error =>
            {
                LogUtil.Error(error);
            });
    }

    void SocialLogin()
    {

    }

    /// <summary>
    /// Reads the access token from the Play Games platform and only logs whether it was obtained;
    /// nothing else receives the token.
    /// </summary>
    void GetAccessToken()
    {
        string accessToken = PlayGamesPlatform.Instance.GetAccessToken();
        if (!string.IsNullOrEmpty(accessToken))
        {
            Debug.Log("[SSLog] accessToken is " + accessToken);
        }
        else
        {
            Debug.Log("[SSLog] can't get the access token.");
        }
    }

    /// <summary>
    /// Called once Play Games authentication has succeeded. It requests a server auth code and, in
    /// that callback, whatever the status, goes on to read the access token.
    /// </summary>
    void OnAuthenticated()
    {
        PlayGamesPlatform.Instance.GetServerAuthCode(
            (CommonStatusCodes status, string code) =>
            {
                Debug.Log("[SSLog] Getting access token after GetServerAuthCode. Status: " + status + " code: " + code);
                GetAccessToken();
            });
    }

    /// <summary>
    /// Configures and activates the Play Games platform, then either goes straight to
    /// OnAuthenticated when the local user is already signed in, or authenticates first and
    /// continues only on success. A failed authentication is only logged.
    /// </summary>
    void GoogleLogin()
    {
        Debug.Log("[SSLog] Initialize GooglePlayPlatform");
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .WithPermissionRationale("GET_ACCOUNTS")
            .Build();
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();
        Debug.Log("[SSLog] Finished initializing GooglePlayPlatform");

        if (Social.localUser.authenticated)
        {
            Debug.Log("[SSLog] Already Authenticated");
            OnAuthenticated();
        }
        else
        {
            PlayGamesPlatform.Instance.Authenticate((bool success) =>
            {
                Debug.Log("[SSLog] Authenticate result:" + success);
                if (success)
                {
                    OnAuthenticated();
                }
            });
        }
    }

    /// <summary>
    /// Reports success only when the response carries a non-null userData. On a failed request the
    /// callback receives false and null, so callers must check the flag before using the profile.
    /// </summary>
    public void GetUserData(Action<bool,ProfileData> callback)
    {
        GetUserDataRequest request = new GetUserDataRequest();

        BackendAPIWrapper.GetUserData(request,
            result =>
            {
                bool success = false;
                if(result.userData != null)
                {
                    success = true;
                }
                callback(success,result.userData);
            },
            error =>
            {
                LogUtil.Error(error);
                callback(false, null);
            });
    }

    /// <summary>
    /// Serializes the whole profile into a dictionary with GameDataLoader.ObjectToDictionary and
    /// sends it as one update. The callback only reports whether the request succeeded. UpgradeCard
    /// and PurchaseStoreCard depend on that flag to keep or undo their local changes.
    /// </summary>
    public void UpdateUserData(ProfileData userData, Action<bool> callback)
    {
        Debug.Log("UPDATE USER WITH ARENA LEVEL: " + userData.arenaLevel);
        Dictionary<string, object> data = GameDataLoader.ObjectToDictionary(userData);
        UpdateUserDataRequest request = new UpdateUserDataRequest();
        request.userData = data;
        BackendAPIWrapper.UpdateUserData(request,
            result =>
            {
                Debug.Log(result);
                callback(true);
            },
            error =>
            {
                LogUtil.Error(error);
                callback(false);
            });
    }
    
    /// <summary>
    /// Sends the match type, gauge value and arena level to the backend. The callback gets the
    /// server's result data, or null when the request fails, so callers must check for null.
    /// </summary>
    public void CollectLuckyBox(MatchType eMatchType, int lbGauge, int arenaLevel, Action<CollectLuckyBoxResultData> callback)
    {
        CollectLuckyBoxRequest request = new CollectLuckyBoxRequest();
        request.eMatchType = eMatchType;
        request.lbGauge = lbGauge;
        request.arenaLevel = arenaLevel;

        BackendAPIWrapper.CollectLuckyBox(request, 
            result => { callback(result.resultData); },
            error =>
            {
                LogUtil.Error(error);
                callback(null);               
            });

    }

    /// <summary>
    /// Sends the slot, box id and both cost values. The callback gets the server's result data, or
    /// null on error.
    /// </summary>
    public void OpenLuckyBox(LuckyBox.SlotType slotType, string idBox, int costSC, int costHC, Action<OpenLuckyBoxResultData> callback)
    {
        OpenLuckyBoxRequest request = new OpenLuckyBoxRequest();
        request.slotType = slotType;
        request.idBox = idBox;
        request.costSC = costSC;
        request.costHC = costHC;

        BackendAPIWrapper.OpenLuckyBox(request,
            result => { callback(result.resultData); },
            error =>
                {
                    LogUtil.Error(error);
                    callback(null);
                });

    }

    /// <summary>
    /// Asks the backend for the lucky box status and passes the returned data on, or null on error.
    /// </summary>
    public void GetLuckyBoxStatus(Action<LuckyBox.LuckyBoxStatus> callback)
    {
        GetLuckyBoxStatusRequest request = new GetLuckyBoxStatusRequest();

        BackendAPIWrapper.GetLuckyBoxStatus(request,
            result =>
            {
                callback(result.resultData);
            },
            error =>
            {
                LogUtil.Error(error);
                callback(null);               
            });

    }

    public void PostMatchResult(MatchResultType matchResult, int myTrophies, int enemyTrophies, int destroyedTowers, Action<PostMatchResultResult> callback)
    {
        PostMatchResultRequest request = new PostMatchResultRequest();
        // The match result enum is sent as its integer value, so the backend depends on the enum's
        // member order.
        request.win = (int)matchResult;
        request.myTrophies = myTrophies;
        request.enemyTrophies = enemyTrophies;
        request.destroyedTowers = destroyedTowers;

        // Unlike the lucky box methods, the callback receives the whole response object, or null
        // on error.
        BackendAPIWrapper.PostMatchResult(request,
            result => { callback(result); },
            error => 
            {
                LogUtil.Error(error); 
                callback(null); 
            });
        
    }

    /// <summary>
    /// The callback takes no arguments and runs on both success and error, so callers can continue
    /// but cannot tell whether the score was posted.
    /// </summary>
    public void PostLeaderboardScore(int trophies, Action callback)
    {
        PostLeaderboardScoreRequest request = new PostLeaderboardScoreRequest();
        request.trophies = trophies;

        BackendAPIWrapper.PostLeaderboardScore(request,
            result => 
            {
                callback();
            },
            error =>
            { 
                LogUtil.Error(error);
                callback();
            });
    }


    /// <summary>
    /// Whenever the server returns a ladder, its name and prize list are replaced with locally
    /// built values before the callback sees them. A null ladder is passed on as is, and a failed
    /// request also gives the callback null.
    /// </summary>
    public void GetLeaderboard(Action<LadderInfo> callback)
    {
        GetLeaderboardRequest request = new GetLeaderboardRequest();

        BackendAPIWrapper.GetLeaderboard(request,
            result =>
            {
                if (result.ladder != null)
                {
                    result.ladder.name = "Alpha Season";
                    // Each prize covers a position range with maxPos as the lower bound and minPos
                    // as the upper bound. For example, p1 pays 500 of its item to positions 1
                    // through 9, and p2 pays 100 to positions 10 through 99.
                    LadderPrizeInfo p0 = new LadderPrizeInfo();
                    p0.maxPos = 0;
                    p0.minPos = 0;
                    p0.itemID = "coins_card";
                    p0.amount = 1000;

					LadderPrizeInfo p1 = new LadderPrizeInfo();
					p1.maxPos = 1;
					p1.minPos = 9;
					p1.itemID = "coins_card";
					p1.amount = 500;
					
					LadderPrizeInfo p2 = new LadderPrizeInfo();
					p2.maxPos = 10;
					p2.minPos = 99;
					p2.itemID = "coins_card";
					p2.amount = 100;
					
                    // A new list replaces any prizes the server sent, so only these three entries
                    // reach the callback.
                    result.ladder.prizes = new List<LadderPrizeInfo>();
                    result.ladder.prizes.Add(p0);
                    result.ladder.prizes.Add(p1);
                    result.ladder.prizes.Add(p2);

                }
                callback(result.ladder);
            },
            error => 
            {
                LogUtil.Error(error); 
                callback(null);
            });
    }

    /// <summary>
    /// The success lambda takes no result. On error nothing is logged and the callback is never
    /// invoked, so a caller waiting on it gets no signal.
    /// </summary>
    public void PostHeartbeat(Action callback)
    {
        PostHeartbeatRequest request = new PostHeartbeatRequest();
        BackendAPIWrapper.PostHeartbeat(request, () => { callback(); }, error => { });
    }


    /// <summary>
    /// Builds the ladder entirely locally and always returns true. The season end is set 28 hours
    /// after the current local time, and the third of five entries is flagged as the player.
    /// </summary>
    public bool RequestLadderInfo(out LadderInfo info)
    {
        LadderInfo ladder = new LadderInfo();
        ladder.endTime = DateTime.Now.AddHours(28);
        ladder.bEnded = false;

        LadderEntry entry0 = new LadderEntry();
        entry0.username = "ALEXANDER";
        entry0.position = 1;
        entry0.trophies = 123;
        entry0.bIsPlayer = false;

        LadderEntry entry1 = new LadderEntry();
        entry1.username = "BORIS";
        entry1.position = 2;
        entry1.trophies = 119;
        entry1.bIsPlayer = false;

        LadderEntry entry2 = new LadderEntry();
        entry2.username = "CHRISTOPHER";
        entry2.position = 3;
        entry2.trophies = 117;
        entry2.bIsPlayer = true;

        LadderEntry entry3 = new LadderEntry();
        entry3.username = "DONALD";
        entry3.position = 4;
        entry3.trophies = 1113;
        entry3.bIsPlayer = false;

        LadderEntry entry4 = new LadderEntry();
        entry4.username = "EVAN";
        entry4.position = 5;
        entry4.trophies = 109;
        entry4.bIsPlayer = false;

        // Uses the same position-range layout as in GetLeaderboard, with different item ids and
        // amounts.
        LadderPrizeInfo p0 = new LadderPrizeInfo();
        p0.maxPos = 0;
        p0.minPos = 0;
        p0.itemID = "Chest_icon";
        p0.amount = 1;

        LadderPrizeInfo p1 = new LadderPrizeInfo();
        p1.maxPos = 1;
        p1.minPos = 9;
        p1.itemID = "coins_card";
        p1.amount = 10000;


        LadderPrizeInfo p2 = new LadderPrizeInfo();
        p2.maxPos = 10;
        p2.minPos = 99;
        p2.itemID = "coins_card";
        p2.amount = 100;


        ladder.name = "BRONZE LADDER";
        ladder.leaderboard = new List<LadderEntry>();
        ladder.leaderboard.Add(entry0);
        ladder.leaderboard.Add(entry1);
        ladder.leaderboard.Add(entry2);
        ladder.leaderboard.Add(entry3);
        ladder.leaderboard.Add(entry4);

        ladder.prizes = new List<LadderPrizeInfo>();
        ladder.prizes.Add(p0);
        ladder.prizes.Add(p1);
        ladder.prizes.Add(p2);
        info = ladder;

        return true;
    }

    /// <summary>
    /// Returns a single locally built news item and always reports true.
    /// </summary>
    public bool RequestNews(out List<NewsItem> list)
    {
        List<NewsItem> newsItems = new List<NewsItem>();

        NewsItem item0 = new NewsItem();
        item0.header = "Version 0.2 – Warzone Alpha Version";
        item0.body = "- Conquest Mode: Different Map Layout, Updated targeting and Energy collection with captured buildings \r\n \r\n- UI: New Ingame indicators, smoother animations, tons of new feedback elements \r\n \r\n- Store: Randomly generated set of cards are now available \r\n \r\n- Loot System: Free Box, Daily Box Counter, Battle Box are now running \r\n \r\n- Singleplayer: Three different enemies per Arena Tier, Updated AI \r\n \r\n- Multiplayer: Random function for game mode and improved netcode \r\n \r\n- Leaderboard: Weekly rewards for the top players including reset to 1000 Medals \r\n \r\n- New Strike: Artillery Barrage - Does for 10s damage over an area on Ground Units \r\n \r\n- New Strike: Rocket Strike - A barrage of unguided missiles that damage everything in the area \r\n \r\n- New Strike: Orbital Strike – Three massive laser beams hit the strongest units in the target area \r\n \r\n- New Unit: Commando Tank  –  Tank without weapons that buffs all units in his vicinity \r\n \r\n- New Unit: Explosive Drone – Small drone that targets buildings and explodes \r\n \r\n- New Building: Laser Tower - Strong laser that increase it damage the longer it stays on target \r\n \r\n- Updated Unit: Artillery – Longer range, but needs to unfold to shoot";

        newsItems.Add(item0);

        list = newsItems;
        return true;
    }

    /// <summary>
    /// Applies an upgrade to the shared profile immediately, then saves the whole profile. If the
    /// save fails it reverses each change. For example, with 12 cards owned, a card cost of 10, 500
    /// soft currency and a cost of 400, the level goes up by one, owned drops to 2, currency drops
    /// to 100 and xp gains the reward, and all of these are restored if UpdateUserData reports
    /// false.
    /// </summary>
    public void UpgradeCard(string id, Action<bool, UpgradeInformation> callback)
    {
        UpgradeInformation upg = GlobalAppData.instance.GetUpgradeInfo(id, -1);

        // Both checks must pass. Either shortfall calls back false with the upgrade info and
        // leaves the profile untouched.
        if (upg.cardInfo.owned >= upg.upgInfo.cardCost)
        {
            if (GlobalAppData.instance.playerProfile.softCurrency >= upg.upgInfo.scCost)
            {

                // The upgrade info was read before these changes, so the reversal below uses the
                // same cost and reward values that were applied here.
                GlobalAppData.instance.playerProfile.cardCollection[id].level++;
                GlobalAppData.instance.playerProfile.cardCollection[id].owned -= upg.upgInfo.cardCost;

                GlobalAppData.instance.playerProfile.softCurrency -= upg.upgInfo.scCost;

                GlobalAppData.instance.playerProfile.xp += upg.upgInfo.xpReward;

                UpdateUserData(GlobalAppData.instance.playerProfile, 
                    (bool b) =>
                    {
                        if (b)
                        {
                           if(callback != null)
                                callback(true, upg);
                        }
                        else
                        {
                            Debug.LogWarning("UPGRADE SAVE FAILED");
                            GlobalAppData.instance.playerProfile.cardCollection[id].level--;
                            GlobalAppData.instance.playerProfile.cardCollection[id].owned += upg.upgInfo.cardCost;
                            GlobalAppData.instance.playerProfile.softCurrency += upg.upgInfo.scCost;
                            GlobalAppData.instance.playerProfile.xp -= upg.upgInfo.xpReward;
                            if (callback != null)
                                callback(false, upg);
                        }

                    });


            }
            else
            {
                if (callback != null)
                    callback(false, upg);
            }
        }
        else
        {
            if (callback != null)
                callback(false, upg);
        }

    }

    /// <summary>
    /// Calls back synchronously with fixed values. The chest unlocks six hours from the current
    /// local time and is marked not ready.
    /// </summary>
    public void RequestFreeChestData(Action<bool, FreeChestData> callback)
    {
        FreeChestData data = new FreeChestData();
        data.unlockTime = DateTime.Now.AddHours(6);
        data.bChestReady = false;
        data.chestsCollectedToday = 2;
        data.towersDestroyed = 4;
        data.bCanClaimBattleChest = true;
        if(callback != null)
            callback(true, data);
    }

    /// <summary>
    /// Builds store data locally from the schedule and store tables and calls back with success at
    /// once.
    /// </summary>
    public void RequestStoreData(Action<bool, StoreData> callback)
    {
        StoreData fakeData = DEBUG_CreatFakeStoreData();
        if (callback != null)
            callback(true, fakeData);
    }

    /// <summary>
    /// Picks the first schedule entry whose start day matches today's day of week (Sunday is 0) and
    /// whose start hour is at or before the current hour. For example, Wednesday at 14:00 matches
    /// the first entry with startDay 3 and startHour up to 14, so the order of the list decides
    /// ties. With no match the bundle is 1.
    /// </summary>
    int getStoreBundleID()
    {
        DateTime now = DateTime.Now;
        GlobalAppData appData = GlobalAppData.instance;
        int day = (int)now.DayOfWeek;
        int hour = now.Hour;

        storeScheduleConfig sConfig = appData.storeScheduleConfigData.Find(x => ((x.startDay == day) && (x.startHour <= hour)));
        if (sConfig != null)
            return sConfig.bundleID;
        return 1;
    }

    List<boxStore> getBoxStore(int bundleID)
    {
        GlobalAppData appData = GlobalAppData.instance;
        return appData.boxStoreData.FindAll(x => x.bundleID == bundleID);

    }

    /// <summary>
    /// Keeps only card entries that match both the bundle and the player's current arena level.
    /// </summary>
    List<cardStore> getCardStore(int bundleID)
    {
        GlobalAppData gApp = GlobalAppData.instance;
        return gApp.cardStoreData.FindAll(x => ((x.bundleID == bundleID) && (x.arena == gApp.getArenaLevel())));
    }

    /// <summary>
    /// Crate entries are fixed, with only the current arena appended to their ids; for arena 3 the
    /// first id becomes "lbi_07_3". Cards come from the scheduled card table.
    /// </summary>
    StoreData DEBUG_CreatFakeStoreData()
    {
        GlobalAppData appData = GlobalAppData.instance;
        StoreData data = new StoreData();
        int bundleID = getStoreBundleID();
        List<boxStore> boxes = getBoxStore(bundleID);
        List<cardStore> cards = getCardStore(bundleID);

        int i = 0;
        int arena = GlobalAppData.instance.getArenaLevel();
        StoreCrateData c0 = new StoreCrateData();
        c0.id = "lbi_07_" + arena;
        c0.iconId = "battalion_box";
        c0.cost = 2100;

        StoreCrateData c1 = new StoreCrateData();
        c1.id = "lbi_06_" + arena;
        c1.iconId = "regiment_box";
        c1.cost = 3200;

        StoreCrateData c2 = new StoreCrateData();
        c2.id = "lbi_08_" + arena;
        c2.iconId = "division_box";
        c2.cost = 16000;

        data.crates = new List<StoreCrateData>();
        data.crates.Add(c0);
        data.crates.Add(c1);
        data.crates.Add(c2);

        i = 0;
        data.cards = new List<StoreCardData>();
        // Only the first three matching cards are offered, in table order. Fewer matches give a
        // shorter list, and none gives an empty one.
        foreach (cardStore card in cards)
        {
            if (i >= 3)
                break;
            StoreCardData cd = new StoreCardData();
            cd.id = card.unitDataID;
            cd.cost = card.priceSC;
            data.cards.Add(cd);
            ++i;
        }

        return data;
    }

    /// <summary>
    /// The store data is rebuilt before the purchase and returned in every callback. Currency is
    /// deducted and the card is added or incremented locally, then the profile is saved. If the
    /// save fails, both changes are undone.
    /// </summary>
    public void PurchaseStoreCard(StoreCardData card, Action<bool,StoreData> callback)
    {
        StoreData data = DEBUG_CreatFakeStoreData();
        if (GlobalAppData.instance.playerProfile.softCurrency >= card.cost)
        {
            GlobalAppData.instance.playerProfile.softCurrency -= card.cost;
            // The flag is kept so a failed save can undo correctly: it decrements an existing
            // card, or removes an entry that this purchase created.
            bool bOwned = GlobalAppData.instance.playerProfile.cardCollection.ContainsKey(card.id);
            if (bOwned)
            {
                GlobalAppData.instance.playerProfile.cardCollection[card.id].owned += 1;
            }
            else
            {
                CardCollectionInfo info = new CardCollectionInfo();
                info.uniqueID = card.id;
                info.owned = 1;
                info.level = 1;
                GlobalAppData.instance.playerProfile.cardCollection.Add(info.uniqueID, info);
            }


            UpdateUserData(GlobalAppData.instance.playerProfile, 
                (bool b)=>
                {
                    if (b)
                    {
                        // The header display is changed only after the save succeeds, so a failed
                        // purchase never alters the shown currency.
                        UIManager.instance.UpdateHeaderSC(-card.cost);
                        if (callback != null)
                            callback(true, data);
                    }
                    else
                    {
                        Debug.LogWarning("STORE CARD PURCHASE SAVE FAILED");
                        GlobalAppData.instance.playerProfile.softCurrency += card.cost;
                        if (bOwned)
                            GlobalAppData.instance.playerProfile.cardCollection[card.id].owned -= 1;
                        else
                            GlobalAppData.instance.playerProfile.cardCollection.Remove(card.id);
                        if (callback != null)
                            callback(false, data);
                    }
                });

            
        }
        else
        {
            if (callback != null)
                callback(false, data);
        }
    }

    /// <summary>
    /// Calls back synchronously with two locally built achievements.
    /// </summary>
    public void RequestAchievementData(Action<List<AchievementData>> callback)
    {
        AchievementData data0 = new AchievementData();
        data0.name = "WINNER OF MATCHES";
        data0.iconID = "ac_01_1";
        data0.description = "Win 10 matches";
        data0.level = 1;

        AchievementData data1 = new AchievementData();
        data1.name = "COLLECTOR";
        data1.iconID = "ac_01_2";
        data1.description = "Collect 20 cards";
        data1.level = 2;

        List<AchievementData> achievements = new List<AchievementData>();

        achievements.Add(data0);
        achievements.Add(data1);

        if (callback != null)
            callback(achievements);
    }
}
