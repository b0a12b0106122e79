// Part of the Unity engine stand-in: the object registry, life cycle, destroys, coroutines and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    internal static class Engine {
        internal const string DontDestroySceneName = "DontDestroyOnLoad";

        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeTimer> invokes = new List<InvokeTimer>();
        static readonly List<(Object obj, float at)> pendingDestroys = new List<(Object, float)>();

        // While > 0 (a scene is being built, a clone is being made) no life-cycle calls happen.
        internal static int deferDepth;

        sealed class InvokeTimer {
            internal MonoBehaviour target;
            internal string method;
            internal float due;
            internal float repeat;
            internal bool cancelled;
        }

        internal static void Reset() {
            foreach (GameObject go in gameObjects) {
                go.destroyed = true;
            }
            foreach (Component c in components) {
                c.destroyed = true;
            }
            gameObjects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            deferDepth = 0;
        }

        internal static void Register(GameObject go) { gameObjects.Add(go); }
        internal static void Register(Component c) { components.Add(c); }

        internal static string SceneForNewObject() {
            return SceneManagement.SceneManager.SceneForNewObject();
        }

        // Live objects that belong to a scene (not prefabs/assets).
        internal static IEnumerable<GameObject> SceneObjects() {
            foreach (GameObject go in gameObjects.ToArray()) {
                if (!go.destroyed && !go.IsAsset) {
                    yield return go;
                }
            }
        }

        // Components (or GameObjects) of active scene objects that are of the given type, in creation order.
        internal static IEnumerable<Object> FindObjects(Type type) {
            if (type == typeof(GameObject)) {
                foreach (GameObject go in SceneObjects()) {
                    if (go.activeInHierarchy) {
                        yield return go;
                    }
                }
                yield break;
            }
            foreach (Component c in components.ToArray()) {
                if (!c.destroyed && type.IsInstanceOfType(c) && c.owner.activeInHierarchy && !c.owner.IsAsset) {
                    yield return c;
                }
            }
        }

        // ---- life cycle ----

        internal static void BeginDefer() { deferDepth++; }

        // Runs the life cycle held back since BeginDefer: for `tree` only, or for everything when tree is null.
        internal static void EndDefer(GameObject tree) {
            deferDepth--;
            if (deferDepth == 0) {
                if (tree != null) {
                    RefreshTree(tree);
                } else {
                    RefreshAll();
                }
            }
        }

        internal static void RefreshAll() {
            foreach (GameObject go in gameObjects.ToArray()) {
                if (!go.destroyed && go.transform.parent == null) {
                    RefreshTree(go);
                }
            }
        }

        // Brings every component of the object and its children in line with its active/enabled state.
        internal static void RefreshTree(GameObject go) {
            if (deferDepth > 0 || go.destroyed) {
                return;
            }
            foreach (Component c in go.components.ToArray()) {
                Refresh(c);
            }
            foreach (Transform child in go.transform.children.ToArray()) {
                if (child.gameObject.transform.parent == go.transform) {
                    RefreshTree(child.gameObject);
                }
            }
        }

        // Awake on first activation, then OnEnable/OnDisable as the active and enabled state changes.
        internal static void Refresh(Component c) {
            if (deferDepth > 0 || c.destroyed || c.owner == null || c.owner.IsAsset) {
                return;
            }
            bool active = c.owner.activeInHierarchy && !c.destroying;
            if (active && !c.awoken) {
                c.awoken = true;
                c.EngineAwake();
                if (c.destroyed) {
                    return;
                }
                active = c.owner.activeInHierarchy && !c.destroying;
            }
            bool want = active && c.WantsEnabled;
            if (want && !c.enableCalled) {
                c.enableCalled = true;
                c.EngineEnable();
            } else if (!want && c.enableCalled) {
                c.enableCalled = false;
                c.EngineDisable();
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float delay) {
            pendingDestroys.Add((obj, Time.time + Math.Max(0f, delay)));
        }

        internal static void ProcessDestroys() {
            if (pendingDestroys.Count == 0) {
                return;
            }
            var due = new List<Object>();
            for (int i = pendingDestroys.Count - 1; i >= 0; i--) {
                if (pendingDestroys[i].at <= Time.time) {
                    due.Insert(0, pendingDestroys[i].obj);
                    pendingDestroys.RemoveAt(i);
                }
            }
            foreach (Object o in due) {
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj) {
            if (obj == null) {
                return;
            }
            if (obj is GameObject go) {
                DestroyGameObject(go);
            } else if (obj is Transform) {
                Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject.");
            } else if (obj is Component c) {
                c.destroying = true;
                Refresh(c);
                if (c.awoken && !c.owner.IsAsset) {
                    c.EngineDestroy();
                }
                c.owner.components.Remove(c);
                c.destroyed = true;
            } else {
                obj.destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject go) {
            var tree = new List<GameObject>();
            Collect(go, tree);
            // An asset tree is only marked destroyed here, with no OnDisable or OnDestroy calls;
            // Unity instead refuses to destroy assets with Destroy and logs an error.
            bool asset = go.IsAsset;
            foreach (GameObject g in tree) {
                g.destroying = true;
            }
            if (!asset) {
                foreach (GameObject g in tree) {
                    foreach (Component c in g.components.ToArray()) {
                        Refresh(c);
                    }
                }
                foreach (GameObject g in tree) {
                    foreach (Component c in g.components.ToArray()) {
                        if (c.awoken && !c.destroyed) {
                            c.EngineDestroy();
                        }
                    }
                }
            }
            Transform p = go.transform.parentTransform;
            if (p != null) {
                p.children.Remove(go.transform);
                go.transform.parentTransform = null;
            }
            foreach (GameObject g in tree) {
                foreach (Component c in g.components) {
                    c.destroyed = true;
                }
                g.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> into) {
            into.Add(go);
            foreach (Transform child in go.transform.children) {
                Collect(child.gameObject, into);
            }
        }

        // Drops destroyed objects from the registries.
        internal static void Compact() {
            gameObjects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(t => t.cancelled);
        }

        // ---- frame phases ----

        internal static void RunStarts() {
            foreach (Component c in components.ToArray()) {
                if (c is MonoBehaviour mb && !mb.started && mb.enableCalled && !mb.destroyed) {
                    mb.started = true;
                    if (Messages.Send(mb, "Start") is IEnumerator routine) {
                        mb.StartCoroutine(routine);
                    }
                }
            }
        }

        internal static void RunMessage(string message) {
            foreach (Component c in components.ToArray()) {
                if (c is MonoBehaviour mb && mb.started && mb.enableCalled && !mb.destroyed && Messages.Has(mb, message, 0)) {
                    Messages.Send(mb, message);
                }
            }
        }

        internal static void RunAnimators() {
            foreach (Component c in components.ToArray()) {
                if (c is Animator a && a.enableCalled && !a.destroyed) {
                    a.Advance();
                }
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            var co = new Coroutine(owner, routine);
            if (owner.destroyed || owner.owner == null || !owner.owner.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            co.Run();
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which) {
            foreach (Coroutine co in coroutines) {
                if (co.owner == owner && !co.done && which(co)) {
                    co.done = true;
                }
            }
        }

        internal static void StepCoroutines() {
            foreach (Coroutine co in coroutines.ToArray()) {
                if (co.done || co.lastRunFrame == Time.frameCount) {
                    continue;
                }
                if (co.owner.destroyed) {
                    co.done = true;
                    continue;
                }
                if (co.Ready()) {
                    co.Run();
                }
            }
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat) {
            if (Messages.Find(target.GetType(), method, 0) == null) {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            invokes.Add(new InvokeTimer { target = target, method = method, due = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method) {
            foreach (InvokeTimer t in invokes) {
                if (t.target == (object)target && (method == null || t.method == method)) {
                    t.cancelled = true;
                }
            }
        }

        internal static void StepInvokes() {
            foreach (InvokeTimer t in invokes.ToArray()) {
                if (t.cancelled || t.due > Time.time) {
                    continue;
                }
                if (t.target.destroyed) {
                    t.cancelled = true;
                    continue;
                }
                if (t.repeat > 0f) {
                    t.due += t.repeat;
                } else {
                    t.cancelled = true;
                }
                Messages.Send(t.target, t.method);
            }
        }
    }
}
