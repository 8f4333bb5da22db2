/*
 * Passes events between parts of the game through one center per key type, created on first use of
 * Inst. Handlers register under a key. A dispatch wraps the key and its data in one GEvent and
 * gives it to each handler of that key. Dispatching a key nobody listens to does nothing.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class GEvent
    {
        public object Key;
        public object Data;

        public GEvent(object key, object data)
        {
            Key = key;
            Data = data;
        }
    }

    /// <summary>
    /// Events by a key of type T; a dispatch calls the key's listeners in the order they were added.
    /// </summary>
    public class GEventCenter<T>
    {
        private static GEventCenter<T> inst;
        private Dictionary<T, List<Action<GEvent>>> listeners = new Dictionary<T, List<Action<GEvent>>>();

        public static GEventCenter<T> Inst
        {
            get
            {
                if (inst == null)
                {
                    inst = new GEventCenter<T>();
                }
                return inst;
            }
        }

        public void AddEventListener(T key, Action<GEvent> handler)
        {
            List<Action<GEvent>> list;
            if (!listeners.TryGetValue(key, out list))
            {
                list = new List<Action<GEvent>>();
                listeners[key] = list;
            }
            list.Add(handler);
        }

        public void RemoveEventListener(T key, Action<GEvent> handler)
        {
            List<Action<GEvent>> list;
            if (listeners.TryGetValue(key, out list))
            {
                // List.Remove drops only the first matching entry, so a handler added twice stays
                // registered once.
                list.Remove(handler);
            }
        }

        public void DispatchEvent(T key, object data)
        {
            List<Action<GEvent>> list;
            if (!listeners.TryGetValue(key, out list))
            {
                return;
            }
            GEvent e = new GEvent(key, data);
            // Iterates over a copy: handlers may add or remove listeners of this key during the
            // dispatch, and a handler removed mid-dispatch is still called this time.
            foreach (Action<GEvent> handler in list.ToArray())
            {
                handler(e);
            }
        }
    }
}
