/*
 * Seven read-only int counters; the PlayerStat enum names these alongside highest stage and
 * favourites.
 */
namespace DalleMex.Game
{
	public interface IPlayerStatsModel
	{
		int HighestArenaRank { get; }
		int BossKills { get; }
		int EnemyKills { get; }
		int HeroDeaths { get; }
		int TotalVictories { get; }
		int TotalDefeats { get; }
		int TimeTravels { get; }
	}
}
