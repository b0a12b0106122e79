using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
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
    public void RandomJoinCreatesARoomWhenNoneIsOpenAndAFullRoomIsNotJoined()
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

        int loadedCount = 0;
        GameManager.Instance.OnPlayerInMatchCountChanged += count => loadedCount = count;
        guest.Send(new JObject { ["op"] = "rpc", ["view"] = 1, ["method"] = "RPCPlayerLoadedLevel", ["args"] = new JArray() });
        Assert.True(Until(host, () => loadedCount == 1));

        guest.Dispose();
        Assert.True(Until(host, () => !PhotonNetwork.connected));
        host.Wait(0.1f);
        Assert.Equal("IntroScene", SceneManager.GetActiveScene().name);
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
