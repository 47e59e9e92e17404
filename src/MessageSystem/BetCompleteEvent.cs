using UnityEngine;

namespace MessageSystem
{
    /// <summary>
    /// An event that is fired at the end of a bet.
    /// </summary>
    public class BetCompleteEvent : BaseEvent
    {
        /// <summary>
        /// Carries no data besides the optional callback.
        /// </summary>
        public BetCompleteEvent(MessageCallback cb = null) : base(cb) { }
    }
}
