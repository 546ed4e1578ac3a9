using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Gives heroes and weapons instance ids that stay unique across saves: the last id given is
    /// saved with the progress. Id 0 is never given, it means "none".
    /// </summary>
    public class InstanceIdModel : GameModel, ISessionModel
    {
        private InstanceIdSessionData _sessionData;

        public InstanceIdModel(GameContext gameContext) : base(gameContext)
        {
            _sessionData = new InstanceIdSessionData();

            _progressModelEnvelope = new InstanceIdEnvelope();
            gameContext.RegisterEnvelope(InstanceIdEnvelope.Id, typeof(InstanceIdEnvelope));
            gameContext.RegisterSessionModel(InstanceIdEnvelope.Id, this);
        }

        public int GenerateNextId()
        {
            _sessionData.LastId++;
            return _sessionData.LastId;
        }

        /// <summary>
        /// A new player's session starts counting from 1 again.
        /// </summary>
        public void OnResetSession()
        {
            _sessionData.LastId = 0;
        }

        public void Load(ISessionData sessionData)
        {
            _sessionData = (InstanceIdSessionData) sessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }
    }
}
