/*
 * Exposes the player's fight and progress counters, all stored in one session data record.
 * LoadSessionData must run before any property is used, because it caches that record. Since
 * GetData returns the session model's own instance, every setter change is what ExportData later
 * hands out. Arena rank, enemy kills and hero deaths are read-only here, while boss kills,
 * victories, defeats and time travels can be assigned.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
    public class PlayerStatsModel : GameModel, IPlayerStatsModel
    {
        private readonly PlayerStatsSessionModel _playerStatsSessionModel;
        private PlayerStatsSessionData _playerStatsSessionData;

        public PlayerStatsModel(GameContext gameContext) : base(gameContext)
        {
            _progressModelEnvelope = new PlayerStatsEnvelope();
            gameContext.RegisterEnvelope("playerStats", typeof(PlayerStatsEnvelope));

            _playerStatsSessionModel = new PlayerStatsSessionModel();
            gameContext.RegisterSessionModel("playerStats", _playerStatsSessionModel);
        }

        public override void LoadSessionData()
        {
            // Creates a zeroed record first if nothing was loaded.
            _playerStatsSessionData = _playerStatsSessionModel.GetData();
        }

        public int HighestArenaRank => _playerStatsSessionData.HighestArenaRank;

        public int BossKills
        {
            get => _playerStatsSessionData.BossKills;
            set => _playerStatsSessionData.BossKills = value;
        }

        public int EnemyKills => _playerStatsSessionData.EnemyKills;

        public int HeroDeaths => _playerStatsSessionData.HeroDeaths;

        public int TotalVictories
        {
            get => _playerStatsSessionData.TotalVictories;
            set => _playerStatsSessionData.TotalVictories = value;
        }

        public int TotalDefeats
        {
            get => _playerStatsSessionData.TotalDefeats;
            set => _playerStatsSessionData.TotalDefeats = value;
        }

        public int TimeTravels
        {
            get => _playerStatsSessionData.TimeTravels;
            set => _playerStatsSessionData.TimeTravels = value;
        }

    }
}
