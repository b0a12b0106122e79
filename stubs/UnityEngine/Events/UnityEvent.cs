// Stand-in for Unity's UnityEngine.Events.UnityEvent and UnityAction (engine not available here): a list of
// listeners that Invoke calls in order. The host wires what the scene would wire, with AddListener.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();

    [Serializable]
    public abstract class UnityEventBase {
        internal readonly List<Delegate> listeners = new List<Delegate>();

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

        public void Invoke() {
            foreach (Delegate d in listeners.ToArray()) {
                ((UnityAction)d)();
            }
        }
    }
}
