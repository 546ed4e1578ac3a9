/*
 * Wraps the last given instance id in a progress envelope keyed "instance_id", so the id counter
 * survives saves.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Progress block for the instance id counter under the key "instance_id".
    /// </summary>
    [Serializable]
    public class InstanceIdEnvelope : ProgressModelEnvelope
    {
        public const string Id = "instance_id";
        public InstanceIdSessionData Data;

        public InstanceIdEnvelope()
        {
            Data = new InstanceIdSessionData();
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
            // Unlike the as casts in the mail and conversation envelopes, this direct cast throws
            // InvalidCastException on a wrong type, while null still passes through.
            Data = (InstanceIdSessionData) sessionData;
        }
    }
}
