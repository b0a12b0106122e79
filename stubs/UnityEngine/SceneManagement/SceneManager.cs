// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager, Scene and LoadSceneMode (engine not available here).
// Scenes are built by code: the host registers a builder per scene name (SceneManager.RegisterScene).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement {
    public enum LoadSceneMode { Single, Additive }

    public struct Scene {
        readonly string sceneName;
        internal Scene(string name) { sceneName = name; }
        public string name { get { return sceneName; } }
    }

    public static class SceneManager {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<string> loaded = new List<string>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static string activeScene;
        static string buildingScene;

        // Host side: `build` creates the scene's objects when the scene is loaded by name.
        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        public static Scene GetActiveScene() { return new Scene(activeScene); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

        // The load happens at the end of the current frame (or of the next EngineLoop.Step), as in Unity.
        public static void LoadScene(string sceneName, LoadSceneMode mode) {
            Queue(sceneName, mode, null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) {
            var op = new AsyncOperation();
            Queue(sceneName, mode, op);
            return op;
        }

        // Destroys the scene's objects at once (Unity's old synchronous unload).
        public static bool UnloadScene(string sceneName) {
            if (!loaded.Contains(sceneName)) {
                return false;
            }
            loaded.Remove(sceneName);
            DestroyObjectsOf(name => name == sceneName);
            if (activeScene == sceneName) {
                activeScene = loaded.Count > 0 ? loaded[0] : null;
            }
            return true;
        }

        static void Queue(string sceneName, LoadSceneMode mode, AsyncOperation op) {
            if (!builders.ContainsKey(sceneName)) {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending.Add((sceneName, mode, op));
        }

        internal static void ProcessPending() {
            while (pending.Count > 0) {
                var next = pending[0];
                pending.RemoveAt(0);
                Load(next.name, next.mode);
                if (next.op != null) {
                    next.op.isDone = true;
                }
            }
        }

        static void Load(string sceneName, LoadSceneMode mode) {
            if (mode == LoadSceneMode.Single) {
                DestroyObjectsOf(name => name != Engine.DontDestroySceneName);
                loaded.Clear();
            }
            loaded.Remove(sceneName);
            loaded.Add(sceneName);
            if (mode == LoadSceneMode.Single || activeScene == null) {
                activeScene = sceneName;
            }
            string previous = buildingScene;
            buildingScene = sceneName;
            Engine.BeginDefer();
            try {
                builders[sceneName]();
            } finally {
                buildingScene = previous;
                Engine.EndDefer(null);
            }
        }

        static void DestroyObjectsOf(Predicate<string> scene) {
            foreach (GameObject go in Engine.SceneObjects()) {
                if (!go.destroyed && go.transform.parent == null && scene(go.sceneName)) {
                    Engine.DestroyNow(go);
                }
            }
        }

        // The scene a new object belongs to: the one being built, else the active one.
        internal static string SceneForNewObject() { return buildingScene ?? activeScene; }

        internal static void Reset() {
            builders.Clear();
            loaded.Clear();
            pending.Clear();
            activeScene = null;
            buildingScene = null;
        }
    }
}
