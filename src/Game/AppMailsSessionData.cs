using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Flag telling whether new system mails wait unseen.
    /// </summary>
    [Serializable]
    public class AppMailsSessionData : ISessionData
    {
        public bool NewMails;
    }
}
