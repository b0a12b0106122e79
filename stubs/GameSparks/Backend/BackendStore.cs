// Stand-in for the game's cloud backend storage (GameSparks cloud not available here): the backend's state, kept in a JSON file.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Threading;

namespace GameSparks.Backend {
    /// <summary>
    /// The file is named by the setting WARZONE_BACKEND_STATE (default state/backend.json under
    /// the current directory). Each request holds the lock (Lock): under it the file is read anew
    /// and written after each change, so processes sharing the file keep each other's changes.
    /// </summary>
    internal static class BackendStore {
        private static JObject state;

        public static string StatePath {
            get {
                string path = Environment.GetEnvironmentVariable("WARZONE_BACKEND_STATE");
                if (string.IsNullOrEmpty(path)) {
                    path = Path.Combine("state", "backend.json");
                }
                return Path.GetFullPath(path);
            }
        }

        /// <summary>
        /// { "players": { playerId: player }, "leaderboards": { shortCode: [entry, ...] },
        /// "dataTables": { table: [row, ...] } (once uploaded) }
        /// </summary>
        public static JObject State {
            get {
                if (state == null) {
                    string path = StatePath;
                    state = File.Exists(path) ? (JObject)JsonText.Parse(File.ReadAllText(path)) : new JObject();
                    if (state["players"] == null) {
                        state["players"] = new JObject();
                    }
                    if (state["leaderboards"] == null) {
                        state["leaderboards"] = new JObject();
                    }
                }
                return state;
            }
        }

        public static JObject Players {
            get { return (JObject)State["players"]; }
        }

        /// <summary>
        /// The lock shared by the processes: the file beside the state file ending in ".lock", held
        /// open exclusively (tried again until no one else holds it). The state is read anew under it.
        /// </summary>
        public static IDisposable Lock() {
            string path = StatePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            while (true) {
                try {
                    FileStream held = new FileStream(path + ".lock", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                    state = null;
                    return held;
                } catch (IOException) {
                    Thread.Sleep(5);
                }
            }
        }

        public static void Save() {
            string path = StatePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(temp, state.ToString(Formatting.Indented));
            File.Move(temp, path, true);
        }
    }
}
