/*
 * Wires sent-request progress into GameContext: creates a SentRequestsEnvelope as this model's
 * saved envelope, registers its type under "sent_requests", and registers a
 * SentRequestsSessionModel under the same key.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class SentRequestModel : GameModel, ISentRequestModel
    {
        private readonly SentRequestsSessionModel _sentRequestsSessionModel;

        public SentRequestModel(GameContext gameContext) : base(gameContext)
        {
            _progressModelEnvelope = new SentRequestsEnvelope();
            _gameContext.RegisterEnvelope(SentRequestsEnvelope.Id, typeof(SentRequestsEnvelope));

            _sentRequestsSessionModel = new SentRequestsSessionModel();
            gameContext.RegisterSessionModel(SentRequestsEnvelope.Id, _sentRequestsSessionModel);
        }
    }
}
