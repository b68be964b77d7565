using System;
using System.Collections.Generic;

namespace SoulEngine
{
    /// <summary>
    /// Named events. Each listener belongs to an owner, and RemvoeListener drops all of an owner's.
    /// </summary>
    public static class EventControl
    {
        private class Listener
        {
            public object Owner;
            public string Evt;
            public Delegate Callback;
        }

        private static readonly List<Listener> _listeners = new List<Listener>();

        public static void AddListener(object owner, string evt, Action callback)
        {
            _listeners.Add(new Listener { Owner = owner, Evt = evt, Callback = callback });
        }

        public static void AddListener<T>(object owner, string evt, Action<T> callback)
        {
            _listeners.Add(new Listener { Owner = owner, Evt = evt, Callback = callback });
        }

        public static void RemvoeListener(object owner)
        {
            _listeners.RemoveAll(l => ReferenceEquals(l.Owner, owner));
        }

        /// <summary>
        /// Calls the untyped listeners of evt. The sender may be null.
        /// </summary>
        public static void Dispatch(object sender, string evt)
        {
            foreach (Listener listener in _listeners.ToArray())
            {
                if (listener.Evt == evt && listener.Callback is Action action)
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Calls the listeners of evt that take a T with arg, and the untyped ones.
        /// </summary>
        public static void Dispatch<T>(object sender, string evt, T arg)
        {
            foreach (Listener listener in _listeners.ToArray())
            {
                if (listener.Evt != evt)
                {
                    continue;
                }
                if (listener.Callback is Action<T> typed)
                {
                    typed(arg);
                }
                else if (listener.Callback is Action action)
                {
                    action();
                }
            }
        }
    }
}
