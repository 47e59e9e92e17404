using System;

namespace MessageSystem
{
    /// <summary>
    /// Called when a message has been handled; queued buses wait for it before going on.
    /// </summary>
    public delegate void MessageCallback(EventArgs e);

    /// <summary>
    /// Receives the messages of the types it is registered for.
    /// </summary>
    public delegate void MessageListener(BaseMessage message);
}
