/*
 * Definition table ids numbered from Currencies = 0 upward without gaps, ending at Test = 52.
 */
using DalleMex.CatsApplication;

namespace DalleMex.Game
{
	public enum DefinitionId
	{
		Currencies=0,
		Loops,
		/// <summary>
		/// Heroes is 2 here but RewardType.Heroes is 1, so converting between the two enums by
		/// integer does not keep the meaning.
		/// </summary>
		Heroes,
		Items,
		Shards,
		Weapons,
		WeaponLevels,
		WeaponsRandom,
		Start,
		Tutorials,
		IntroFight,
		Campaign,
		Squads,
		Skills,
		Buffs,
		Stats,
		StatWeights,
		FightsOffsets,
		FightPositions,
		Constants,
		Gacha,
		GachaChances,
		GachaHeroes,
		Markets,
		MarketRewards,
		Offers,
		Products,
		WarriorLevels,
		MageLevels,
		SupportLevels,
		RangerLevels,
		HeroUpgradeCost,
		Advancing,
		Evolving,
		Elements,
		PlayerLevel,
		DisassembleReward,
		DisassembleBonusReward,
		AppMails,
		PlayerIcons,
		Dungeon,
		DungeonTimes,
		Tower,
		Guild,
		GuildLevel,
		GuildDonation,
		GuildRoles,
		GuildQuests,
		GuildEmblems,
		PlayerStats,
		FightTexts,
		UITexts,
		Test
	}
}
