/*
 * Exposes the bus instance through static calls for registering and removing listeners and for
 * dispatching game events, either blocking or queued for a later Update.
 */
using System;
using UnityEngine;

namespace MessageSystem
{
    public class GameEventBus : BaseAsyncMessageBus<GameEventBus>
    {
        protected override void OnDestroy()
        {
            // Sent synchronously before the base clears its listeners, so they can still react to
            // the bus going away.
            Instance.DispatchBlockingMessage(new GameEventBusDestroyedEvent(Instance));
            base.OnDestroy();
        }
        
        public static void RegisterEventListener(Type eventType, MessageListener listen, int priority)
        {
            Debug.LogFormat("GameEventBus.RegisterEventListener({0}, {1}, {2})", eventType, listen, priority);
            Instance.RegisterMessageListener(eventType, listen, priority);
        }

        public static void RemoveEventListener(Type eventType, MessageListener listen)
        {
            Instance.RemoveMessageListener(eventType, listen);
        }

        public static void DispatchBlockingEvent(BaseEvent e)
        {
            Instance.DispatchBlockingMessage(e);
        }
        public static void DispatchAsyncEvent(BaseEvent e)
        {
            Instance.DispatchAsyncMessage(e);
        }
    }
}
