// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, CustomYieldInstruction, WaitUntil (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction { }

    // A running coroutine: a stack of nested enumerators advanced by the frame loop.
    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal float resumeAt;
        internal int lastRunFrame = -1;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready() {
            if (waitingFor is WaitForSeconds) {
                return Time.time >= resumeAt;
            }
            if (waitingFor is Coroutine c) {
                return c.done;
            }
            if (waitingFor is AsyncOperation op) {
                return op.isDone;
            }
            return true;
        }

        // Runs until the next yield that must wait, or to the end.
        internal void Run() {
            lastRunFrame = Time.frameCount;
            waitingFor = null;
            while (!done && stack.Count > 0) {
                IEnumerator top = stack.Peek();
                bool moved;
                try {
                    moved = top.MoveNext();
                } catch (Exception e) {
                    Debug.LogException(e);
                    done = true;
                    break;
                }
                if (done) {
                    break;
                }
                if (!moved) {
                    stack.Pop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) {
                    stack.Push(nested);
                    continue;
                }
                if (y is Coroutine c && c.done) {
                    continue;
                }
                waitingFor = y;
                if (y is WaitForSeconds w) {
                    resumeAt = Time.time + w.seconds;
                }
                return;
            }
            done = true;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A yield that waits as long as keepWaiting is true (checked once a frame).
    public abstract class CustomYieldInstruction : IEnumerator {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
}
