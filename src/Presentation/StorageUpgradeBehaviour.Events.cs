using DalleMex.Common;

namespace DalleMex.Presentation
{
    public partial class StorageUpgradeBehaviour
    {
        /// <summary>
        /// Raised when the player confirms a storage upgrade.
        /// </summary>
        public struct OnUpgradeClickedEvent : IEvent
        {
        }
    }
}
