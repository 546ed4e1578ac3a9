/*
 * Stores campaign progress under the key "campaign" and exposes it through the generic
 * session-data get and set calls.
 */
using System;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Game
{
	[Serializable]
	public class CampaignEnvelope : ProgressModelEnvelope
	{
	    public const string Id = "campaign";
        public override string Key { get { return Id; } }
	    public CampaignSessionData Data;

        public CampaignEnvelope()
        {
            // A new envelope always starts with non-null campaign data.
            Data = new CampaignSessionData();
        }
        
        public override ISessionData GetData()
		{
		    return Data;
		}

        public override void SetData(ISessionData sessionData)
		{
            // Because of the as cast, any data that is not CampaignSessionData leaves Data null.
            Data = sessionData as CampaignSessionData;
		}
	}
}
