/*
 * Drives a running game through a GameHost (clicks, keys, typed text, timed waits and a text dump
 * from Show) and checks both the menu's visible text and the backend's JSON state file on disk.
 * NewPlayerInMenu fills the folder and device fields, or a test sets them itself. Restart,
 * StatePath, State and Edit all read those fields, so one of the two must come first. A typical
 * test edits the stored state the way an operator would, restarts so the game reloads it, and then
 * compares the screen, the stored JSON and the client's in-memory Profile.
 */
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

// Jobs 3 to 13: the menu ("IntroScene"), and the backend's box and ladder rules they rest on.
public class MenuTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so these two fields belong to one test only;
    /// Restart reuses both so the same stored player is found again.
    /// </summary>
    private string folder;
    private string device;

    // A new player through the tutorial into the menu.
    private GameHost NewPlayerInMenu()
    {
        // Each call gets an empty state folder, so the backend holds no player from another test.
        folder = TestGame.NewStateFolder();
        // A random id in "N" form (32 hex digits, no hyphens) makes the backend see a device it
        // has never met.
        device = Guid.NewGuid().ToString("N");
        GameHost host = TestGame.StartInMenu(folder, device);
        host.Wait(1);
        return host;
    }

    // The same player starting the game again: splash, then the menu.
    private GameHost Restart()
    {
        GameHost host = TestGame.Start(folder, device);
        host.Wait(3);
        // Space is pressed only after the 3-second wait, so it reaches the splash that Start shows
        // rather than an earlier screen.
        host.Key(KeyCode.Space);
        host.Wait(1);
        return host;
    }

    /// <summary>
    /// Valid only once folder is set.
    /// </summary>
    private string StatePath => Path.Combine(folder, "backend.json");

    // The backend's stored state (strings kept as written), and a change to it, as the backend's operators would make.
    private JObject State()
    {
        // Without DateParseHandling.None, Json.NET would turn ISO strings such as freeBoxTimer or
        // the season end into DateTime tokens, and Edit would write them back in a different form.
        return JsonConvert.DeserializeObject<JObject>(File.ReadAllText(StatePath), new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
    }

    private JObject Player(JObject state)
    {
        // Takes the first entry under "players", which in a fresh folder is the test's only
        // player; callers that empty "players" stop using it afterwards, because First would then
        // be null.
        return (JObject)((JProperty)state["players"].First).Value;
    }

    // The backend reads its file again when the file's time changes; two writes may share a clock tick, so the time is moved on.
    private void Edit(Action<JObject> change)
    {
        JObject state = State();
        change(state);
        // The old time is read before the write so the new time can be set relative to it. For
        // example, if the file was stamped 12:00:00 and is rewritten within the same tick, it is
        // stamped 12:00:01 instead, so the backend sees a change.
        DateTime written = File.GetLastWriteTimeUtc(StatePath);
        File.WriteAllText(StatePath, state.ToString());
        File.SetLastWriteTimeUtc(StatePath, written.AddSeconds(1));
    }

    /// <summary>
    /// The client's in-memory profile, as opposed to State(), which reads the backend's file.
    /// </summary>
    private static ProfileData Profile => GlobalAppData.instance.playerProfile;

    /// <summary>
    /// A card id missing from the collection counts as 0 owned, so a first purchase is measured
    /// from 0.
    /// </summary>
    private static int Owned(string cardId) => Profile.cardCollection.ContainsKey(cardId) ? Profile.cardCollection[cardId].owned : 0;

    // Opens the store and buys its cheapest card, as the player does; owned is the count before.
    private static StoreCardData BuyCheapestCard(GameHost host, out int owned)
    {
        host.Click("StoreTab");
        host.Wait(1);
        StoreCardData offer = null;
        // offer is used on the next line, so the callback must have run by the time
        // RequestStoreData returns. OrderBy is stable, so when costs tie, the first card in list
        // order wins.
        GlobalAppData.instance.RequestStoreData((ok, data) => offer = data.cards.OrderBy(c => c.cost).First());
        owned = Owned(offer.id);
        // owned was taken before this click, so the caller can compare it with the count
        // afterwards.
        Assert.True(host.Click(offer.id));
        host.Wait(1.5f);
        return offer;
    }

    [Fact]
    public void MenuStartShowsHeaderMovesBetweenScreensAndSendsHeartbeats()
    {
        GameHost host = NewPlayerInMenu();
        string view = host.Show();
        Assert.Contains("PlayerLevel: 1", view);
        Assert.Contains("XP: 0 / 20", view);
        Assert.Contains("Coins: 500", view);
        Assert.Contains("Gems: 10", view);
        Assert.Contains("DailyChests: 2 / 2", view);
        Assert.Contains("Screen: FIGHT", view);

        // Switching tabs replaces the FIGHT screen instead of stacking on it, as the second check
        // shows.
        host.Click("StoreTab");
        host.Wait(1);
        Assert.Contains("Screen: STORE", host.Show());
        Assert.DoesNotContain("Screen: FIGHT", host.Show());

        // The heartbeat runs every 30 seconds; the first, at boot, comes before the sign-in.
        host.Wait(30);
        // Thirty seconds after boot, the stored player carries a lastHeartbeat.
        Assert.NotNull(Player(State())["lastHeartbeat"]);
    }

    [Fact]
    public void FightScreenSetsAMissingNameAndTakesTheArenaFromTrophies()
    {
        // A fixed device id, with Start plus the "scene IntroScene" command instead of
        // StartInMenu; the empty NameInput shows the player arrives with no name set.
        folder = TestGame.NewStateFolder();
        device = "no-name";
        GameHost host = TestGame.Start(folder, device);
        host.Wait(3);
        host.Execute("scene IntroScene");
        host.Wait(1);
        Assert.Contains("NameInput []", host.Show());
        host.Type("NameInput", "Rookie1");
        // Typing alone saves the name to the backend, with no confirm click.
        Assert.Equal("Rookie1", (string)Player(State())["profile"]["username"]);

        // With 450 trophies the player is in Arena 2 and with 300 in Arena 1, so the Arena 2
        // threshold lies between 301 and 450.
        Edit(s => Player(s)["profile"]["trophies"] = 450);
        host = Restart();
        string view = host.Show();
        Assert.Contains("PlayerName: Rookie1", view);
        Assert.Contains("Trophies: 450", view);
        Assert.Contains("Arena: Arena 2", view);

        Edit(s => Player(s)["profile"]["trophies"] = 300);
        host = Restart();
        Assert.Contains("Arena: Arena 1", host.Show());
        // The stored arenaLevel is 1 after the restart, so the arena is worked out again from
        // trophies on start and written back.
        Assert.Equal(1, (int)Player(State())["profile"]["arenaLevel"]);

        // Enough trophies to pass the last arena's threshold, and xp past the last level's: the last of each it stays.
        Edit(s => { Player(s)["profile"]["trophies"] = 1000000; Player(s)["profile"]["xp"] = 1000000; });
        host = Restart();
        view = host.Show();
        Assert.Contains("Arena: Arena 3", view);
        Assert.Contains("PlayerLevel: 10", view);
    }

    [Fact]
    public void FreeAndBattleChestsRevealTheirLootUntilNoneIsReady()
    {
        GameHost host = NewPlayerInMenu();
        string view = host.Show();
        // A new player can open the free chest, but the battle chest button is off and its Click
        // returns false.
        Assert.Contains("FreeChest: FREE CHEST READY", view);
        Assert.Contains("<OpenBattleChest (off)>", view);
        Assert.False(host.Click("OpenBattleChest"));

        // The two daily chests are opened one after the other, each with 40 seconds for the
        // reveal, and each raises the coins.
        host.Click("OpenFreeChest");
        host.Wait(40);
        int coins = Profile.softCurrency;
        Assert.True(coins > 500);
        host.Click("OpenFreeChest");
        host.Wait(40);
        Assert.True(Profile.softCurrency > coins);
        // The client's coin count matches the backend's stored one after the openings.
        Assert.Equal((int)Player(State())["profile"]["softCurrency"], Profile.softCurrency);
        view = host.Show();
        // With both chests used, the free chest shows a countdown just under four hours and
        // refuses clicks.
        Assert.Contains("FreeChest: 3 HOURS 59 MINUTES", view);
        Assert.False(host.Click("OpenFreeChest"));

        // Five towers destroyed fill the battle chest's gauge; the next free chest is 90 seconds away.
        Edit(s => {
            Player(s)["luckyBox"]["battleBoxGauge"] = 5;
            // 4 * 3600 + 90 is 14490 seconds ahead; the menu shows the remaining 90 seconds as "1
            // MINUTES".
            Player(s)["luckyBox"]["freeBoxTimer"] = DateTime.Now.AddSeconds(4 * 3600 + 90).ToString("o");
        });
        host = Restart();
        Assert.Contains("FreeChest: 1 MINUTES", host.Show());
        // A gauge of 5 is drawn as five separate "Gauge: #" lines.
        Assert.Equal(5, host.Show().Split('\n').Count(line => line.Trim() == "Gauge: #"));
        int cards = Profile.cardCollection.Values.Sum(c => c.owned);
        Assert.True(host.Click("OpenBattleChest"));
        host.Wait(2.5f);
        // Coins are revealed first, 2.5 seconds in; the cards land only after the longer wait.
        Assert.Contains("ItemName: Coins", host.Show());
        host.Wait(40);
        Assert.True(Profile.cardCollection.Values.Sum(c => c.owned) > cards);
        // Opening the chest uses up the gauge, so the button is off again.
        Assert.Contains("<OpenBattleChest (off)>", host.Show());
    }

    [Fact]
    public void AChestWithoutCoinsOrCardsRevealsItsGems()
    {
        GameHost host = NewPlayerInMenu();
        // The whole dataTables object is replaced by one free_box entry for arena 1 carrying only
        // hc 2, with no restart: the backend picks it up on its next request through the file
        // time.
        Edit(s => s["dataTables"] = new JObject { ["boxStore"] = new JArray {
            new JObject { ["uniqueID"] = "lbi_01_1", ["boxID"] = "free_box", ["arena"] = 1, ["hc"] = 2 } } });
        host.Click("OpenFreeChest");
        host.Wait(2.5f);
        Assert.Contains("ItemName: Credits", host.Show());
        host.Wait(10);
        string view = host.Show();
        // 10 gems at start plus the chest's 2 gives 12, and the player is back on the FIGHT
        // screen.
        Assert.Contains("Gems: 12", view);
        Assert.Contains("Screen: FIGHT", view);
    }

    [Fact]
    public void DeckShowsCardInfoSwitchesHandsMakesANewDeckAndSwapsACard()
    {
        GameHost host = NewPlayerInMenu();
        // Gives the player one ud_1_02 so it can be swapped into a deck later.
        Edit(s => Player(s)["profile"]["cardCollection"]["ud_1_02"] = new JObject { ["uniqueID"] = "ud_1_02", ["level"] = 1, ["owned"] = 1 });
        host = Restart();
        host.Click("DeckTab");
        host.Wait(1);
        string view = host.Show();
        Assert.Contains("CommanderName: General Hale", view);
        Assert.Contains("AverageCost: 3.9", view);
        Assert.Contains("<Hand1 ud_1_01>", view);

        host.Click("Hand1");
        view = host.Show();
        Assert.Contains("UnitName: Riflemen", view);
        Assert.Contains("Health: 160", view);
        Assert.Contains("WeaponName: Assault Rifle", view);
        // The trailing newline keeps "1" from matching the start of a longer value such as "1.5".
        Assert.Contains("FireRate: 1\n", view);
        host.Click("CloseInfo");

        // An empty deck slot: pick a commander, the default cards follow.
        host.Click("Deck2");
        // Picking a commander for the empty second slot is saved at once as hands[1].generalID.
        host.Click("cd_0_002");
        Assert.Contains("CommanderName: Colonel Mira", host.Show());
        Assert.Equal("cd_0_002", (string)Player(State())["profile"]["hands"][1]["generalID"]);

        // Selecting ud_1_02 and then Hand1 puts it in the first unit slot of deck 2; the replaced
        // ud_1_01 reappears as a Card(Clone) in the list.
        host.Click("ud_1_02");
        host.Click("Select");
        host.Click("Hand1");
        Assert.Equal("ud_1_02", (string)Player(State())["profile"]["hands"][1]["unitIDs"][0]);
        Assert.Contains("<Card(Clone) ud_1_01>", host.Show());

        // Deck 1 keeps its own commander and first card after deck 2 is changed.
        host.Click("Deck1");
        view = host.Show();
        Assert.Contains("CommanderName: General Hale", view);
        Assert.Contains("<Hand1 ud_1_01>", view);
    }

    [Fact]
    public void UpgradeSpendsCardsAndCoinsAndIsRefusedWithoutThemOrAtMaxLevel()
    {
        GameHost host = NewPlayerInMenu();
        Edit(s => {
            JObject profile = (JObject)Player(s)["profile"];
            // 25 coins pay for one 20-coin upgrade and leave 5; the card counts and the level 8
            // set up the cases that the later Upgrade clicks refuse.
            profile["softCurrency"] = 25;
            profile["cardCollection"]["ud_1_01"]["owned"] = 2;
            profile["cardCollection"]["ud_2_01"]["owned"] = 2;
            profile["cardCollection"]["ud_1_04"]["level"] = 8;
        });
        host = Restart();
        host.Click("DeckTab");
        host.Wait(1);

        host.Click("Hand1");
        Assert.Contains("UpgradeCoins: 20", host.Show());
        // Level 1 to 2 takes both owned copies (2 to 0) and 20 coins (25 to 5), and grants 4 XP.
        Assert.True(host.Click("Upgrade"));
        host.Wait(3);
        string view = host.Show();
        Assert.Contains("CardLevel: LEVEL : 2", view);
        Assert.Contains("Coins: 5", view);
        Assert.Contains("XP: 4 / 20", view);
        JObject card = (JObject)Player(State())["profile"]["cardCollection"]["ud_1_01"];
        Assert.Equal(2, (int)card["level"]);
        Assert.Equal(0, (int)card["owned"]);
        host.Click("CloseUpgrade");

        host.Click("Hand3");
        Assert.False(host.Click("Upgrade"));
        host.Click("CloseInfo");
        host.Click("Hand4");
        Assert.False(host.Click("Upgrade"));
        host.Click("CloseInfo");
        host.Click("Hand2");
        Assert.Contains("UnitName: Assault Troopers", host.Show());
        Assert.False(host.Click("Upgrade"));

        // The backend no longer knows the account: the upgrade's save fails and no upgrade is shown.
        Edit(s => Player(s)["profile"]["softCurrency"] = 25);
        host = Restart();
        host.Click("DeckTab");
        host.Wait(1);
        // The players are removed after the deck screen is open, so the client still offers the
        // upgrade and the Click is accepted, but the backend's save fails.
        Edit(s => s["players"] = new JObject());
        host.Click("Hand3");
        Assert.True(host.Click("Upgrade"));
        host.Wait(3);
        Assert.DoesNotContain("CardLevel:", host.Show());
    }

    [Fact]
    public void FailedSavesLeaveTheProfileAsItWasAndFailedLoadsAnswer()
    {
        GameHost host = NewPlayerInMenu();
        Edit(s => Player(s)["profile"]["cardCollection"]["ud_1_01"]["owned"] = 2);
        host = Restart();
        BackendManager backend = GlobalAppData.instance.GetBackendManager();
        bool? loaded = null;
        // With the profile removed, GetUserData answers ok = false. The assert on the next line
        // needs that callback to have run before GetUserData returns.
        Edit(s => Player(s).Remove("profile"));
        backend.GetUserData((ok, profile) => loaded = ok);
        Assert.False(loaded);

        // The account is gone: every request fails.
        Edit(s => s["players"] = new JObject());
        loaded = null;
        backend.GetUserData((ok, profile) => loaded = ok);
        Assert.False(loaded);

        host.Click("DeckTab");
        host.Wait(1);
        host.Click("Hand1");
        // The click is accepted, but since the save fails, the level, owned copies, coins and XP
        // keep their earlier values of 1, 2, 500 and 0.
        Assert.True(host.Click("Upgrade"));
        host.Wait(3);
        CardCollectionInfo card = Profile.cardCollection["ud_1_01"];
        Assert.Equal(new[] { 1, 2, 500, 0 }, new[] { card.level, card.owned, Profile.softCurrency, Profile.xp });
        host.Click("CloseUpgrade");

        // A failed purchase leaves both the coins and the owned count unchanged.
        StoreCardData offer = BuyCheapestCard(host, out int owned);
        Assert.Equal(500, Profile.softCurrency);
        Assert.Equal(owned, Owned(offer.id));
    }

    [Fact]
    public void CommanderInfoAndAnotherCommanderSelected()
    {
        GameHost host = NewPlayerInMenu();
        host.Click("DeckTab");
        host.Wait(1);
        host.Click("Commander");
        string view = host.Show();
        Assert.Contains("CommanderTitle: General Hale", view);
        Assert.Contains("Ability: Hero energy charges when your units take damage.", view);
        host.Click("HeroCard");
        Assert.Contains("UnitName: Titan Walker", host.Show());
        host.Click("CloseInfo");

        host.Click("SelectCommander");
        // Choosing a commander from the commander screen is saved to the first deck's generalID.
        host.Click("cd_0_003");
        Assert.Contains("CommanderName: Major Dusk", host.Show());
        Assert.Equal("cd_0_003", (string)Player(State())["profile"]["hands"][0]["generalID"]);
    }

    [Fact]
    public void StoreSellsCardsAndCratesForWhatThePlayerCanPay()
    {
        GameHost host = NewPlayerInMenu();
        StoreCardData offer = BuyCheapestCard(host, out int owned);
        // The backend's coins drop by exactly the card's cost, and the owned count rises by one.
        Assert.Equal(500 - offer.cost, (int)Player(State())["profile"]["softCurrency"]);
        Assert.Equal(owned + 1, Profile.cardCollection[offer.id].owned);
        Assert.Contains("Coins: " + (500 - offer.cost), host.Show());
        // With at most 500 coins left, the battalion_box is refused.
        Assert.False(host.Click("battalion_box"));

        Edit(s => Player(s)["profile"]["softCurrency"] = 3000);
        host = Restart();
        host.Click("StoreTab");
        host.Wait(1);
        Assert.True(host.Click("battalion_box"));
        host.Wait(2.5f);
        Assert.Contains("ItemName: Coins", host.Show());
        host.Wait(40);
        // With 3000 coins the box is bought; after its reveal the coins end above 900 but below
        // 3000, and the player stays in the store.
        Assert.True(Profile.softCurrency > 900 && Profile.softCurrency < 3000);
        Assert.Contains("Screen: STORE", host.Show());
    }

    [Fact]
    public void LadderShowsTheSeasonsTopScoresAndAnEndedSeason()
    {
        GameHost host = NewPlayerInMenu();
        // The player's own score of 120 is posted first. Then a rival with 300 is added at the
        // front of the stored list, and the ladder ranks by score.
        GlobalAppData.instance.GetBackendManager().PostLeaderboardScore(120, () => { });
        Edit(s => ((JArray)s["leaderboards"]["TrophiesLeaderboard"]).AddFirst(new JObject { ["userId"] = "rival", ["userName"] = "Rival", ["trophies"] = 300 }));
        host.Click("Ladder");
        string view = host.Show();
        Assert.Contains("LadderName: Alpha Season", view);
        Assert.Contains("TimeLeft: 6 DAYS 23 HOURS", view);
        Assert.Contains("PrizeAmount: x1000", view);
        // "\r" is removed so that Windows line endings don't break the multi-line match.
        Assert.Contains("Rank: 1\nPlayer: Rival\nScore: 300\nRank: 2\nPlayer: Tester\nScore: 120", view.Replace("\r", ""));

        // With the season's end an hour in the past, the ladder shows ENDED and lists no ranks.
        Edit(s => s["season"]["end"] = DateTime.Now.AddHours(-1).ToString("o"));
        host = Restart();
        host.Click("Ladder");
        view = host.Show();
        Assert.Contains("TimeLeft: ENDED", view);
        Assert.DoesNotContain("Rank:", view);
    }

    [Fact]
    public void NewsAndAchievementsPopups()
    {
        GameHost host = NewPlayerInMenu();
        host.Click("News");
        Assert.Contains("Headline: Version 0.2", host.Show());
        host.Click("CloseNews");
        Assert.DoesNotContain("Headline:", host.Show());
        host.Click("Achievements");
        string view = host.Show();
        Assert.Contains("Achievement: WINNER OF MATCHES", view);
        Assert.Contains("Goal: Collect 20 cards", view);

        // A second message waits until the first is closed.
        UIManager.instance.ShowPopup(new PopupData { headerText = "First", bodyText = "One" });
        UIManager.instance.ShowPopup(new PopupData { headerText = "Second", bodyText = "Two" });
        Assert.Contains("MessageHeader: First", host.Show());
        host.Click("CloseMessage");
        Assert.Contains("MessageHeader: Second", host.Show());
        host.Click("CloseMessage");
        Assert.DoesNotContain("MessageHeader:", host.Show());
    }

    [Fact]
    public void ClanScreenIsLockedBelowPlayerLevelThree()
    {
        GameHost host = NewPlayerInMenu();
        host.Click("ClanTab");
        host.Wait(1);
        Assert.Contains("Locked: CLANS UNLOCK AT PLAYER LEVEL 3", host.Show());

        // 60 XP puts the player at level 3, which is enough to lift the clan lock.
        Edit(s => Player(s)["profile"]["xp"] = 60);
        host = Restart();
        host.Click("ClanTab");
        host.Wait(1);
        string view = host.Show();
        Assert.Contains("PlayerLevel: 3", view);
        Assert.DoesNotContain("Locked:", view);
    }
}
