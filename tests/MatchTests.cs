using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Jobs 14 to 19: the single-player match, played through the host as the player does.
public class MatchTests
{
    private static readonly string[] Arenas = { "OneVsOneMatch", "OneVsOneMatchWinter", "OneVsOneLongMatch", "OneVsOneLongMatchWinter" };

    private string stateFolder;

    /// <summary>
    /// A new player goes through the tutorial to the menu and starts a match with the fight screen's button (any
    /// arena) or as it does (a short arena); unless the computer is to play, the debug menu switches it off at once.
    /// </summary>
    private GameHost StartMatch(bool computer = false, bool button = false)
    {
        stateFolder = TestGame.NewStateFolder();
        GameHost host = TestGame.StartInMenu(stateFolder, Guid.NewGuid().ToString("N"));
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
        if (button)
        {
            host.Click("SinglePlayer");
        }
        else
        {
            // What the button calls, for one of the two short arenas the tests' places are on.
            GameManager.Instance.StartSinglePlayerGame((int)GameManager.GameModes.deathmatch);
        }
        host.Wait(0.5f);
        if (!computer)
        {
            host.Key(KeyCode.D);
            host.Click("ToggleAI");
            host.Key(KeyCode.D);
        }
        return host;
    }

    private static Player Own => Level.Instance.Player1;

    private static Player Opponent => Level.Instance.Player2;

    private static List<Entity> Units(PlayerSlot slot, string id = null)
    {
        return Level.Instance.EntitiesInPlay.Where(e => e != null && e.Model.PlayerSlotBelongingTo == slot && (id == null || e.EntityId == id)).ToList();
    }

    private static string Text(string name)
    {
        Text text = UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.gameObject.name == name && t.gameObject.activeInHierarchy);
        return text == null ? null : text.text;
    }

    /// <summary>The unit on a card of the hand, as its icon shows it.</summary>
    private static unitData CardUnit(string card)
    {
        Image icon = UnityEngine.Object.FindObjectsOfType<Image>().First(i => i.gameObject.name == card + "Icon");
        return GlobalAppData.instance.unitsDictionary[icon.sprite.name.Substring("UnitIcons/".Length)];
    }

    /// <summary>Plays any unit from the debug menu's cards (the menu must be open): energy first, then the card, then the spot.</summary>
    private static void Play(GameHost host, string unitId, float x, float y)
    {
        List<string> debugCards = GlobalAppData.instance.units.Where(u => u.bActive && u.cost != 0).Select(u => u.uniqueID).ToList();
        host.Click("Give10Energy");
        host.Click("DebugCard" + (debugCards.IndexOf(unitId) + 1));
        host.Tap(new Vector3(x, y, 0));
        host.Wait(0.1f);
    }

    private static JObject StoredProfile(string stateFolder)
    {
        JObject state = JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(stateFolder, "backend.json")));
        return (JObject)((JObject)state["players"]).Properties().First().Value["profile"];
    }

    [Fact]
    public void SinglePlayerMatchStartsWithBuildingsDropZonesAndARunningClock()
    {
        GameHost host = StartMatch(computer: true, button: true);

        Assert.Contains(SceneManager.GetActiveScene().name, Arenas);
        Assert.Equal(GameState.Running, Level.Instance.CurrentGameState);
        Assert.Equal(PlayerType.AI, Opponent.Type);
        Assert.Equal(new[] { "ud_0_01", "ud_0_02", "ud_0_02" }, Units(PlayerSlot.Player1).Select(e => e.EntityId));
        Assert.Equal(new[] { "ud_0_01", "ud_0_02", "ud_0_02" }, Units(PlayerSlot.Player2).Select(e => e.EntityId));
        Assert.Equal(new[] { "ud_7_01", "ud_7_01" }, Units(PlayerSlot.Neutral).Select(e => e.EntityId));
        Assert.Equal(2, Level.Instance.DropZones.Count(z => z.LocalPlayerCanDropHere));
        Assert.Equal("Tester - 1", Text("OwnName"));

        string clock = Text("Time");
        float energy = Own.CurrentEnergyPoints;
        host.Wait(2);
        Assert.NotEqual(clock, Text("Time"));
        Assert.True(Own.CurrentEnergyPoints > energy);
    }

    [Fact]
    public void CardsArePlayedByTapAndByDragIntoTheirFormation()
    {
        GameHost host = StartMatch();
        host.Key(KeyCode.D);
        host.Click("Give10Energy");
        host.Key(KeyCode.D);

        unitData tapped = CardUnit("Card1");
        unitData next = CardUnit("NextCard");
        float energy = Own.CurrentEnergyPoints;
        host.Click("Card1");
        host.Tap(new Vector3(-4, -6, 0));
        host.Wait(0.1f);
        List<Entity> spawned = Units(PlayerSlot.Player1, tapped.uniqueID);
        Assert.Equal(tapped.count, spawned.Count);
        Assert.InRange(Own.CurrentEnergyPoints, energy - tapped.cost, energy - tapped.cost + 0.2f);
        Assert.Equal(next.uniqueID, CardUnit("Card1").uniqueID);
        Assert.All(spawned, e => Assert.InRange((e.transform.position - new Vector3(-4, -6, 0)).magnitude, 0f, 1f));

        unitData dragged = CardUnit("Card2");
        energy = Own.CurrentEnergyPoints;
        int before = Units(PlayerSlot.Player1, dragged.uniqueID).Count;
        host.Drag("Card2", new Vector3(3, -3, 0));
        host.Wait(0.1f);
        List<Entity> draggedIn = Units(PlayerSlot.Player1, dragged.uniqueID).Skip(before).ToList();
        Assert.Equal(dragged.count, draggedIn.Count);
        Assert.InRange(Own.CurrentEnergyPoints, energy - dragged.cost, energy - dragged.cost + 0.2f);
        Assert.All(draggedIn, e => Assert.InRange((e.transform.position - new Vector3(3, -3, 0)).magnitude, 0f, 1.5f));
    }

    [Fact]
    public void CardsAreRefusedWithoutEnergyOutsideTheDropZonesAndWhenNotDraggedOut()
    {
        GameHost host = StartMatch();
        host.Key(KeyCode.D);

        // 5 energy at the start: the heavy tank (6) is refused, by tap and by drag.
        host.Click("DebugCard6");
        host.Tap(new Vector3(-4, -6, 0));
        host.Drag("DebugCard6", new Vector3(-4, -6, 0));
        host.Wait(0.1f);
        Assert.Empty(Units(PlayerSlot.Player1, "ud_2_02"));
        Assert.True(Own.CurrentEnergyPoints < 6);

        // With energy, a tap on the opponent's half or the middle is refused; the card stays selected.
        host.Click("Give10Energy");
        host.Click("DebugCard1");
        host.Tap(new Vector3(-4, 6, 0));
        host.Tap(new Vector3(-4, 0, 0));
        host.Wait(0.1f);
        Assert.Empty(Units(PlayerSlot.Player1, "ud_1_01"));
        Assert.Equal(10, Own.CurrentEnergyPoints, 1);
        host.Tap(new Vector3(-4, -6, 0));
        host.Wait(0.1f);
        Assert.Equal(4, Units(PlayerSlot.Player1, "ud_1_01").Count);

        // A card let go near the hand has not left it: nothing is played.
        host.Click("Give10Energy");
        int units = Units(PlayerSlot.Player1).Count;
        host.Drag("Card1", new Vector3(-7, -12, 0));
        host.Wait(0.1f);
        Assert.Equal(10, Own.CurrentEnergyPoints, 1);
        Assert.Equal(units, Units(PlayerSlot.Player1).Count);
    }

    [Fact]
    public void EveryPlayableUnitComesInItsFormationAndDeploys()
    {
        GameHost host = StartMatch();
        host.Key(KeyCode.D);
        List<unitData> playable = GlobalAppData.instance.units.Where(u => u.bActive && u.cost != 0 && u.cardType != "Spell").ToList();
        for (int i = 0; i < playable.Count; i++)
        {
            Play(host, playable[i].uniqueID, -8 + 4 * (i % 5), -11 + 2 * (i / 5));
        }
        foreach (unitData unit in playable)
        {
            Assert.True(unit.count == Units(PlayerSlot.Player1, unit.uniqueID).Count, unit.uniqueID);
        }
        host.Wait(2.5f);
        Assert.DoesNotContain(Units(PlayerSlot.Player1), e => e.Model.CurrentActionState == EntityActionState.Deploying);
    }

    [Fact]
    public void UnitsWalkTheLaneFightWithEveryWeaponKindAndDie()
    {
        GameHost host = StartMatch();
        host.Key(KeyCode.D);
        Play(host, "ud_1_01", -3, -8);   // riflemen: bullets
        Play(host, "ud_2_04", -3, -9);   // laser tank: a beam
        Play(host, "ud_2_03", -4, -10);  // artillery: missiles with area damage
        Play(host, "ud_1_04", -2, -8);   // assault troopers: knives, direct hits
        Play(host, "ud_2_05", -4, -7);   // explosive drone: blows itself up on a building
        Entity relay = Units(PlayerSlot.Neutral).First(e => e.transform.position.x < 0);
        float startY = Units(PlayerSlot.Player1, "ud_1_01").Max(e => e.transform.position.y);
        float walkedTo = startY;
        HashSet<string> fired = new HashSet<string>();
        for (int frame = 0; frame < 1000 && relay.Model.PlayerSlotBelongingTo == PlayerSlot.Neutral; frame++)
        {
            host.Frame();
            walkedTo = Math.Max(walkedTo, Units(PlayerSlot.Player1, "ud_1_01").Select(e => e.transform.position.y).DefaultIfEmpty(walkedTo).Max());
            foreach (ProjectileBase projectile in UnityEngine.Object.FindObjectsOfType<ProjectileBase>())
            {
                fired.Add(projectile.GetType().Name);
            }
        }

        Assert.True(walkedTo > startY + 2, "the riflemen walk up the lane");
        Assert.Equal(new[] { "Bullet", "Laser", "Missile" }, fired.OrderBy(x => x));
        Assert.Empty(Units(PlayerSlot.Player1, "ud_2_05"));
        Assert.Contains(Units(PlayerSlot.Player1), e => e.Model.CurrentHealth.AsFloat() < e.Model.MaxHealth && e.EntityId != "ud_7_01");
        // The relay tower falls to the player and changes sides: a battle point, and it counts as the player's.
        Assert.Equal(PlayerSlot.Player1, relay.Model.PlayerSlotBelongingTo);
        Assert.Equal(1, Own.BattlePointsCount);
        Assert.Equal("1", Text("BattlePoints"));
        Assert.Contains(relay, Own.OwnedEntities);
        // The commander (General Hale) charges from the damage the player's units take.
        Assert.True(Own.HeroEnergy > 0);

        // When the time is up, the player leads by that point and wins.
        host.Click("SetTimeToEnd");
        host.Wait(5.5f);
        Assert.Equal("Victory", Text("Result"));
    }

    [Fact]
    public void SpellsStrikeWhereTheyAreCastAndEnd()
    {
        GameHost host = StartMatch();
        host.Key(KeyCode.D);
        Entity leftBunker = Units(PlayerSlot.Player2, "ud_0_02").First(e => e.transform.position.x < 0);
        Entity rightBunker = Units(PlayerSlot.Player2, "ud_0_02").First(e => e.transform.position.x > 0);
        Entity headquarters = Units(PlayerSlot.Player2, "ud_0_01").Single();
        Entity relay = Units(PlayerSlot.Neutral).First(e => e.transform.position.x > 0);

        Play(host, "ud_5_01", 0, 12);    // artillery barrage: shells on the spot until its lifetime ends
        Play(host, "ud_5_02", -5, 8);    // rocket strike: three rockets from the own headquarters
        Play(host, "ud_5_03", 7, 0);     // orbital strike: the strongest enemies in range, after a delay
        Play(host, "ud_5_04", 5, 8);     // EMP: a blast on the spot that stuns
        host.Wait(0.2f);
        Assert.True(rightBunker.Model.IsStunned);
        Assert.True(rightBunker.Model.CurrentHealth.AsFloat() < 2200);

        host.Wait(2.5f);
        // Spells hit buildings with their tower damage.
        Assert.Equal(1500 - 150, relay.Model.CurrentHealth.AsFloat(), 1);
        Assert.True(leftBunker.Model.CurrentHealth.AsFloat() <= 2200 - 3 * 70);
        Assert.True(headquarters.Model.CurrentHealth.AsFloat() < 4000);
        Assert.False(rightBunker.Model.IsStunned);
        Assert.Equal(new[] { "ud_5_01" }, Units(PlayerSlot.Player1).Where(e => e.Model.EntityConfig.CardType == CardType.Spell).Select(e => e.EntityId));

        host.Wait(8.5f);
        Assert.DoesNotContain(Units(PlayerSlot.Player1), e => e.Model.EntityConfig.CardType == CardType.Spell);
    }

    [Fact]
    public void BuildingsFireMakeEnergySpawnAndGiveTheirEffects()
    {
        GameHost host = StartMatch();
        host.Key(KeyCode.D);
        Entity relay = Units(PlayerSlot.Neutral).First(e => e.transform.position.x < 0);

        Play(host, "ud_4_07", -3, -10);  // energy collector: +1 energy every half second while it lasts
        host.Wait(2);
        Assert.True(Own.CurrentEnergyPoints >= 9);

        // The previews destroyed as the cards land remove no stat mod.
        System.IO.TextWriter stderr = Console.Error;
        System.IO.StringWriter log = new System.IO.StringWriter();
        Console.SetError(log);
        Play(host, "ud_4_01", -3, -3);   // gun turret, in range of the relay tower
        Play(host, "ud_4_06", 3, -10);   // supply depot: +2 energy capacity
        Play(host, "ud_4_04", 7, -11);   // drone factory: drones on deploy and then every 8 s
        Play(host, "ud_4_05", 0, -6);    // power plant: +1 energy every 5 s
        Play(host, "ud_4_08", -7, -11);  // command post: +150 health to own units around it
        Play(host, "ud_1_01", -7, -9);
        Assert.All(Units(PlayerSlot.Player1, "ud_1_01"), e => Assert.Equal(160 + 150, e.Model.MaxHealth));

        host.Wait(4);
        Assert.True(relay.Model.CurrentHealth.AsFloat() < 1500);
        Assert.Equal(12, Own.MaxEnergyPoints);
        Assert.Single(Units(PlayerSlot.Player1, "ud_8_01"));
        Assert.Empty(Units(PlayerSlot.Player1, "ud_4_07"));
        // The riflemen walked out of the command post's range and lost its effect.
        Assert.All(Units(PlayerSlot.Player1, "ud_1_01"), e => Assert.Equal(160, e.Model.MaxHealth));

        Play(host, "ud_4_06", 3, -6);    // a second supply depot, beside the standing one: +2 more
        host.Wait(2.5f);
        Console.SetError(stderr);
        Assert.Equal(14, Own.MaxEnergyPoints);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void ComputerOpponentPlaysItsCardsAndItsHeroUnit()
    {
        GameHost host = StartMatch(computer: true);
        host.Key(KeyCode.D);
        host.Click("Give10EnergyOpponent");
        host.Wait(0.2f);
        Assert.Contains(Units(PlayerSlot.Player2), e => e.Model.EntityConfig.CardType != CardType.BaseBuilding);
        Assert.True(Opponent.CurrentEnergyPoints < 10);

        host.Click("Give100HeroEnergyOpponent");
        host.Wait(0.2f);
        Assert.Single(Units(PlayerSlot.Player2, Opponent.HeroMechanic.HeroUnitIdsPerStage[0]));
        Assert.True(Opponent.HasHeroUnitOnField);
        Assert.Equal(0, Opponent.HeroEnergy);
    }

    [Fact]
    public void HeroUnitIsPlayedOnlyWhenFullyChargedAndOnlyOnce()
    {
        GameHost host = StartMatch();
        string heroUnit = Own.HeroMechanic.HeroUnitIdsPerStage[0];

        host.Click("OwnHeroUnit");
        host.Tap(new Vector3(-3, -6, 0));
        host.Drag("OwnHeroUnit", new Vector3(3, -3, 0));
        host.Wait(0.1f);
        Assert.Empty(Units(PlayerSlot.Player1, heroUnit));

        host.Key(KeyCode.D);
        host.Click("Give100HeroEnergy");
        Assert.Equal("100.0 %", Text("OwnHeroCharge"));
        host.Drag("OwnHeroUnit", new Vector3(3, -3, 0));
        host.Wait(0.1f);
        Assert.Single(Units(PlayerSlot.Player1, heroUnit));
        Assert.Equal("0.0 %", Text("OwnHeroCharge"));

        host.Click("Give100HeroEnergy");
        host.Click("OwnHeroUnit");
        host.Tap(new Vector3(-3, -6, 0));
        host.Wait(0.1f);
        Assert.Single(Units(PlayerSlot.Player1, heroUnit));
    }

    [Fact]
    public void WinAndLossArePostedChangeTheTrophiesAndGoBackToTheMenu()
    {
        GameHost host = StartMatch();
        host.Key(KeyCode.D);
        host.Click("WinGame");
        host.Wait(0.1f);
        Assert.Equal(GameState.Over, Level.Instance.CurrentGameState);
        Assert.Equal("Victory", Text("Result"));
        Assert.Equal("Winner", Text("ResultOwn"));
        Assert.Equal("+30", Text("Trophies"));
        Assert.Equal(30, (int)StoredProfile(stateFolder)["trophies"]);
        Assert.Equal(30, GlobalAppData.instance.playerProfile.trophies);
        Assert.Equal(new[] { MatchType.SinglePlayer }, GlobalAppData.instance.DEBUG_ListMatchReward);
        JObject board = JObject.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(stateFolder, "backend.json")));
        Assert.Equal(30, (int)board["leaderboards"]["TrophiesLeaderboard"][0]["trophies"]);

        host.Click("Menu");
        host.Wait(0.2f);
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);

        // The menu reveals the won match's reward box, then the next match is lost.
        host.Wait(2.5f);
        Assert.Contains("BoxName: Supply Crate", host.Show());
        host.Wait(40);
        Assert.Empty(GlobalAppData.instance.DEBUG_ListMatchReward);
        Assert.True(host.Click("SinglePlayer"));
        host.Wait(0.5f);
        host.Key(KeyCode.D);
        host.Click("LoseGame");
        host.Wait(0.1f);
        Assert.Equal("Defeat", Text("Result"));
        Assert.Equal("-30", Text("Trophies"));
        Assert.Equal(0, GlobalAppData.instance.playerProfile.trophies);
        host.Click("Menu");
        host.Wait(0.2f);
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TiedTimeGoesToOvertimeWhichEndsInADraw()
    {
        GameHost host = StartMatch();
        host.Key(KeyCode.D);
        host.Click("SetTimeToOvertime");
        host.Wait(5.5f);
        Assert.Equal(GameState.Overtime, Level.Instance.CurrentGameState);
        Assert.Equal("OVERTIME", Text("OvertimeText"));
        Assert.StartsWith("0:5", Text("Time"));

        host.Click("SetTimeToEnd");
        host.Wait(5.5f);
        Assert.Equal(GameState.Over, Level.Instance.CurrentGameState);
        Assert.Equal("Draw", Text("Result"));
        Assert.Equal("0", Text("Trophies"));
        Assert.Empty(GlobalAppData.instance.DEBUG_ListMatchReward);
    }

    [Fact]
    public void DebugMenuOpensWithKeyDAndItsActionsWork()
    {
        GameHost host = StartMatch(computer: true);
        Assert.Null(Text("ToggleAIText"));
        host.Key(KeyCode.D);
        Assert.Equal("ToggleAI On", Text("ToggleAIText"));

        host.Click("Give10Energy");
        Assert.Equal(10, Own.CurrentEnergyPoints, 1);
        host.Click("ToggleAI");
        Assert.Equal("ToggleAI Off", Text("ToggleAIText"));
        Assert.False(Opponent.AI.Enabled);
        host.Click("SpawnRandomUnit");
        host.Wait(0.1f);
        Assert.Single(Units(PlayerSlot.Player2, "ud_2_01"));
        host.Click("ToggleLagSim");
        Assert.Equal("Toggle Lag Simulator On", Text("ToggleLagSimText"));
        Assert.NotNull(GameObject.Find("LagSimulator"));
        host.Click("TogglePhotonStats");
        Assert.NotNull(GameObject.Find("PhotonStats"));
        host.Click("ShuffleAllCards");
        host.Click("ShuffleCards");
        Assert.All(new[] { "Card1", "Card2", "Card3", "Card4" }, card => Assert.Contains(CardUnit(card).uniqueID, GlobalAppData.instance.playerProfile.hands[0].unitIDs));

        host.Key(KeyCode.D);
        Assert.Null(Text("ToggleAIText"));
        host.Key(KeyCode.D);
        host.Click("LeaveGame");
        host.Wait(0.2f);
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
    }
}
