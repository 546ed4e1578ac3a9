using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Raised when a store purchase is started, before the store flow opens.
    /// </summary>
    public struct PurchaseStartedEvent : IEvent
    {
    }
}
