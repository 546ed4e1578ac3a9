/*
 * Empty command data type; a payments refresh carries no fields.
 */
using DalleMex.Libraries.Backend;

namespace DalleMex.Multiplayer
{
	public class PaymentsRefreshData : ICommandData
	{
	}
}
