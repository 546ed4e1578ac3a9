using DalleMex.Common;

namespace DalleMex.Preloader
{
    public partial class LoginToBackend
    {
        /// <summary>
        /// Raised when the backend accepted the login and the session holds the player id.
        /// </summary>
        public struct LoginSuccessfulEvent : IEvent
        {
        }

        /// <summary>
        /// Asks for another platform sign-in attempt.
        /// </summary>
        public struct GoogleLoginRequestedEvent : IEvent
        {
        }

        /// <summary>
        /// Asks for the whole login to run again, starting with the URL list.
        /// </summary>
        public struct ReLoginRequestedEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the backend reports that this client version is outdated.
        /// </summary>
        public struct ClientVersionOutdated : IEvent
        {
        }
    }
}
