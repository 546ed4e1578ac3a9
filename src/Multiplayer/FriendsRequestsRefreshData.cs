/*
 * Empty command data type; a friend-requests refresh carries no fields.
 */
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class FriendsRequestsRefreshData : ICommandData
    {
    }
}
