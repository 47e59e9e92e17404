using UnityEngine;

namespace MessageSystem
{
    /// <summary>
    /// A messages informing the event system that a player has increased a level.
    /// </summary>
    public class LevelUpEvent : BaseEvent
    {
        /// <summary>
        /// The level that was reached.
        /// </summary>
        public uint Level;
        public LevelUpEvent(uint level, MessageCallback cb = null)
            : base(cb)
        {
            Level = level;
        }
    }
}
