// Stand-in for the Photon server (Photon's cloud is not available here): a relay on 127.0.0.1 for the game processes of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Listens on 127.0.0.1 only. Clients send JSON objects, one a line, each with an "op":
///   connect {version}            -> connected
///   joinLobby                    -> joinedLobby {rooms}; later "rooms" when the open rooms change
///   create {room, maxPlayers, name, props} / joinRandom {name, props}
///                                -> joined {room, created, actor, master, players}, or createFailed / joinRandomFailed;
///                                   the others in the room get playerJoined {player}
///   leave (or closing the connection) -> the others get playerLeft {id, master}
///   player {id, name?, props?}   -> the others get it: a player's name or properties changed
///   rpc {view, method, args} / load {level} / input {tick, data} -> the others in the room get it, with "from"
/// A random join takes the oldest room of the same game version that is not full. The master
/// client is the room's creator, then the lowest actor number left.
/// </summary>
public sealed class PhotonRelay {
    private sealed class Peer {
        internal TcpClient Client;
        internal StreamWriter Writer;
        internal string Version;
        internal bool InLobby;
        internal Room Room;
        internal int Actor;
        internal string Name;
        internal JObject Props = new JObject();
    }

    private sealed class Room {
        internal string Name;
        internal string Version;
        internal int MaxPlayers;
        internal int LastActor;
        internal int Master;
        internal readonly List<Peer> Players = new List<Peer>();

        internal bool Open {
            get { return MaxPlayers == 0 || Players.Count < MaxPlayers; }
        }
    }

    public const int DefaultPort = 5055;

    private readonly TcpListener listener;
    private readonly List<Peer> peers = new List<Peer>();
    private readonly List<Room> rooms = new List<Room>();

    public int Port { get; private set; }

    private PhotonRelay(int port) {
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    /// <summary>
    /// The relay's port: WARZONE_RELAY_PORT, else 5055.
    /// </summary>
    public static int SettingPort() {
        string setting = Environment.GetEnvironmentVariable("WARZONE_RELAY_PORT");
        return string.IsNullOrEmpty(setting) ? DefaultPort : int.Parse(setting);
    }

    /// <summary>
    /// Starts listening on 127.0.0.1:port (0 picks a free port, see Port) on a background thread.
    /// </summary>
    public static PhotonRelay Start(int port) {
        PhotonRelay relay = new PhotonRelay(port);
        relay.listener.Start();
        relay.Port = ((IPEndPoint)relay.listener.LocalEndpoint).Port;
        new Thread(relay.Accept) { IsBackground = true, Name = "relay" }.Start();
        return relay;
    }

    /// <summary>
    /// Stops listening and closes every connection.
    /// </summary>
    public void Stop() {
        listener.Stop();
        lock (this) {
            foreach (Peer peer in peers.ToArray()) {
                peer.Client.Close();
            }
        }
    }

    private void Accept() {
        try {
            while (true) {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                Peer peer = new Peer { Client = client, Writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) };
                lock (this) {
                    peers.Add(peer);
                }
                new Thread(() => Serve(peer)) { IsBackground = true, Name = "relay peer" }.Start();
            }
        } catch (SocketException) {
        } catch (ObjectDisposedException) {
        }
    }

    private void Serve(Peer peer) {
        try {
            StreamReader reader = new StreamReader(peer.Client.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null) {
                JObject message = JObject.Parse(line);
                lock (this) {
                    Handle(peer, message);
                }
            }
        } catch (IOException) {
        } catch (ObjectDisposedException) {
        } catch (JsonException) {
        }
        lock (this) {
            LeaveRoom(peer);
            peers.Remove(peer);
        }
        peer.Client.Close();
    }

    private void Handle(Peer peer, JObject message) {
        switch ((string)message["op"]) {
            case "connect":
                peer.Version = (string)message["version"];
                Send(peer, new JObject { ["op"] = "connected" });
                break;
            case "joinLobby":
                peer.InLobby = true;
                Send(peer, new JObject { ["op"] = "joinedLobby", ["rooms"] = OpenRooms(peer.Version) });
                break;
            case "create":
                if (peer.Room != null || rooms.Any(r => r.Name == (string)message["room"])) {
                    Send(peer, new JObject { ["op"] = "createFailed", ["room"] = message["room"] });
                    break;
                }
                Room created = new Room { Name = (string)message["room"], Version = peer.Version, MaxPlayers = (int)message["maxPlayers"] };
                rooms.Add(created);
                Join(peer, created, message, true);
                break;
            case "joinRandom":
                Room open = peer.Room == null ? rooms.FirstOrDefault(r => r.Version == peer.Version && r.Open) : null;
                if (open == null) {
                    Send(peer, new JObject { ["op"] = "joinRandomFailed" });
                    break;
                }
                Join(peer, open, message, false);
                break;
            case "leave":
                LeaveRoom(peer);
                break;
            case "player":
                if (peer.Room != null) {
                    Peer target = peer.Room.Players.FirstOrDefault(p => p.Actor == (int)message["id"]);
                    if (target != null) {
                        if (message["name"] != null) {
                            target.Name = (string)message["name"];
                        }
                        if (message["props"] is JObject props) {
                            MergeProps(target.Props, props);
                        }
                        ToOthers(peer, message);
                    }
                }
                break;
            case "rpc":
            case "load":
            case "input":
                if (peer.Room != null) {
                    message["from"] = peer.Actor;
                    ToOthers(peer, message);
                }
                break;
        }
    }

    private void Join(Peer peer, Room room, JObject message, bool created) {
        peer.InLobby = false;
        peer.Room = room;
        peer.Actor = ++room.LastActor;
        peer.Name = (string)message["name"];
        peer.Props = message["props"] as JObject ?? new JObject();
        room.Players.Add(peer);
        if (room.Master == 0) {
            room.Master = peer.Actor;
        }
        Send(peer, new JObject {
            ["op"] = "joined", ["room"] = room.Name, ["created"] = created, ["actor"] = peer.Actor, ["master"] = room.Master,
            ["players"] = new JArray(room.Players.Select(Describe))
        });
        ToOthers(peer, new JObject { ["op"] = "playerJoined", ["player"] = Describe(peer) });
        RoomsChanged();
    }

    private void LeaveRoom(Peer peer) {
        Room room = peer.Room;
        if (room == null) {
            return;
        }
        room.Players.Remove(peer);
        peer.Room = null;
        if (room.Players.Count == 0) {
            rooms.Remove(room);
        } else {
            if (room.Master == peer.Actor) {
                room.Master = room.Players.Min(p => p.Actor);
            }
            foreach (Peer other in room.Players) {
                Send(other, new JObject { ["op"] = "playerLeft", ["id"] = peer.Actor, ["master"] = room.Master });
            }
        }
        RoomsChanged();
    }

    private void RoomsChanged() {
        foreach (Peer peer in peers) {
            if (peer.InLobby) {
                Send(peer, new JObject { ["op"] = "rooms", ["rooms"] = OpenRooms(peer.Version) });
            }
        }
    }

    private JArray OpenRooms(string version) {
        return new JArray(rooms.Where(r => r.Version == version && r.Open).Select(r => r.Name));
    }

    private static JObject Describe(Peer peer) {
        return new JObject { ["id"] = peer.Actor, ["name"] = peer.Name, ["props"] = peer.Props };
    }

    /// <summary>
    /// A property set to null is removed, as PhotonPlayer.SetCustomProperties does.
    /// </summary>
    private static void MergeProps(JObject target, JObject changes) {
        foreach (JProperty change in changes.Properties()) {
            if (change.Value.Type == JTokenType.Null) {
                target.Remove(change.Name);
            } else {
                target[change.Name] = change.Value.DeepClone();
            }
        }
    }

    private void ToOthers(Peer sender, JObject message) {
        foreach (Peer other in sender.Room.Players) {
            if (other != sender) {
                Send(other, message);
            }
        }
    }

    private static void Send(Peer peer, JObject message) {
        try {
            peer.Writer.Write(message.ToString(Formatting.None) + "\n");
            peer.Writer.Flush();
        } catch (IOException) {
        } catch (ObjectDisposedException) {
        }
    }
}
