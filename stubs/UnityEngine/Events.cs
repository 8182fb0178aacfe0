// Plain stand-in for UnityEngine.Events and the editor's UnityEventTools, written for this
// project's callers: events with the persistent listeners that a scene or prefab wires, which
// Instantiate copies and points at the clone.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object[] arguments;
        }

        internal List<PersistentCall> persistent = new List<PersistentCall>();

        /// <summary>The persistent calls, each on a target that still exists (with its fixed
        /// argument, if it has one).</summary>
        protected void InvokeAll(params object[] args)
        {
            foreach (var call in persistent.ToList())
                if (call.target) call.method.Invoke(call.target, call.arguments ?? args);
        }

        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var clone = (UnityEventBase)Activator.CreateInstance(GetType());
            clone.persistent = persistent.Select(c => new PersistentCall { target = remap(c.target), method = c.method, arguments = c.arguments }).ToList();
            return clone;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() => InvokeAll();
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
    }
}

namespace UnityEditor.Events
{
    using UnityEngine;
    using UnityEngine.Events;

    /// <summary>The editor's wiring of an event to a method of a scene or prefab object, as the
    /// inspector stores it; the call's target must be a UnityEngine.Object.</summary>
    public static class UnityEventTools
    {
        static void Persist(UnityEventBase e, Delegate call, object[] arguments) =>
            e.persistent.Add(new UnityEventBase.PersistentCall { target = (Object)call.Target, method = call.Method, arguments = arguments });

        public static void AddPersistentListener(UnityEvent e, UnityAction call) => Persist(e, call, null);
        public static void AddPersistentListener<T0>(UnityEvent<T0> e, UnityAction<T0> call) => Persist(e, call, null);
        public static void AddPersistentListener<T0, T1>(UnityEvent<T0, T1> e, UnityAction<T0, T1> call) => Persist(e, call, null);
        public static void AddIntPersistentListener(UnityEventBase e, UnityAction<int> call, int argument) => Persist(e, call, new object[] { argument });
        public static void AddBoolPersistentListener(UnityEventBase e, UnityAction<bool> call, bool argument) => Persist(e, call, new object[] { argument });
        public static void AddStringPersistentListener(UnityEventBase e, UnityAction<string> call, string argument) => Persist(e, call, new object[] { argument });
    }
}
