// Part of the Unity engine stand-in: the host-facing API that plays Unity's part.
//
//   EngineLoop.Step(float deltaTime)      runs one frame: input edges, Time (scaled by Time.timeScale), pending
//                                         Starts, Physics2D callbacks, Update, Invoke timers, coroutines,
//                                         Animator states, LateUpdate, end-of-frame destroys, pending scene loads.
//   EngineLoop.Reset()                    forgets every object, scene, asset, timer and input state (for tests).
//   EngineLoop.MakePrefab(GameObject go)  turns a root object into a prefab asset: out of the scene, never runs
//                                         scripts; Object.Instantiate clones it. (Resources.Register does this too.)
//   SceneManager.RegisterScene(string name, Action build)   builder run by LoadScene/LoadSceneAsync; the life cycle
//                                         (Awake/OnEnable) runs after the builder returns, as after a Unity scene load.
//   Resources.Register(string path, Object asset)           what Resources.Load(path) returns.
//   Input.SetKey(KeyCode, bool down), Input.SetMouseButton(int, bool down), Input.SetMousePosition(Vector3)
//                                         a press is "down" during the next Step only.
// Settings (environment): WARZONE_PLAYERPREFS (PlayerPrefs file), WARZONE_DEVICE_ID (SystemInfo.deviceUniqueIdentifier).
namespace UnityEngine {
    public static class EngineLoop {
        public static void Step(float deltaTime) {
            Engine.inFrame = true;
            try {
                Input.NextFrame();
                Time.Advance(deltaTime);
                Engine.RunStarts();
                Physics2D.Simulate();
                Engine.RunMessage("Update");
                Engine.StepInvokes();
                Engine.StepCoroutines();
                Engine.RunAnimators();
                Engine.RunMessage("LateUpdate");
                Engine.ProcessDestroys();
                SceneManagement.SceneManager.ProcessPending();
                Engine.Compact();
            } finally {
                Engine.inFrame = false;
            }
        }

        public static void Reset() {
            Engine.Reset();
            SceneManagement.SceneManager.Reset();
            Resources.Reset();
            Input.Reset();
            Time.Reset();
            Physics2D.Reset();
            PlayerPrefs.Reset();
        }

        public static void MakePrefab(GameObject go) {
            if (go.transform.parent != null) {
                go.transform.SetParent(null, true);
            }
            go.isAssetRoot = true;
            go.SetSceneRecursive(null);
        }
    }
}
