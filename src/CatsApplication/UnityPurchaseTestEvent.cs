using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Asks PaymentsModel to run a test purchase through the store (debug panel).
    /// </summary>
    public struct UnityPurchaseTestEvent : IEvent
    {
    }
}
