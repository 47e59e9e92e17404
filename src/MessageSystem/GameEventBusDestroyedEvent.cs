using UnityEngine;

namespace MessageSystem
{
    /// <summary>
    /// An event fired by a message bus when it is destroyed.
    /// </summary>
    public class GameEventBusDestroyedEvent : BaseEvent
    {
        /// <summary>
        /// The bus being destroyed, sent to its own listeners before they are cleared.
        /// </summary>
        public GameEventBus Bus;
        public GameEventBusDestroyedEvent(GameEventBus bus) : base(null)
        {
            Bus = bus;
        }
    }
}
