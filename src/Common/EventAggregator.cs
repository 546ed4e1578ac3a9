/*
 * Keeps, for each exact event type, an ordered list of handlers and calls them in turn when an
 * event of that type is triggered. Register places each handler by priority and skips duplicates.
 * Unregister and one-shot delivery both drop entries and flag them Removed. Dispatch walks a
 * snapshot, so handlers may change registrations mid-delivery.
 */
using System;
using System.Collections.Generic;

namespace DalleMex.Common
{
    /// <summary>
    /// Delivers events to the handlers registered for their type, highest priority first.
    /// </summary>
    public class EventAggregator
    {
        /// <summary>
        /// One registration; Invoke wraps the typed handler so that Dispatch can pass it a boxed
        /// event.
        /// </summary>
        private class Entry
        {
            public Delegate Handler;
            public Action<object> Invoke;
            public HandlerPriority Priority;
            public bool Once;
            /// <summary>
            /// Set when the entry leaves the list, so a dispatch already walking an older snapshot
            /// skips it.
            /// </summary>
            public bool Removed;
        }

        private readonly Dictionary<Type, List<Entry>> _handlers = new Dictionary<Type, List<Entry>>();

        public void Register<T>(EventHandler<T> handler, HandlerPriority priority = HandlerPriority.Normal, bool once = false) where T : IEvent
        {
            List<Entry> entries;
            if (!_handlers.TryGetValue(typeof(T), out entries))
            {
                entries = new List<Entry>();
                _handlers.Add(typeof(T), entries);
            }
            // A handler already registered for this type stays as it is, so a second call with
            // another priority or once flag changes nothing.
            if (entries.Exists(e => e.Handler.Equals(handler)))
            {
                return;
            }
            // Inserted after every handler of the same or a higher priority.
            int index = entries.FindIndex(e => e.Priority < priority);
            Entry entry = new Entry { Handler = handler, Invoke = evt => handler((T)evt), Priority = priority, Once = once };
            // With priorities High, Normal, Low already present, a new Normal lands at index 2,
            // just before Low.
            entries.Insert(index < 0 ? entries.Count : index, entry);
        }

        public void RegisterOnce<T>(EventHandler<T> handler, HandlerPriority priority = HandlerPriority.Normal) where T : IEvent
        {
            Register(handler, priority, true);
        }

        public void Unregister<T>(EventHandler<T> handler) where T : IEvent
        {
            List<Entry> entries;
            if (handler == null || !_handlers.TryGetValue(typeof(T), out entries))
            {
                return;
            }
            Entry entry = entries.Find(e => e.Handler.Equals(handler));
            if (entry != null)
            {
                entry.Removed = true;
                entries.Remove(entry);
            }
        }

        public void Trigger<T>(T evt) where T : IEvent
        {
            // Only handlers registered for exactly typeof(T) run; handlers of base or interface
            // types are not looked up.
            Dispatch(typeof(T), evt);
        }

        public void Trigger<T>() where T : IEvent
        {
            Dispatch(typeof(T), default(T));
        }

        /// <summary>
        /// For events without a payload: the handlers of that type get its default value.
        /// </summary>
        public void Trigger(Type eventType)
        {
            Dispatch(eventType, Activator.CreateInstance(eventType));
        }

        private void Dispatch(Type eventType, object evt)
        {
            List<Entry> entries;
            if (!_handlers.TryGetValue(eventType, out entries))
            {
                return;
            }
            // A handler that registers or unregisters others changes the list, not this copy.
            foreach (Entry entry in entries.ToArray())
            {
                if (entry.Removed)
                {
                    continue;
                }
                // A one-shot entry is dropped before its call, so a handler that triggers the same
                // event again does not run twice.
                if (entry.Once)
                {
                    entry.Removed = true;
                    entries.Remove(entry);
                }
                entry.Invoke(evt);
            }
        }
    }
}
