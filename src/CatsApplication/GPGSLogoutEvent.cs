using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Asks the platform sign-in model to sign out (debug panel).
    /// </summary>
    public struct GPGSLogoutEvent : IEvent
    {
    }
}
