/*
 * Root of all bus messages; holds an optional completion callback that can be replaced.
 */
using UnityEngine;

namespace MessageSystem
{
    public abstract class BaseMessage
    {
        public MessageCallback Callback;
        public BaseMessage(MessageCallback cb = null)
        {
            Callback = cb;
        }
    }
}
