// Stand-in for Unity's UnityEngine.Object (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Gives each object a counting instance id and a destroyed flag, which the equality operators
    /// and the bool conversion treat as null; Instantiate goes through Cloner, and Destroy is
    /// queued on Engine. Unity's DestroyImmediate is not here.
    /// </summary>
    public class Object {
        static int nextId = 1;

        internal readonly int instanceId = nextId++;
        internal bool destroyed;
        string objectName = "";

        public virtual string name {
            get { return objectName; }
            set { objectName = value ?? ""; }
        }

        // A destroyed object counts as null, as in Unity.
        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b) {
            bool an = ReferenceEquals(a, null), bn = ReferenceEquals(b, null);
            if (an && bn) {
                return true;
            }
            if (bn) {
                return !Alive(a);
            }
            if (an) {
                return !Alive(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) {
            if (other == null) {
                return !Alive(this);
            }
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode() { return instanceId; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original) {
            return Cloner.Instantiate(original, null, false, Vector3.zero, Quaternion.identity, false);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return Cloner.Instantiate(original, null, true, position, rotation, false);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) {
            return Cloner.Instantiate(original, parent, true, position, rotation, false);
        }

        public static Object Instantiate(Object original, Transform parent) {
            return Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity, false);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) {
            return Cloner.Instantiate(original, parent, false, Vector3.zero, Quaternion.identity, instantiateInWorldSpace);
        }

        public static T Instantiate<T>(T original) where T : Object {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        // Destroyed at the end of the current frame (or after t seconds).
        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) {
            if (Alive(obj)) {
                Engine.ScheduleDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target) {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (Alive(go)) {
                // Applies to the root of a child object, unlike Unity, which only warns and keeps
                // a non-root object in its scene.
                go.transform.root.gameObject.SetSceneRecursive(Engine.DontDestroySceneName);
            }
        }

        public static T FindObjectOfType<T>() where T : Object {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type) {
            foreach (Object o in Engine.FindObjects(type)) {
                return o;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object {
            List<T> found = new List<T>();
            foreach (Object o in Engine.FindObjects(typeof(T))) {
                found.Add((T)o);
            }
            return found.ToArray();
        }
    }
}
