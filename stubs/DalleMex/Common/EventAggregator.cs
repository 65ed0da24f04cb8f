// Stand-in for the maker's EventAggregator (DalleMex.Common): delivers an event to the handlers of its type by priority.
using System.Collections.Generic;

namespace DalleMex.Common
{
    public class EventAggregator
    {
        private class Entry
        {
            public System.Delegate Handler;
            public HandlerPriority Priority;
            public bool OneShot;
            public bool Removed;
        }

        private readonly Dictionary<System.Type, List<Entry>> _handlers = new Dictionary<System.Type, List<Entry>>();

        /// <summary>
        /// Handlers of the same priority run in the order they were registered. A one-shot handler
        /// is removed before its first delivery.
        /// </summary>
        public void Register<T>(EventHandler<T> handler, HandlerPriority priority = HandlerPriority.NORMAL, bool oneShot = false)
            where T : IEvent
        {
            if (!_handlers.TryGetValue(typeof(T), out var list))
            {
                list = new List<Entry>();
                _handlers[typeof(T)] = list;
            }
            int index = list.FindLastIndex(x => x.Priority >= priority) + 1;
            list.Insert(index, new Entry { Handler = handler, Priority = priority, OneShot = oneShot });
        }

        public void Unregister<T>(EventHandler<T> handler) where T : IEvent
        {
            if (!_handlers.TryGetValue(typeof(T), out var list))
            {
                return;
            }
            foreach (var entry in list)
            {
                if (entry.Handler.Equals(handler))
                {
                    entry.Removed = true;
                }
            }
            list.RemoveAll(x => x.Removed);
        }

        /// <summary>
        /// A handler unregistered by an earlier handler of the same delivery is not called.
        /// </summary>
        public void Trigger<T>(T e) where T : IEvent
        {
            if (!_handlers.TryGetValue(typeof(T), out var list))
            {
                return;
            }
            foreach (var entry in list.ToArray())
            {
                if (entry.Removed)
                {
                    continue;
                }
                if (entry.OneShot)
                {
                    entry.Removed = true;
                    list.Remove(entry);
                }
                ((EventHandler<T>)entry.Handler)(e);
            }
        }
    }
}
