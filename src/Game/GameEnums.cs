/*
 * Game id enums with explicit values, so each member's number stays fixed even if the members are
 * reordered.
 */
namespace DalleMex.Game {
	/// <summary>
	/// Values jump from 3 to 8, so casting 4 through 7 gives Gacha values that have no name.
	/// </summary>
	public enum Gacha {

		BasicSummon=1,
		GoldenSummon=2,
		FriendSummon=3,
		BasicSummonTutorial=8,
		GoldenSummonTutorial=9
	}

	public enum CurrencyShop {

		BasicKeys=0,
		GoldenKeys=1,
		Gems=2,
		Gold=3,
		HeroStone=4,
		Prestige=5
	}

	public enum PriceType {

		Free=0,
		Currencies=1,
		Products=2,
		Ad=3
	}



	public enum RewardType {

		Currencies=0,
		Heroes=1,
		Weapons=2,
		Items=3,
		Shards=4,
		WeaponsRandom=5
	}

	/// <summary>
	/// Starts at 1, so default(GameCurrency) is 0 and matches no member; CurrencyShop numbers
	/// differ, for example Gold is 3 there and 1 here.
	/// </summary>
	public enum GameCurrency {

		Gold = 1,
		Gem=2,
		Xp=3,
		Prestige=4,
		HeroStone=5,
		BasicKey=6,
		GoldenKey=7,
		RawPrestige=8,
		BootsMaterial = 9,
		ArmorMaterial = 10,
		GlovesMaterial = 11,
		Hearts = 12,
		DisassembleTag = 13,
		DungeonTicket=14,
		TowerTicket=15,
		ArenaTicket=16
	}

	public enum Market {

		Base = 0,
		Retirement=1,
		Prestige=2,
		Guild = 3
	}

	public enum Loop {

		Campaign=1,
		Heroes=2,
		Storage=3,
		Summon=4,
		Altar=5,
		Market=6,
		Blacksmith=7,
		ResetCampaign=8,
		Dungeon=9,
		Tower=10,
		Guild=11,
		Raid = 12
	}

	public enum NotificationType {

		Unknown = 0,
		Heroes = 1,
		HeroesShards = 2,
		Weapons = 3,
		WeaponsShards = 4,
		Items = 5,
		Loop = 6
	}
}
