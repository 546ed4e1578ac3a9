/*
 * Empty command data type; a conversations refresh carries no fields.
 */
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class ConversationsRefreshData : ICommandData
    {
    }
}
