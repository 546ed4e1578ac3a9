using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    /// <summary>
    /// Table wrapper. Data is an alias for the AppMails list.
    /// </summary>
    [Serializable]
    public struct AppMailsDefData : DefData<AppMailDefData>
    {
        public List<AppMailDefData> AppMails;

        public List<AppMailDefData> Data
        {
            get { return AppMails; }
            set { AppMails = value; }
        }
    }
}
