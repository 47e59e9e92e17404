/*
 * Marks a message as an event; it adds nothing to BaseMessage.
 */
using UnityEngine;

namespace MessageSystem
{
    public abstract class BaseEvent : BaseMessage
    {
        public BaseEvent(MessageCallback cb = null) : base(cb) { }
    }
}
