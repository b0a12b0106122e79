// Stand-in for Unity's UnityEngine.Component (engine not available here).
using System;

namespace UnityEngine {
    public class Component : Object {
        internal GameObject owner;
        // Life-cycle state kept by the engine loop.
        internal bool awoken;
        internal bool enableCalled;
        internal bool destroying;

        public GameObject gameObject {
            get { return owner; }
            internal set { owner = value; }
        }

        public Transform transform { get { return owner?.transformComponent; } }

        public override string name {
            get { return owner != null ? owner.name : base.name; }
            set {
                if (owner != null) {
                    owner.name = value;
                } else {
                    base.name = value;
                }
            }
        }

        public string tag {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        internal T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        // Whether this component wants to be enabled (Behaviour.enabled); the engine adds the object's state.
        internal virtual bool WantsEnabled { get { return true; } }

        // Engine hooks; MonoBehaviour turns them into script messages.
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }

        // Called by Instantiate on the copy, after its saved fields were copied; cloneAsset copies a non-scene object.
        internal virtual void AfterClone(Component original, Func<Object, Object> cloneAsset) { }
    }
}
