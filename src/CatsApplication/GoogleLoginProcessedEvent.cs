using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Outcome of a platform sign-in; Error is set only on failure.
    /// </summary>
    public struct GoogleLoginProcessedEvent : IEvent
    {
        public bool Success;
        public string Error;
    }
}
