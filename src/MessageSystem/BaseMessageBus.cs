/*
 * A singleton bus that maps each message type to listeners kept in descending priority order.
 * Registering a listener again replaces its earlier entry and priority. DispatchBlockingMessage
 * calls every listener for the message's exact runtime type before returning. Listeners registered
 * for a base type therefore do not receive derived messages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MessageSystem
{
    public abstract class BaseMessageBus<BusType> : GenericSingletonMonoBehaviour<BusType> where BusType : Component
    {
        Dictionary<Type, List<ListenerWithPriority>> m_listeners;
        protected Dictionary<Type, List<ListenerWithPriority>> Listeners
        {
            get
            {
                if (m_listeners == null)
                {
                    m_listeners = new Dictionary<Type, List<ListenerWithPriority>>();
                }
                return m_listeners;
            }
        }

        protected virtual void OnDestroy()
        {
            foreach (KeyValuePair<Type, List<ListenerWithPriority>> kv in Listeners)
            {
                kv.Value.Clear();
            }
            Listeners.Clear();
        }

        protected virtual void RegisterMessageListener(Type eventType, MessageListener listen, int priority)
        {
            // Removing first keeps each delegate at most once per type; the list is sorted again
            // after every add.
            if (Listeners.ContainsKey(eventType))
            {
                List<ListenerWithPriority> lst = Listeners[eventType];
                RemoveMessageListener(eventType, listen);
                lst.Add(new ListenerWithPriority(listen, priority));
                // List.Sort is not stable, so listeners with equal priority have no guaranteed
                // order.
                lst.Sort();
            }
            else
            {
                List<ListenerWithPriority> lst = new List<ListenerWithPriority>();
                lst.Add(new ListenerWithPriority(listen, priority));
                Listeners.Add(eventType, lst);
            }
        }
        
        protected virtual void RemoveMessageListener(Type eventType, MessageListener listen)
        {
            if (Listeners.ContainsKey(eventType))
            {
                List<ListenerWithPriority> lst = Listeners[eventType];
                foreach (ListenerWithPriority lwp in lst)
                {
                    // Delegate equality compares target and method, so only the same method on the
                    // same object matches. Returning right after the removal keeps the foreach
                    // from continuing over a changed list.
                    if (lwp.listener == listen)
                    {
                        lst.Remove(lwp);
                        return;
                    }
                }
            }
        }

        protected virtual void DispatchBlockingMessage(BaseMessage bm)
        {
            if (Listeners.ContainsKey(bm.GetType()))
            {
				// Listeners are copied first, so a callback can register or remove listeners
				// without breaking the loop; such changes apply from the next dispatch.
				List<MessageListener> toDispatch = new List<MessageListener>();
                foreach (ListenerWithPriority lwp in Listeners[bm.GetType()])
                {
					toDispatch.Add(lwp.listener);
                }

				foreach (MessageListener callback in toDispatch)
				{
					callback.Invoke(bm);
				}
            }
        }
        protected class ListenerWithPriority : IComparable<ListenerWithPriority>
        {
            public MessageListener listener;
            public int priority;
            public ListenerWithPriority(MessageListener lst, int prty)
            {
                listener = lst;
                priority = prty;
            }

            public int CompareTo(ListenerWithPriority other)
            {
                if (other == null)
                    return -1;

                // Negated so higher priority sorts first: priorities 1, 5, 3 sort to 5, 3, 1. A
                // null other sorts after this one.
                return this.priority.CompareTo(other.priority) * -1;
            }
        }
    }
}
