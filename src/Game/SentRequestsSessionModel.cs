/*
 * Holds the SentRequestsSessionData for "sent_requests": Load replaces it, ExportData returns the
 * same object for saving, and Reset puts back a new one with NewRequests false.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class SentRequestsSessionModel : ISessionModel
    {
        private SentRequestsSessionData _sessionData;

        public SentRequestsSessionModel()
        {
            _sessionData = new SentRequestsSessionData();
        }
        
        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public void Load(ISessionData sessionData)
        {
            // Uses as, so data of another type leaves _sessionData null, where the seed and shard
            // session models cast directly and throw.
            _sessionData = sessionData as SentRequestsSessionData;
        }

        public void Reset()
        {
            _sessionData = new SentRequestsSessionData();
        }
    }
}
