// Stand-in for the Unity engine (not the engine itself): MonoBehaviour with coroutines and
// Invoke, and the yield instructions that the scripts use.
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Start(routine, null);
        Coroutine Start(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine(this, routine, methodName);
            PlayerLoop.coroutines.Add(co);
            try { co.Step(); }
            catch (Exception ex) { co.finished = true; PlayerLoop.Report(ex); }
            return co;
        }
        public Coroutine StartCoroutine(string methodName) => Start((IEnumerator)PlayerLoop.Call(this, methodName, null), methodName);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.finished = true; }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in PlayerLoop.coroutines) if (c.owner == this && c.Routine == routine) c.finished = true;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in PlayerLoop.coroutines) if (c.owner == this && c.methodName == methodName) c.finished = true;
        }
        public void Invoke(string methodName, float time) => PlayerLoop.invokes.Add(new PlayerLoop.Invocation(this, methodName, PlayerLoop.time + time, -1));
        public void CancelInvoke() => PlayerLoop.invokes.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => PlayerLoop.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { isDone = true; completed?.Invoke(this); }
    }

    /// <summary>A running coroutine: an iterator that the frame loop steps by its yields.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly System.Collections.Generic.Stack<IEnumerator> stack = new System.Collections.Generic.Stack<IEnumerator>();
        internal readonly string methodName;
        internal IEnumerator Routine { get; }
        internal bool finished;
        object waitingFor;
        float waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner; Routine = routine; this.methodName = methodName; stack.Push(routine);
        }

        internal bool WaitsForEndOfFrame => waitingFor is WaitForEndOfFrame;

        /// <summary>Resumes the routine when what it waits for is over; phase "end" is the end of the frame.</summary>
        internal void Resume(bool endOfFrame)
        {
            if (finished) return;
            if (owner == null || !owner.gameObject || !owner.gameObject.activeInHierarchy) { finished = true; return; }
            if (endOfFrame != WaitsForEndOfFrame) return;
            switch (waitingFor)
            {
                // Each wait is measured against the loop's own clock, which gains a fixed 0.02
                // seconds per frame, unlike Unity, where the clock follows the real (scaled)
                // length of each frame.
                case WaitForSeconds _: if (PlayerLoop.time < waitUntil) return; break;
                case Coroutine c: if (!c.finished) return; break;
                case AsyncOperation op: if (!op.isDone) return; break;
                case CustomYieldInstruction cy: if (cy.keepWaiting) return; break;
            }
            Step();
        }

        internal void Step()
        {
            while (stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext()) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { stack.Push(nested); continue; }
                waitingFor = y;
                if (y is WaitForSeconds w) waitUntil = PlayerLoop.time + w.seconds;
                return;
            }
            finished = true;
        }
    }
}
