/*
 * Wraps TutorialSessionData under the key "tutorial" so tutorial progress goes through the
 * ProgressModelEnvelope contract.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class TutorialEnvelope : ProgressModelEnvelope
    {
        public const string Id = "tutorial";

        public override string Key => Id;

        public TutorialSessionData Data;

        public TutorialEnvelope()
        {
            Data = new TutorialSessionData();
        }

        public override ISessionData GetData()
        {
            return Data;
        }

        /// <summary>
        /// The as cast leaves Data null when given any other ISessionData type.
        /// </summary>
        public override void SetData(ISessionData sessionData)
        {
            Data = sessionData as TutorialSessionData;
        }
    }
}
