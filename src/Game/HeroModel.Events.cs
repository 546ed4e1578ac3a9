using DalleMex.Common;

namespace DalleMex.Game
{
    public partial class HeroModel
    {
        /// <summary>
        /// The hero storage capacity was set.
        /// </summary>
        public struct OnStorageCapacityChangedEvent : IEvent
        {
        }
    }
}
