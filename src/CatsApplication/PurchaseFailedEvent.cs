using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Raised when a purchase fails or its verification is refused.
    /// </summary>
    public struct PurchaseFailedEvent : IEvent
    {
    }
}
