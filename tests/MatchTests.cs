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
    /// A new player goes through the tutorial to the menu and starts a match as the fight screen's button does;
    /// unless the computer is to play, the debug menu switches it off at once.
    /// </summary>
    private GameHost StartMatch(bool computer = false)
    {
        stateFolder = TestGame.NewStateFolder();
        GameHost host = TestGame.Start(stateFolder, Guid.NewGuid().ToString("N"));
        host.Wait(3);
        host.Key(KeyCode.Space);
        host.Wait(0.5f);
        host.Click("Next");
        host.Click("Next");
        host.Type("Name", "Tester");
        host.Click("Confirm");
        host.Wait(1);
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
        GameManager.Instance.StartSinglePlayerGame(0);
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
        GameHost host = StartMatch(computer: true);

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
}
