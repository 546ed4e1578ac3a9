/*
 * Fixed explicit seed numbers per feature, with all six values distinct.
 */
namespace DalleMex.Game {
	public enum SeedType {

		Gacha = 47501,
		Market = 19763,
		Shard = 99969,
		Campaign = 3671,
		Dungeon = 1,
		Tower = 2
	}
}
