/*
 * Marks a message as a command; it adds nothing to BaseMessage.
 */
using UnityEngine;

namespace MessageSystem
{
    public abstract class BaseCommand : BaseMessage
    {
        public BaseCommand(MessageCallback cb = null) : base(cb) { }
    }
}
