using DalleMex.Common;

namespace DalleMex.CatsApplication
{
    public partial class ApplicationPauseModel
    {
        /// <summary>
        /// Asks that the next resume does not restart the application (e.g. after the store flow).
        /// </summary>
        public struct NoResetartRequestedEvent : IEvent
        {
        }
    }
}
