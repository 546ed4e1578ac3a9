using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Raised when the backend has verified a purchase.
    /// </summary>
    public struct PurchaseVerifiedEvent : IEvent
    {
    }
}
