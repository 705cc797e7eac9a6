// Stand-in for the Unity engine: events with persistent listeners (the scene's wiring: a target
// and a public method name, cloned with their targets) and run-time listeners.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        internal readonly List<(Object target, string method)> calls = new List<(Object, string)>();
        readonly List<Delegate> _listeners = new List<Delegate>();

        /// <summary>Wires a target's public method, as a scene file would.</summary>
        public void AddPersistentListener(Object target, string methodName) => calls.Add((target, methodName));

        protected void Add(Delegate listener) => _listeners.Add(listener);

        protected void Call(params object[] args)
        {
            foreach (var (target, method) in calls.ToList())
                if (target)
                    Host.Send(target, method, args);
            foreach (var listener in _listeners.ToList())
                listener.DynamicInvoke(args);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void Invoke() => Call();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) => Call(arg0);
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => Add(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Call(arg0, arg1, arg2);
    }
}
