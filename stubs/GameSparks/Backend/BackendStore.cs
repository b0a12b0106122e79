// Stand-in for the game's cloud backend storage (GameSparks cloud not available here): the backend's state, kept in a JSON file.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;

namespace GameSparks.Backend {
    /// <summary>
    /// The file is named by the setting WARZONE_BACKEND_STATE (default state/backend.json under
    /// the current directory). It is read at first use and written after each change; when the
    /// setting names another file, or another process has written the file since, it is read again.
    /// </summary>
    internal static class BackendStore {
        private static JObject state;
        private static string loadedPath;
        private static DateTime loadedWriteTime;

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
                string path = StatePath;
                DateTime writeTime = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
                if (state == null || path != loadedPath || writeTime != loadedWriteTime) {
                    state = writeTime == DateTime.MinValue ? new JObject() : (JObject)JsonText.Parse(File.ReadAllText(path));
                    loadedPath = path;
                    loadedWriteTime = writeTime;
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

        public static void Save() {
            string path = StatePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            string temp = path + ".tmp";
            File.WriteAllText(temp, state.ToString(Formatting.Indented));
            File.Move(temp, path, true);
            loadedPath = path;
            loadedWriteTime = File.GetLastWriteTimeUtc(path);
        }
    }
}
