// Stand-in for Unity's UnityEngine.Animator (engine not available here). It holds its parameters; its states are
// blank art that finish at once. The host attaches StateMachineBehaviours to states with AttachBehaviour: the
// default state (trigger null) is entered and left once each time the animator starts (is enabled), the state of a
// trigger each time SetTrigger names it; both happen in the frame loop's animation phase, after Update. The
// animator then rests, so the current state is always the default state, named "Default".
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class Animator : Behaviour {
        internal const string DefaultStateName = "Default";

        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly List<(string trigger, StateMachineBehaviour behaviour)> states = new List<(string, StateMachineBehaviour)>();
        readonly List<string> pendingTriggers = new List<string>();
        bool defaultPending;

        // Host side: `behaviour` belongs to the state that `trigger` enters (null: the default state).
        public void AttachBehaviour(string trigger, StateMachineBehaviour behaviour) {
            states.Add((trigger, behaviour));
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour {
            foreach (var s in states) {
                if (s.behaviour is T t) {
                    return t;
                }
            }
            return null;
        }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public void SetTrigger(string name) {
            if (!pendingTriggers.Contains(name)) {
                pendingTriggers.Add(name);
            }
        }

        public bool GetBool(string name) {
            if (pendingTriggers.Contains(name)) {
                return true;
            }
            return parameters.TryGetValue(name, out object v) && v is bool b && b;
        }

        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(DefaultStateName); }

        internal override void EngineEnable() { defaultPending = true; }

        // The animation phase of a frame: plays the default state if the animator just started, then the pending triggers.
        internal void Advance() {
            if (defaultPending) {
                defaultPending = false;
                Play(null, DefaultStateName);
            }
            while (pendingTriggers.Count > 0 && enableCalled && !destroyed) {
                string trigger = pendingTriggers[0];
                pendingTriggers.RemoveAt(0);
                Play(trigger, trigger);
            }
        }

        void Play(string trigger, string stateName) {
            var info = new AnimatorStateInfo(stateName);
            var inState = new List<StateMachineBehaviour>();
            foreach (var s in states) {
                if (s.trigger == trigger) {
                    inState.Add(s.behaviour);
                }
            }
            foreach (StateMachineBehaviour b in inState) {
                Call(() => b.OnStateEnter(this, info, 0));
            }
            foreach (StateMachineBehaviour b in inState) {
                Call(() => b.OnStateExit(this, info, 0));
            }
        }

        static void Call(Action a) {
            try {
                a();
            } catch (Exception e) {
                Debug.LogException(e);
            }
        }

        // Instantiate gives each clone its own copies of the state behaviours.
        internal override void AfterClone(Component original, Func<Object, Object> cloneAsset) {
            var from = (Animator)original;
            foreach (var s in from.states) {
                states.Add((s.trigger, (StateMachineBehaviour)cloneAsset(s.behaviour)));
            }
            foreach (var p in from.parameters) {
                parameters[p.Key] = p.Value;
            }
        }
    }

    public struct AnimatorStateInfo {
        readonly string stateName;
        internal AnimatorStateInfo(string name) { stateName = name; }
        public bool IsName(string name) { return name == stateName; }
    }

    public abstract class StateMachineBehaviour : ScriptableObject {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }
}
