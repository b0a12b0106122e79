// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityAction (engine not available here): a list of
// listeners that Invoke calls in order. The host wires what the scene would wire, with AddListener.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase {
        internal readonly List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners() { listeners.Clear(); }

        // Copy for Instantiate: a listener on an object of the original is moved to that object's clone.
        internal UnityEventBase CloneFor(Func<object, object> remap) {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in listeners) {
                object target = d.Target == null ? null : remap(d.Target);
                copy.listeners.Add(ReferenceEquals(target, d.Target) ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke() {
            foreach (Delegate d in listeners.ToArray()) {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0) {
            foreach (Delegate d in listeners.ToArray()) {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
