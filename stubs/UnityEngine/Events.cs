// Stand-in for the Unity engine (not the engine itself): UnityAction and UnityEvent, with runtime
// listeners and persistent calls (a target object and a method, as a scene or prefab stores them;
// a copy made by Instantiate points them at the copy's objects).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        internal sealed class PersistentCall
        {
            public Object target; public MethodInfo method; public object[] args;
        }
        internal List<PersistentCall> persistent = new List<PersistentCall>();
        internal List<Delegate> runtime = new List<Delegate>();

        /// <summary>A persistent call, as the editor stores one: the delegate's target must be an Object;
        /// with args, the call always passes them (a static argument), else it passes the event's own.</summary>
        public void AddPersistentListener(Delegate call, params object[] args)
        {
            if (!(call.Target is Object target)) throw new ArgumentException("a persistent call needs an Object target");
            persistent.Add(new PersistentCall { target = target, method = call.Method, args = args.Length > 0 ? args : null });
        }
        public void RemoveAllListeners() => runtime.Clear();
        /// <summary>The listeners in the order they were added: persistent calls first, as in Unity.</summary>
        public IEnumerable<string> Describe() =>
            persistent.Select(p => p.target.name + "." + p.method.Name + "(" + string.Join(", ", p.args ?? new object[0]) + ")")
                .Concat(runtime.Select(d => d.Method.Name));

        protected void InvokeAll(object[] eventArgs)
        {
            foreach (PersistentCall p in persistent.ToList())
            {
                if (p.target == null) continue;
                object[] a = p.args ?? eventArgs.Take(p.method.GetParameters().Length).ToArray();
                try { p.method.Invoke(p.target, a); }
                catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
            }
            foreach (Delegate d in runtime.ToList())
                try { d.DynamicInvoke(eventArgs); }
                catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
        }

        internal UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => new PersistentCall
            {
                target = map.TryGetValue(p.target, out object t) ? (Object)t : p.target,
                method = p.method, args = p.args
            }).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void Invoke() => InvokeAll(new object[0]);
    }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => runtime.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }
}
