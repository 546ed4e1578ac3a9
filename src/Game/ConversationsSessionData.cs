using System;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Flag telling whether new conversations wait unseen.
    /// </summary>
    [Serializable]
    public class ConversationsSessionData : ISessionData
    {
        public bool NewMails;
    }
}
