// Stand-in for the connection of Photon's client library to the Photon server, which here is the relay (PhotonRelay) on this machine.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// One TCP connection to the relay on 127.0.0.1, JSON objects one a line. A reader thread queues
/// what arrives for the main thread (PhotonNetwork takes the queue each frame), except the
/// lockstep inputs of other players, which are kept by sender and tick until TrueSync takes them.
/// When the connection ends, a message {"op":"closed"} is queued.
/// </summary>
internal sealed class PhotonConnection {
    private readonly TcpClient client;
    private readonly StreamWriter writer;
    private readonly ConcurrentQueue<JObject> received = new ConcurrentQueue<JObject>();
    private readonly Dictionary<(int, int), JToken> inputs = new Dictionary<(int, int), JToken>();
    private readonly HashSet<int> leftActors = new HashSet<int>();
    private bool closed;

    private PhotonConnection(TcpClient client) {
        this.client = client;
        writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false));
        new Thread(Read) { IsBackground = true, Name = "photon reader" }.Start();
    }

    /// <summary>
    /// Connects to 127.0.0.1:port; throws SocketException when nothing listens there.
    /// </summary>
    internal static PhotonConnection Open(int port) {
        TcpClient client = new TcpClient();
        client.NoDelay = true;
        client.Connect(IPAddress.Loopback, port);
        return new PhotonConnection(client);
    }

    internal void Send(JObject message) {
        try {
            lock (writer) {
                writer.Write(message.ToString(Formatting.None) + "\n");
                writer.Flush();
            }
        } catch (IOException) {
            // The reader sees the end of the connection and reports it.
        } catch (ObjectDisposedException) {
        }
    }

    internal bool TryReceive(out JObject message) {
        return received.TryDequeue(out message);
    }

    internal void Close() {
        client.Close();
    }

    /// <summary>
    /// Forgets the inputs and departures of an earlier room.
    /// </summary>
    internal void ClearRoom() {
        lock (inputs) {
            inputs.Clear();
            leftActors.Clear();
        }
    }

    /// <summary>
    /// Takes the input that player `actor` sent for `tick`, waiting for it as long as it takes.
    /// False when that player left, or the connection ended.
    /// </summary>
    internal bool TakeInput(int actor, int tick, out JToken data) {
        lock (inputs) {
            while (!inputs.Remove((actor, tick), out data)) {
                if (closed || leftActors.Contains(actor)) {
                    return false;
                }
                Monitor.Wait(inputs);
            }
            return true;
        }
    }

    private void Read() {
        try {
            StreamReader reader = new StreamReader(client.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null) {
                JObject message = JObject.Parse(line);
                string op = (string)message["op"];
                if (op == "input") {
                    lock (inputs) {
                        inputs[((int)message["from"], (int)message["tick"])] = message["data"];
                        Monitor.PulseAll(inputs);
                    }
                    continue;
                }
                if (op == "playerLeft") {
                    lock (inputs) {
                        leftActors.Add((int)message["id"]);
                        Monitor.PulseAll(inputs);
                    }
                }
                received.Enqueue(message);
            }
        } catch (IOException) {
        } catch (ObjectDisposedException) {
        } catch (JsonException) {
        }
        lock (inputs) {
            closed = true;
            Monitor.PulseAll(inputs);
        }
        received.Enqueue(new JObject { ["op"] = "closed" });
    }
}
