/*
 * Empty command data type; a friends refresh carries no fields.
 */
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class FriendsRefreshData : ICommandData
    {
    }
}
