/*
 * The same single HasNewMails member as IAppMailsModel, under a separate interface.
 */
namespace DalleMex.Game
{
	public interface IConversationsModel
	{
		bool HasNewMails();
	}
}
