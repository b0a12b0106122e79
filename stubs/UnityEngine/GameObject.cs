// Stand-in for Unity's UnityEngine.GameObject (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Keeps its components in a list whose first entry is the Transform and works out activity by
    /// walking the parent chain; each new object and component is registered with Engine, and the
    /// lookups skip components flagged destroyed. Unlike Unity, GetComponentInParent is internal
    /// here, and no lookup takes a type name string.
    /// </summary>
    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal Transform transformComponent;
        internal bool activeSelfFlag = true;
        internal bool destroying;
        internal bool isAssetRoot;
        internal string sceneName;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) {
            this.name = name;
            sceneName = Engine.SceneForNewObject();
            transformComponent = new Transform();
            transformComponent.gameObject = this;
            components.Add(transformComponent);
            Engine.Register(this);
            Engine.Register(transformComponent);
        }

        public GameObject gameObject { get { return this; } }

        public Transform transform { get { return transformComponent; } }

        public int layer { get; set; }

        public string tag {
            get { return tagName; }
            set { tagName = value ?? "Untagged"; }
        }

        public bool activeInHierarchy {
            get {
                if (destroyed || destroying || !activeSelfFlag) {
                    return false;
                }
                Transform p = transformComponent.parentTransform;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        // Obsolete Unity spelling of activeSelf/SetActive.
        public bool active {
            get { return activeInHierarchy; }
            set { SetActive(value); }
        }

        public void SetActive(bool value) {
            if (destroyed || activeSelfFlag == value) {
                return;
            }
            activeSelfFlag = value;
            Engine.RefreshTree(this);
        }

        // True when this object belongs to an asset (a prefab), which never runs its scripts.
        internal bool IsAsset { get { return transformComponent.root.gameObject.isAssetRoot; } }

        internal void SetSceneRecursive(string scene) {
            sceneName = scene;
            foreach (Transform child in transformComponent.children) {
                child.gameObject.SetSceneRecursive(scene);
            }
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            if (type == typeof(Transform)) {
                return transformComponent;
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(c);
            Engine.Refresh(c);
            return c;
        }

        // Adds a freshly made component without running its life cycle (the caller does that).
        internal void AttachComponent(Component c) {
            c.gameObject = this;
            if (c is Transform t) {
                // A RectTransform replaces the plain Transform, keeping place and hierarchy.
                t.TakeOver(transformComponent);
                components[components.IndexOf(transformComponent)] = t;
                transformComponent.destroyed = true;
                transformComponent = t;
            } else {
                components.Add(c);
            }
            Engine.Register(c);
        }

        public T GetComponent<T>() {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type) {
            foreach (Component c in components) {
                if (!c.destroyed && type.IsInstanceOfType(c)) {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() {
            List<T> found = new List<T>();
            CollectComponents(typeof(T), found);
            return found.ToArray();
        }

        internal void CollectComponents<T>(Type type, List<T> found) {
            foreach (Component c in components) {
                if (!c.destroyed && type.IsInstanceOfType(c)) {
                    found.Add((T)(object)c);
                }
            }
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive) {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            List<T> found = new List<T>();
            CollectInChildren(typeof(T), includeInactive, found);
            return found.ToArray();
        }

        void CollectInChildren<T>(Type type, bool includeInactive, List<T> found) {
            if (!includeInactive && !activeInHierarchy) {
                return;
            }
            CollectComponents(type, found);
            foreach (Transform child in transformComponent.children) {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        internal T GetComponentInParent<T>() {
            for (Transform t = transformComponent; t != null; t = t.parentTransform) {
                if (t.gameObject.activeInHierarchy) {
                    Component c = t.gameObject.GetComponent(typeof(T));
                    if (c != null) {
                        return (T)(object)c;
                    }
                }
            }
            return default(T);
        }

        // First active scene object with this name.
        public static GameObject Find(string name) {
            // Compares the whole name only, so a name such as a/b is matched literally, unlike
            // Unity, which reads slashes as a path down the hierarchy.
            foreach (GameObject go in Engine.SceneObjects()) {
                if (go.name == name && go.activeInHierarchy) {
                    return go;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects()) {
                if (go.tagName == tag && go.activeInHierarchy) {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
