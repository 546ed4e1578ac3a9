/*
 * Holds the player's saved profile fields and the session model that serves them. The envelope
 * stores them under the "player" key. The session model keeps the reference set by Load and
 * creates a default record on the first GetData when none was loaded.
 */
using System;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Game
{
    [Serializable]
    public class PlayerEnvelope : ProgressModelEnvelope
    {
        public const string Id = "player";

        public PlayerSessionData Data;

        public PlayerEnvelope() : base()
        {
            Data = new PlayerSessionData();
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
            // Any other session data type leaves Data null.
            Data = sessionData as PlayerSessionData;
        }
    }

    [Serializable]
    public class PlayerSessionData : ISessionData
    {
        public int Id;
        public string Name;
        public int StartId;
        public int AvatarId;

        /// <summary>
        /// A fresh record starts at level 1 with no sessions counted.
        /// </summary>
        public int Level = 1;
        public int SessionCount = 0;
    }

    public class PlayerSessionModel : ISessionModel
    {
        private PlayerSessionData _sessionData;

        public PlayerSessionModel()
        {
        }

        public void Load(ISessionData sessionData)
        {
            _sessionData = sessionData as PlayerSessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public PlayerSessionData GetData()
        {
            if (_sessionData == null)
            {
                _sessionData = new PlayerSessionData();
            }

            return _sessionData;
        }

        /// <summary>
        /// Unlike GetData, this reads without creating a record and reports 0 when none is loaded.
        /// </summary>
        public int GetStartId()
        {
            return _sessionData != null ? _sessionData.StartId : 0;
        }
    }
}
