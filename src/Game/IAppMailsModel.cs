/*
 * Single query that reports as a bool whether new mails exist.
 */
namespace DalleMex.Game
{
	public interface IAppMailsModel
	{
		bool HasNewMails();
	}
}
