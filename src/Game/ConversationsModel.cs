/*
 * Keeps the new conversations flag as session data, registering the envelope type and this model
 * under the "conversations" key. Load replaces the data object, ExportData returns it for saving,
 * and Reset starts a fresh one whose flag is false.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Holds the saved flag telling whether new conversations wait, read once when the multiplayer
    /// context starts.
    /// </summary>
    public class ConversationsModel : GameModel, IConversationsModel, ISessionModel
    {
        private ConversationsSessionData _sessionData;

        public ConversationsModel(GameContext gameContext) : base(gameContext)
        {
            _sessionData = new ConversationsSessionData();

            _progressModelEnvelope = new ConversationsEnvelope();
            gameContext.RegisterEnvelope(ConversationsEnvelope.Id, typeof(ConversationsEnvelope));
            gameContext.RegisterSessionModel(ConversationsEnvelope.Id, this);
        }

        public bool HasNewMails()
        {
            // A null session, as Load leaves it after a mismatched type, reads as no new
            // conversations.
            return _sessionData != null && _sessionData.NewMails;
        }

        public void Reset()
        {
            _sessionData = new ConversationsSessionData();
        }

        public void Load(ISessionData sessionData)
        {
            _sessionData = sessionData as ConversationsSessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }
    }
}
