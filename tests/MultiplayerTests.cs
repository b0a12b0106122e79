using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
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
    public void AFullRoomIsNotJoinedAndALeavingPlayerEndsTheMatch()
    {
        GameHost host = TestGame.Start(TestGame.NewStateFolder(), "mp-rules");
        host.Wait(3);
        NetLauncher.Instance.StartPhotonConnection();
        Assert.True(Until(host, () => PhotonNetwork.playerList.Length == 1));
        Assert.True(PhotonNetwork.isMasterClient);
        Assert.True(GameManager.IsMultiplayer);
        Assert.Equal(PlayerSlot.Player1, GameManager.Instance.PlayerFaction);

        using RelayPeer guest = new RelayPeer(relay.Port);
        JObject joined = guest.Join("Guest", 7);
        Assert.False((bool)joined["created"]);
        Assert.Equal(1, (int)joined["master"]);
        Assert.Equal(GlobalAppData.instance.playerProfile.trophies, (int)joined["players"][0]["props"]["trophies"]);
        Assert.True(Until(host, () => PhotonNetwork.playerList.Length == 2));
        Assert.Equal(7, PhotonNetwork.otherPlayers[0].customProperties["trophies"]);

        using RelayPeer third = new RelayPeer(relay.Port);
        third.Send(new JObject { ["op"] = "joinRandom", ["name"] = "Third", ["props"] = new JObject() });
        Assert.NotNull(third.Next("joinRandomFailed"));

        // The master loads the arena two seconds after the second player came; the guest follows.
        JObject load = null;
        Assert.True(Until(host, () => (load = guest.Next("load", 0)) != null));
        Assert.StartsWith("OneVsOne", (string)load["level"]);

        // Both clients count the loaded players through the RPC to the GameManager's view (id 1).
        int loadedCount = 0;
        GameManager.Instance.OnPlayerInMatchCountChanged += count => loadedCount = count;
        guest.Send(new JObject { ["op"] = "rpc", ["view"] = 1, ["method"] = "RPCPlayerLoadedLevel", ["args"] = new JArray() });
        Assert.True(Until(host, () => loadedCount == 2));

        // The guest leaves: the match ends here and the master goes back to the menu.
        GameState state = Level.Instance.CurrentGameState;
        Level.Instance.OnGameStateChanged += changed => state = changed;
        guest.Dispose();
        Assert.True(Until(host, () => !PhotonNetwork.connected));
        Assert.Equal(GameState.Over, state);
        host.Wait(0.1f);
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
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
        guest.Send("click Multiplayer", "wait 20", "key D", "click DebugCard1", "tap -4 8", "key D", "wait 200", "show");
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

    /// <summary>A client speaking the relay's protocol directly; a thread collects what it receives.</summary>
    private sealed class RelayPeer : IDisposable
    {
        private readonly TcpClient client = new TcpClient();
        private readonly StreamWriter writer;
        private readonly BlockingCollection<JObject> received = new BlockingCollection<JObject>();

        public RelayPeer(int port)
        {
            client.Connect(IPAddress.Loopback, port);
            writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
            StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        received.Add(JObject.Parse(line));
                    }
                }
                catch (IOException)
                {
                }
            }) { IsBackground = true }.Start();
            Send(new JObject { ["op"] = "connect", ["version"] = "1" });
            Assert.NotNull(Next("connected"));
        }

        public JObject Join(string name, int trophies)
        {
            Send(new JObject { ["op"] = "joinRandom", ["name"] = name, ["props"] = new JObject { ["trophies"] = trophies } });
            return Next("joined");
        }

        public void Send(JObject message)
        {
            writer.Write(message.ToString(Formatting.None) + "\n");
        }

        /// <summary>The next message with this op, skipping others; null when none comes within the wait.</summary>
        public JObject Next(string op, int waitMs = 5000)
        {
            JObject message;
            while (received.TryTake(out message, waitMs))
            {
                if ((string)message["op"] == op)
                {
                    return message;
                }
            }
            return null;
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
