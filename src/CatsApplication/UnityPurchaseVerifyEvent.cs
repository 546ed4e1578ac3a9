using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Asks PaymentsModel to verify a test purchase (debug panel).
    /// </summary>
    public struct UnityPurchaseVerifyEvent : IEvent
    {
    }
}
