using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// Named events between objects. RegisterAll subscribes every method of an object marked with
/// Handler; Invoke calls each handler of that name. Handlers on destroyed objects are dropped.
/// </summary>
public static class Messenger
{
    /// <summary>
    /// Marks a method, public or private, as a handler of eventName. The method takes no
    /// parameter or the one argument of Invoke.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class Handler : Attribute
    {
        public string eventName;

        /// <summary>
        /// The bool is accepted as callers pass it; nothing depends on it.
        /// </summary>
        public Handler(string eventName, bool option = true)
        {
            this.eventName = eventName;
        }
    }

    private class Subscriber
    {
        public object target;
        public MethodInfo method;
    }

    private static Dictionary<string, List<Subscriber>> handlers = new Dictionary<string, List<Subscriber>>();

    public static void RegisterAll(object target)
    {
        var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        foreach (var method in target.GetType().GetMethods(flags))
        {
            foreach (Handler handler in method.GetCustomAttributes(typeof(Handler), true))
            {
                List<Subscriber> list;
                if (!handlers.TryGetValue(handler.eventName, out list))
                {
                    list = new List<Subscriber>();
                    handlers.Add(handler.eventName, list);
                }
                list.Add(new Subscriber { target = target, method = method });
            }
        }
    }

    public static void Invoke(string eventName)
    {
        Invoke(eventName, null);
    }

    public static void Invoke(string eventName, object argument)
    {
        List<Subscriber> list;
        if (!handlers.TryGetValue(eventName, out list))
            return;

        // A copy, so handlers may register or be dropped while the event runs.
        foreach (var subscriber in list.ToArray())
        {
            // Scene reloads leave destroyed targets behind; they compare equal to null.
            if (subscriber.target is UnityEngine.Object o && o == null)
            {
                list.Remove(subscriber);
                continue;
            }
            var args = subscriber.method.GetParameters().Length == 0 ? null : new object[] { argument };
            subscriber.method.Invoke(subscriber.target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}
