using DalleMex.Common;

namespace DalleMex.CatsApplication.ApplicationFlow
{
    /// <summary>
    /// Asks the asset loader for the sprite with this id.
    /// </summary>
    public struct SpriteRequestedEvent : IEvent
    {
        public string Id;
    }
}
