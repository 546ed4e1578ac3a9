/*
 * Handles a friend-requests refresh by logging it and calling OnNewRequests on the context's
 * FriendRequests object. inputData is not read.
 */
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class FriendsRequestsRefreshCommand : IBackendCommand<MultiplayerContext>
    {
        public void Execute(MultiplayerContext context, ICommandData inputData)
        {
            Log.Debug("FriendsRequestsRefreshCommand");

            context.FriendRequests.OnNewRequests();
        }
    }
}
