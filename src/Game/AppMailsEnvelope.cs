/*
 * Wraps the app mails session data in a progress envelope keyed "app_mails", so the new mails flag
 * is stored and restored with the rest of the progress.
 */
using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Progress block for the new system mails flag under the key "app_mails".
    /// </summary>
    [Serializable]
    public class AppMailsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "app_mails";
        public AppMailsSessionData Data;

        public AppMailsEnvelope()
        {
            Data = new AppMailsSessionData();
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
            // Anything other than AppMailsSessionData, including null, leaves Data null through
            // the as cast.
            Data = sessionData as AppMailsSessionData;
        }
    }
}
