// Stand-in for TrueSync's TrueSync.TrueSyncManager (lockstep library not available here).
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TrueSync {
    /// <summary>
    /// Runs the lockstep simulation of the scene. Update (called by the engine's frame loop) adds
    /// the frame time and runs one tick per lockedTimeStep that has passed. The first tick starts
    /// the session: one instance of each player prefab per player (owner set), then OnSyncedStart.
    /// Each tick: OnSyncedStart for behaviours not seen before; OnSyncedInput of the local player's
    /// behaviours into that player's input; then, once the inputs of all players for the tick are
    /// there, OnSyncedUpdate of every behaviour with its owner's input.
    /// Players are the Photon room's players (ordered by id), or only the local Photon player when
    /// not in a room. With one player the tick runs at once. With more, the ticks are numbered
    /// from 1: the local input of a tick goes to the others through Photon (once), and the tick
    /// runs when every other player's input for it has come, so all clients run the same ticks
    /// with the same inputs. Each missing input is waited for as long as it takes (the other
    /// client runs its frames meanwhile, or its player is idle at its prompt); only when that
    /// player left the room or the connection ended does the frame go on without the tick.
    /// </summary>
    public class TrueSyncManager : MonoBehaviour {
        private static TrueSyncManager current;

        /// <summary>
        /// Each prefab is instantiated once per player when the session starts.
        /// </summary>
        public GameObject[] playerPrefabs;

        /// <summary>
        /// Simulated time of one tick, in seconds.
        /// </summary>
        public FP lockedTimeStep = 0.02f;

        private readonly List<TSPlayerInfo> players = new List<TSPlayerInfo>();
        private TSPlayerInfo localPlayer;
        private readonly List<TrueSyncBehaviour> behaviours = new List<TrueSyncBehaviour>();
        private readonly HashSet<TrueSyncBehaviour> known = new HashSet<TrueSyncBehaviour>(ReferenceEqualityComparer.Instance);
        private bool started;
        private double pendingTime;
        private InputData pendingLocalInput;
        private readonly Dictionary<byte, int> actorIds = new Dictionary<byte, int>();
        private readonly Dictionary<byte, InputData> remoteInputs = new Dictionary<byte, InputData>();
        private int tick = 1;
        private int sentTick;

        /// <summary>
        /// The tick length of the running manager, zero when there is none.
        /// </summary>
        public static FP DeltaTime {
            get { return current != null ? current.lockedTimeStep : 0; }
        }

        /// <summary>
        /// A session with other players runs: its exchange of inputs paces the frames.
        /// </summary>
        internal static bool PacesFrames {
            get { return current != null && current.players.Count > 1; }
        }

        private void Awake() {
            current = this;
        }

        private void OnDestroy() {
            if (current == this) {
                current = null;
            }
        }

        private void Update() {
            // The small tolerance keeps a frame of exactly one step from being read as just short of it.
            double step = lockedTimeStep.AsFloat();
            pendingTime += Time.deltaTime;
            while (pendingTime + 1e-6 >= step) {
                if (!RunTick()) {
                    // An input that will not come (its player left, or the connection ended): time does not run ahead of the tick.
                    pendingTime = step;
                    return;
                }
                pendingTime -= step;
            }
        }

        private bool RunTick() {
            if (!started) {
                StartSession();
            }
            StartNewBehaviours();

            if (pendingLocalInput == null) {
                pendingLocalInput = CollectLocalInput();
            }
            Dictionary<byte, InputData> inputs;
            if (!TryGetTickInputs(pendingLocalInput, out inputs)) {
                return false;
            }
            pendingLocalInput = null;

            foreach (TrueSyncBehaviour behaviour in behaviours.ToArray()) {
                if (!IsRunning(behaviour)) {
                    continue;
                }
                InputData input;
                if (behaviour.owner == null || !inputs.TryGetValue(behaviour.owner.Id, out input)) {
                    input = InputData.Empty;
                }
                TrueSyncInput.BeginRead(input);
                try {
                    behaviour.OnSyncedUpdate();
                } finally {
                    TrueSyncInput.End();
                }
            }
            return true;
        }

        private void StartSession() {
            started = true;
            PhotonPlayer[] roomPlayers = PhotonNetwork.playerList;
            if (roomPlayers.Length == 0) {
                roomPlayers = new PhotonPlayer[] { PhotonNetwork.player };
            }
            System.Array.Sort(roomPlayers, (a, b) => a.ID.CompareTo(b.ID));
            for (int i = 0; i < roomPlayers.Length; i++) {
                TSPlayerInfo info = new TSPlayerInfo((byte)(i + 1), roomPlayers[i].name);
                players.Add(info);
                actorIds[info.Id] = roomPlayers[i].ID;
                if (roomPlayers[i] == PhotonNetwork.player) {
                    localPlayer = info;
                }
            }

            // Scene behaviours first, then the players' instances in player order.
            StartNewBehaviours();
            if (playerPrefabs == null) {
                return;
            }
            foreach (TSPlayerInfo player in players) {
                foreach (GameObject prefab in playerPrefabs) {
                    GameObject instance = (GameObject)Instantiate(prefab);
                    foreach (TrueSyncBehaviour behaviour in instance.GetComponentsInChildren<TrueSyncBehaviour>()) {
                        behaviour.owner = player;
                        Add(behaviour);
                    }
                }
            }
        }

        /// <summary>
        /// Takes in the behaviours that appeared since the last tick and drops destroyed ones.
        /// </summary>
        private void StartNewBehaviours() {
            foreach (TrueSyncBehaviour gone in behaviours.FindAll(b => b == null)) {
                known.Remove(gone);
            }
            behaviours.RemoveAll(b => b == null);
            foreach (TrueSyncBehaviour behaviour in FindObjectsOfType<TrueSyncBehaviour>()) {
                Add(behaviour);
            }
        }

        private void Add(TrueSyncBehaviour behaviour) {
            if (!known.Add(behaviour)) {
                return;
            }
            behaviours.Add(behaviour);
            behaviour.OnSyncedStart();
        }

        private InputData CollectLocalInput() {
            InputData input = new InputData();
            TrueSyncInput.BeginWrite(input);
            try {
                foreach (TrueSyncBehaviour behaviour in behaviours.ToArray()) {
                    if (IsRunning(behaviour) && behaviour.owner == localPlayer) {
                        behaviour.OnSyncedInput();
                    }
                }
            } finally {
                TrueSyncInput.End();
            }
            return input;
        }

        /// <summary>
        /// The inputs of all players for the current tick, by player id: the local one, and the
        /// others' from Photon, waited for. False when one will not come.
        /// </summary>
        private bool TryGetTickInputs(InputData localInput, out Dictionary<byte, InputData> inputs) {
            inputs = new Dictionary<byte, InputData>();
            inputs[localPlayer.Id] = localInput;
            if (players.Count == 1) {
                return true;
            }
            if (sentTick != tick) {
                PhotonNetwork.SendLockstepInput(tick, localInput.ToJson());
                sentTick = tick;
            }
            foreach (TSPlayerInfo player in players) {
                if (player == localPlayer || remoteInputs.ContainsKey(player.Id)) {
                    continue;
                }
                JToken data;
                if (!PhotonNetwork.TakeLockstepInput(actorIds[player.Id], tick, out data)) {
                    return false;
                }
                remoteInputs[player.Id] = InputData.FromJson(data);
            }
            foreach (var remote in remoteInputs) {
                inputs[remote.Key] = remote.Value;
            }
            remoteInputs.Clear();
            tick++;
            return true;
        }

        private static bool IsRunning(TrueSyncBehaviour behaviour) {
            return behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }
    }
}
