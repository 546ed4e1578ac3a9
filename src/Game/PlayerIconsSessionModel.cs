/*
 * Stores which player icons are owned as a list of definition ids, in a form that can be saved and
 * restored. The envelope carries the data under the "player_icons" key, and the session model
 * keeps the live copy that the icon model queries and appends to. Load replaces that copy,
 * ExportData hands out the same instance, and Reset swaps in an empty one.
 */
using System;
using System.Collections.Generic;
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    [Serializable]
    public class PlayerIconsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "player_icons";

        public PlayerIconsSessionData Data;

        public PlayerIconsEnvelope() : base()
        {
            Data = new PlayerIconsSessionData();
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
            // The as cast leaves Data null when given any other session data type.
            Data = sessionData as PlayerIconsSessionData;
        }
    }

    [Serializable]
    public class PlayerIconSessionData
    {
        public int DefId;
    }

    [Serializable]
    public class PlayerIconsSessionData : ISessionData
    {
        public List<PlayerIconSessionData> PlayerIcons;

        public PlayerIconsSessionData()
        {
            PlayerIcons = new List<PlayerIconSessionData>();
        }

        /// <summary>
        /// A linear scan, so the cost grows with the number of owned icons.
        /// </summary>
        public bool HasIcon(int iconId)
        {
            foreach (var playerIconSessionData in PlayerIcons)
            {
                if (playerIconSessionData.DefId == iconId)
                {
                    return true;
                }
            }

            return false;
        }
    }

    public class PlayerIconsSessionModel : ISessionModel
    {
        private PlayerIconsSessionData _sessionData;

        public PlayerIconsSessionModel()
        {
            _sessionData = new PlayerIconsSessionData();
        }

        public void Load(ISessionData sessionData)
        {
            // Unlike the envelope's as cast, this direct cast throws InvalidCastException for any
            // other session data type.
            _sessionData = (PlayerIconsSessionData) sessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public void Reset()
        {
            _sessionData = new PlayerIconsSessionData();
        }

        public bool HasIcon(int iconId)
        {
            return _sessionData.HasIcon(iconId);
        }

        public List<PlayerIconSessionData> GetPlayerIcons()
        {
            return _sessionData.PlayerIcons;
        }

        public void AddIcon(int iconId)
        {
            // No existing entry is checked, so adding an owned id again stores a second entry.
            _sessionData.PlayerIcons.Add(new PlayerIconSessionData()
            {
                DefId = iconId
            });
        }
    }
}
