/*
 * Keeps the app mails flag as session data. The constructor registers the envelope type and this
 * model under the same "app_mails" key, Load swaps in the loaded object, and ExportData hands back
 * the current one for saving.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Holds the saved flag telling whether new system mails wait, read once when the multiplayer
    /// context starts.
    /// </summary>
    public class AppMailsModel : GameModel, IAppMailsModel, ISessionModel
    {
        private AppMailsSessionData _sessionData;

        public AppMailsModel(GameContext gameContext) : base(gameContext)
        {
            _sessionData = new AppMailsSessionData();

            _progressModelEnvelope = new AppMailsEnvelope();
            gameContext.RegisterEnvelope(AppMailsEnvelope.Id, typeof(AppMailsEnvelope));
            gameContext.RegisterSessionModel(AppMailsEnvelope.Id, this);
        }

        public bool HasNewMails()
        {
            // Load can leave the data null after a failed as cast, so a null session counts as no
            // new mails.
            return _sessionData != null && _sessionData.NewMails;
        }

        public void Reset()
        {
            _sessionData = new AppMailsSessionData();
        }

        public void Load(ISessionData sessionData)
        {
            _sessionData = sessionData as AppMailsSessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }
    }
}
