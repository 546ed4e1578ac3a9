/*
 * Handles a friends refresh by logging it and calling OnNewFriends on the context's Friends
 * object. inputData is unused.
 */
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class FriendsRefreshCommand : IBackendCommand<MultiplayerContext>
    {
        public void Execute(MultiplayerContext context, ICommandData inputData)
        {
            Log.Debug("FriendsRefreshCommand");

            context.Friends.OnNewFriends();
        }
    }
}
