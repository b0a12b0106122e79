using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Job 20: two players over the relay.
public class MultiplayerTests : IDisposable
{
    private readonly PhotonRelay relay = PhotonRelay.Start(0);

    public MultiplayerTests()
    {
        Environment.SetEnvironmentVariable("WARZONE_RELAY_PORT", relay.Port.ToString());
    }

    public void Dispose()
    {
        PhotonNetwork.Disconnect();
        relay.Stop();
        Environment.SetEnvironmentVariable("WARZONE_RELAY_PORT", null);
    }

    [Fact]
    public void TwoPlayersMeetInOneRoomPlayTheSameMatchAndBothPostTheResult()
    {
        string guestState = TestGame.NewStateFolder();
        using HostProcess guest = new HostProcess(relay.Port, guestState, "mp-guest");
        string[] toTheMenu = { "wait 3", "key space", "wait 0.5", "click Next", "click Next", "type Name {0}", "click Confirm", "wait 1" };
        guest.Send(toTheMenu.Select(c => string.Format(c, "Bravo")).Append("show").ToArray());
        GameHost host = TestGame.Start(TestGame.NewStateFolder(), "mp-host");
        foreach (string command in toTheMenu)
        {
            host.Execute(string.Format(command, "Alpha"));
        }
        Assert.True(guest.Shows("<Multiplayer>"));

        // The first player finds no open room and opens one; the second joins it and the master loads the arena.
        host.Click("Multiplayer");
        Assert.True(Until(host, () => PhotonNetwork.playerList.Length == 1));
        // Bravo's frames go on after its view shows the result: Alpha's ticks wait for Bravo's inputs until Alpha leaves.
        guest.Send("click Multiplayer", "wait 20", "key D", "click DebugCard1", "tap -4 8", "key D", "wait 200", "show", "wait 20");
        Assert.True(Until(host, () => Level.Instance != null && Level.Instance.CurrentGameState == GameState.Running, 15));
        Assert.Equal(PlayerSlot.Player1, GameManager.Instance.PlayerFaction);
        Assert.Equal("Bravo", GameManager.Instance.OpponentPlayerUserName);
        Assert.Equal(new[] { PlayerSlot.Player1, PlayerSlot.Player2 }, Level.Instance.SyncedPlayerHeroIds.Keys.OrderBy(k => k));

        // Alpha sends four squads down the left lane; Bravo's squad (debug card 1) comes through the lockstep input.
        host.Key(KeyCode.D);
        foreach ((string unit, float x) in new[] { ("ud_3_03", -4f), ("ud_3_03", -3f), ("ud_2_02", -4f), ("ud_1_01", -4f) })
        {
            host.Click("Give10Energy");
            host.Click("DebugCard" + (DebugCards().IndexOf(unit) + 1));
            host.Tap(new Vector3(x, -5, 0));
        }
        host.Key(KeyCode.D);
        Assert.True(Until(host, () => Units(PlayerSlot.Player2, "ud_1_01").Count == 4, 30));

        Assert.True(Until(host, () => Level.Instance.CurrentGameState == GameState.Over, 200));
        Assert.Equal("Victory", Text("Result"));
        Assert.True(Until(host, () => guest.Output.Contains("Result: "), 200));
        Assert.Contains("Result: Defeat", guest.Output);
        Assert.Contains("OpponentName: Alpha", guest.Output);
        Assert.True(GlobalAppData.instance.playerProfile.trophies > 0);
        Assert.Equal("Bravo", (string)LeaderboardEntry(guestState)["userName"]);

        // Alpha goes back to the menu: Bravo's client is left alone, its match ends and it goes back too.
        host.Click("Menu");
        host.Wait(0.1f);
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
        int seen = guest.Output.Length;
        guest.Send("wait 1", "show");
        Assert.True(guest.Shows("[IntroScene]", seen));
    }

    private static List<string> DebugCards()
    {
        return GlobalAppData.instance.units.Where(u => u.bActive && u.cost != 0).Select(u => u.uniqueID).ToList();
    }

    private static List<Entity> Units(PlayerSlot slot, string id)
    {
        return Level.Instance.EntitiesInPlay.Where(e => e != null && e.Model.PlayerSlotBelongingTo == slot && e.EntityId == id).ToList();
    }

    private static string Text(string name)
    {
        Text text = UnityEngine.Object.FindObjectsOfType<Text>().FirstOrDefault(t => t.gameObject.name == name && t.gameObject.activeInHierarchy);
        return text == null ? null : text.text;
    }

    /// <summary>The one entry of the trophies leaderboard in a backend state file.</summary>
    private static JObject LeaderboardEntry(string stateFolder)
    {
        JObject state = JObject.Parse(File.ReadAllText(Path.Combine(stateFolder, "backend.json")));
        return (JObject)state["leaderboards"]["TrophiesLeaderboard"].Single();
    }

    /// <summary>Runs frames (in real time while online) until the condition holds, at most `seconds` of game time.</summary>
    private static bool Until(GameHost host, Func<bool> condition, float seconds = 5)
    {
        for (float t = 0; t < seconds; t += GameHost.FrameTime)
        {
            if (condition())
            {
                return true;
            }
            host.Frame();
        }
        return condition();
    }

    /// <summary>
    /// The other player: the host program in a process of its own, with its own device, PlayerPrefs and backend
    /// state, reading commands from its standard input.
    /// </summary>
    private sealed class HostProcess : IDisposable
    {
        private readonly Process process;
        private readonly StringBuilder output = new StringBuilder();

        public HostProcess(int relayPort, string stateFolder, string deviceId)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.Environment["WARZONE_RELAY_PORT"] = relayPort.ToString();
            start.Environment["WARZONE_DEVICE_ID"] = deviceId;
            start.Environment["WARZONE_PLAYERPREFS"] = Path.Combine(stateFolder, "playerprefs.json");
            start.Environment["WARZONE_BACKEND_STATE"] = Path.Combine(stateFolder, "backend.json");
            start.Environment["WARZONE_DATA"] = Path.Combine(RepoRoot(), "data");
            process = Process.Start(start);
            process.OutputDataReceived += (sender, line) =>
            {
                lock (output)
                {
                    output.AppendLine(line.Data);
                }
            };
            process.ErrorDataReceived += (sender, line) => { };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        public string Output
        {
            get
            {
                lock (output)
                {
                    return output.ToString();
                }
            }
        }

        public void Send(params string[] commands)
        {
            foreach (string command in commands)
            {
                process.StandardInput.WriteLine(command);
            }
            process.StandardInput.Flush();
        }

        /// <summary>Waits (up to 30 s) until the player's view printed this, after the first `from` characters.</summary>
        public bool Shows(string text, int from = 0)
        {
            Stopwatch waited = Stopwatch.StartNew();
            while (Output.IndexOf(text, from, StringComparison.Ordinal) < 0 && waited.Elapsed.TotalSeconds < 30)
            {
                Thread.Sleep(20);
            }
            return Output.IndexOf(text, from, StringComparison.Ordinal) >= 0;
        }

        public void Dispose()
        {
            if (!process.HasExited)
            {
                process.StandardInput.WriteLine("quit");
                process.StandardInput.Flush();
                if (!process.WaitForExit(10000))
                {
                    process.Kill();
                }
            }
            process.Dispose();
        }

        private static string RepoRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Warzone.sln")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            return dir;
        }
    }
}
