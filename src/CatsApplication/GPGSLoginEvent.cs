using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Asks the platform sign-in model to sign in (debug panel).
    /// </summary>
    public struct GPGSLoginEvent : IEvent
    {
    }
}
