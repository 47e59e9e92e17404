/*
 * Adds a queue to the message bus so messages can be posted now and delivered later.
 * DispatchAsyncMessage appends under a lock. Update delivers each queued message through the base
 * bus's blocking dispatch, then removes exactly the ones it delivered.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MessageSystem
{
    public abstract class BaseAsyncMessageBus<BusType> : BaseMessageBus<BusType> where BusType : Component
    {
        List<BaseMessage> m_asycMessages;
        protected List<BaseMessage> AsyncMessages
        {
            get
            {
                if (m_asycMessages == null)
                {
                    m_asycMessages = new List<BaseMessage>();
                }
                return m_asycMessages;
            }
        }

        protected virtual void Update()
        {
            // The count is taken first (under the lock, so each counted message is in place) so
            // messages queued while dispatching wait until the next frame.
            int count;
            lock (AsyncMessages)
            {
                count = AsyncMessages.Count;
            }
            if (count > 0)
            {
                // Messages are delivered in the order they were queued.
                for (int i = 0; i < count; i++)
                {
                    DispatchBlockingMessage(AsyncMessages[i]);
                }
                lock (AsyncMessages)
                {
                    // Only the delivered prefix is removed, so anything appended during dispatch
                    // stays for the next frame.
                    AsyncMessages.RemoveRange(0, count);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Messages still queued at destruction are dropped without being delivered.
            AsyncMessages.Clear();
        }

        protected virtual void DispatchAsyncMessage(BaseMessage bm)
        {
            lock (AsyncMessages)
            {
                AsyncMessages.Add(bm);
            }
        }
    }
}
