// Stand-in for Unity's UnityEngine.MonoBehaviour (engine not available here).
using System.Collections;

namespace UnityEngine {
    /// <summary>
    /// Forwards life-cycle calls as named messages and hands coroutines and Invoke timers to
    /// Engine; unlike Unity, there is no StartCoroutine or StopCoroutine taking a method name, and
    /// no IsInvoking.
    /// </summary>
    public class MonoBehaviour : Behaviour {
        internal bool started;

        internal override void EngineAwake() { Messages.Send(this, "Awake"); }
        internal override void EngineEnable() { Messages.Send(this, "OnEnable"); }

        internal override void EngineDisable() {
            if (owner == null || !owner.activeInHierarchy) {
                // Unity stops the coroutines of a deactivated object, not of a disabled behaviour.
                StopAllCoroutines();
            }
            Messages.Send(this, "OnDisable");
        }

        internal override void EngineDestroy() {
            StopAllCoroutines();
            Messages.Send(this, "OnDestroy");
        }

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) {
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine) {
            Engine.StopCoroutines(this, c => c == routine);
        }

        public void StopAllCoroutines() {
            Engine.StopCoroutines(this, c => true);
        }

        // Calls the parameterless method of that name after `time` seconds.
        public void Invoke(string methodName, float time) {
            Engine.AddInvoke(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            Engine.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke() { Engine.CancelInvoke(this, null); }

        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }
}
