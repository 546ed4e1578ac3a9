/*
 * Handles a conversations refresh by logging it and calling OnNewMails on the context's
 * Conversations object. inputData is not read.
 */
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class ConversationsRefreshCommand : IBackendCommand<MultiplayerContext>
    {
        public void Execute(MultiplayerContext context, ICommandData inputData)
        {
            Log.Debug("ConversationsRefreshCommand");

            context.Conversations.OnNewMails();
        }
    }
}
