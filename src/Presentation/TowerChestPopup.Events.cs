using DalleMex.Common;

namespace DalleMex.Presentation
{
    public partial class TowerChestPopup
    {
        /// <summary>
        /// Raised when the chest loot has been claimed.
        /// </summary>
        public struct ChestLootClaimedEvent : IEvent
        {
        }
    }
}
