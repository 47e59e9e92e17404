/*
 * A message bus that delivers queued messages to one listener at a time and waits between them.
 * Messages stay sorted by priority. Update hands the head message to its next listener. That
 * listener must call the message's Callback, which the bus has pointed at MessageComplete, before
 * the queue moves. MessageComplete runs the sender's original callback, advances to the next
 * listener, and drops the message after the last one. A listener that never calls back stalls the
 * whole queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MessageSystem
{
    public abstract class BaseQueuedMessageBus<BusType> : BaseMessageBus<BusType> where BusType : Component
    {
        List<QueuedMessage> m_messages;
        private List<QueuedMessage> Messages
        {
            get
            {
                if (m_messages == null)
                {
                    m_messages = new List<QueuedMessage>();
                }
                return m_messages;
            }
        }

        QueuedMessage m_inPlay;
        bool m_bWaitingForCallback = false;
        public bool WaitingForCallback
        {
            get
            {
                return this.m_bWaitingForCallback;
            }
        }
        private class QueuedMessage
        {
            public BaseMessage Message;
            public int ListenerIndex;
            public MessageCallback OriginalCallback;
            public int Priority;
            public QueuedMessage(BaseMessage msg, MessageCallback callback, int priority)
            {
                Priority = priority;
                Message = msg;
                // The sender's callback is saved and replaced, so completion passes through the
                // bus first.
                OriginalCallback = Message.Callback;
                Message.Callback = callback;
            }
        }

        protected virtual void DispatchQueuedMessage(BaseMessage bm, int priority = 0)
        {
            QueuedMessage qed = new QueuedMessage(bm, this.MessageComplete, priority);
            InsertionSort(Messages, qed);
        }

        private void Update()
        {
            if (!m_bWaitingForCallback && Messages.Count > 0)
            {
                m_bWaitingForCallback = true;
                QueuedMessage qed = m_inPlay = Messages[0];
                List<ListenerWithPriority> lpls;
                // Listeners are looked up again at every step, so registration changes between
                // steps change who runs next.
                Listeners.TryGetValue(qed.Message.GetType(), out lpls);
                if (lpls != null && qed.ListenerIndex < lpls.Count)
                {
                    lpls[qed.ListenerIndex].listener.Invoke(qed.Message);
                }
                else
                {
                    // A message with no listeners, or none left, is dropped without calling its
                    // original callback.
                    Messages.Remove(qed);
                    m_bWaitingForCallback = false;
                }
            }
        }

        public void MessageComplete(EventArgs e)
        {
            if (Messages.Count > 0)
            {
                QueuedMessage qed = m_inPlay;
                if (qed.OriginalCallback != null)
                {
                    // Runs once per listener, not once per message.
                    qed.OriginalCallback(e);
                }
                List<ListenerWithPriority> lpls = Listeners[qed.Message.GetType()];
                qed.ListenerIndex++;
                if (lpls == null || qed.ListenerIndex >= lpls.Count)
                {
                    Messages.Remove(qed);
                }
            }
            m_bWaitingForCallback = false;
        }

        private void InsertionSort(List<QueuedMessage> list, QueuedMessage message)
        {
            for (int i = 0; i < list.Count; i++)
            {
                // Inserts before the first strictly lower priority. A new 3 into 5, 3, 3 goes to
                // the end, keeping equal priorities in arrival order; a new 4 goes at index 1.
                if (list[i].Priority < message.Priority)
                {
                    list.Insert(i, message);
                    return;
                }
            }
            list.Add(message);
        }
    }
}
