// Part of the Unity engine stand-in: the host-facing API that plays Unity's part.
//
//   EngineLoop.Step(float deltaTime)      runs one frame: input edges, Time (scaled by Time.timeScale), pending
//                                         Starts, Physics2D callbacks, Update, Invoke timers, coroutines,
//                                         Animator states, end-of-frame destroys, pending scene loads.
//   EngineLoop.Reset()                    forgets every object (they then compare == null; no messages are sent),
//                                         scene, asset, timer, input state and loaded PlayerPrefs (for tests).
//   EngineLoop.MakePrefab(GameObject go)  turns a root object into a prefab asset: out of the scene, never runs
//                                         scripts; Object.Instantiate clones it. (Resources.Register does this too.)
//   SceneManager.RegisterScene(string name, Action build)   builder run by LoadScene/LoadSceneAsync at the end of
//                                         the next Step; the life cycle (Awake/OnEnable) runs after the builder
//                                         returns, as after a Unity scene load, and Start in the Step after.
//   Resources.Register(string path, Object asset)           what Resources.Load(path) returns.
//   Input.SetKey(KeyCode, bool down), Input.SetMouseButton(int, bool down), Input.SetMousePosition(Vector3)
//                                         a press is "down" during the next Step only.
//   Animator.AttachBehaviour(string trigger, StateMachineBehaviour b)   b belongs to the state that SetTrigger(trigger)
//                                         enters (null: the default state, played when the animator starts).
//   Button.Press()                        a player's click: onClick.Invoke() if the button is interactable.
//   new PointerEventData { button, position, delta, pointerCurrentRaycast }  for calling drag handlers.
//   Camera: orthographic along its forward axis, 2 * orthographicSize (default 10) world units high, on a fixed
//   Screen of 1920 x 1080; Physics.Raycast hits the ground plane z = 0. Debug.Log* writes to standard error.
// Settings (environment): WARZONE_PLAYERPREFS (PlayerPrefs file), WARZONE_DEVICE_ID (SystemInfo.deviceUniqueIdentifier).
namespace UnityEngine {
    public static class EngineLoop {
        public static void Step(float deltaTime) {
            Input.NextFrame();
            Time.Advance(deltaTime);
            Engine.RunStarts();
            Physics2D.Simulate();
            Engine.RunMessage("Update");
            Engine.StepInvokes();
            Engine.StepCoroutines();
            Engine.RunAnimators();
            Engine.ProcessDestroys();
            SceneManagement.SceneManager.ProcessPending();
            Engine.Compact();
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
