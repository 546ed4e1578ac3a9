/*
 * Defines the saved player statistics and how they are loaded and exported under the "playerStats"
 * key. Every counter is a plain int that starts at 0. The session model keeps whatever Load
 * provides and lazily creates an empty record in GetData, which the stats model caches and edits
 * directly.
 */
using System;
using DalleMex.CatsApplication;
using DalleMex.Common;

namespace DalleMex.Game
{
    [Serializable]
    public class PlayerStatsEnvelope : ProgressModelEnvelope
    {
        public const string Id = "playerStats";

        public PlayerStatsSessionData Data;

        public PlayerStatsEnvelope() : base()
        {
            Data = new PlayerStatsSessionData();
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
            Data = sessionData as PlayerStatsSessionData;
        }
    }

    [Serializable]
    public class PlayerStatsSessionData : ISessionData
    {
        public int HighestArenaRank;
        public int BossKills;
        public int EnemyKills;
        public int HeroDeaths;
        public int TotalVictories;
        public int TotalDefeats;
        public int TimeTravels;
    }

    public class PlayerStatsSessionModel : ISessionModel
    {
        private PlayerStatsSessionData _sessionData;

        public PlayerStatsSessionModel()
        {
        }

        public void Load(ISessionData sessionData)
        {
            // Passing another type, or null, leaves the reference null, so the next GetData
            // creates a fresh zeroed record.
            _sessionData = sessionData as PlayerStatsSessionData;
        }

        public ISessionData ExportData()
        {
            return _sessionData;
        }

        public PlayerStatsSessionData GetData()
        {
            if (_sessionData == null)
            {
                _sessionData = new PlayerStatsSessionData();
            }

            return _sessionData;
        }
    }
}
