/*
 * Wraps the conversations session data in a progress envelope keyed "conversations", so its new
 * conversations flag is saved and restored with the other progress blocks.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Progress block for the new conversations flag under the key "conversations".
    /// </summary>
    [Serializable]
    public class ConversationsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "conversations";
        public ConversationsSessionData Data;

        public ConversationsEnvelope()
        {
            Data = new ConversationsSessionData();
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
            // Any value that is not ConversationsSessionData, including null, leaves Data null
            // through the as cast.
            Data = sessionData as ConversationsSessionData;
        }
    }
}
