using DalleMex.Common;

namespace DalleMex.Multiplayer
{
    public partial class AppMails
    {
        /// <summary>
        /// Raised when new mails have arrived.
        /// </summary>
        public struct NewMailsEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when the mail list has been downloaded.
        /// </summary>
        public struct MailsDownloadedEvent : IEvent
        {
        }

        /// <summary>
        /// Raised when a mail was deleted.
        /// </summary>
        public struct MailDeletedEvent : IEvent
        {
        }
    }
}
