/*
 * Handles a mail refresh by logging it and calling OnNewMails on the context's AppMails object.
 * inputData is unused.
 */
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class MailsRefreshCommand : IBackendCommand<MultiplayerContext>
    {
        public void Execute(MultiplayerContext context, ICommandData inputData)
        {
            Log.Debug("MailsRefreshCommand");

            context.AppMails.OnNewMails();
        }
    }
}
