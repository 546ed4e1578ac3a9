/*
 * Saved form of sent-request progress under the key "sent_requests": the envelope carries a
 * SentRequestsSessionData whose only field is a NewRequests flag, false by default.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class SentRequestsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "sent_requests";
        public SentRequestsSessionData Data;
        
        public SentRequestsEnvelope()
        {
            Data = new SentRequestsSessionData();
        }
        
        public override string Key
        {
            get { return Id; }
        }

        public override ISessionData GetData()
        {
            return Data;
        }

        public override void SetData(ISessionData sessionData)
        {
            // Uses as, so data of another type sets Data to null instead of throwing.
            Data = sessionData as SentRequestsSessionData;
        }
    }
    
    [Serializable]
    public class SentRequestsSessionData : ISessionData
    {
        public bool NewRequests = false;
    }
}
