/*
 * Empty command data type; a mail refresh carries no fields.
 */
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
    public class MailsRefreshData : ICommandData
    {
    }
}
