/*
 * Hero collection model: creates hero data from definitions and sessions, looks heroes up, gives
 * prices and rewards per instance id, provides comparers for sorting, and checks storage capacity.
 */
using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Game
{
	public interface IHeroModel
	{
		List<IHeroDataReadOnly> PlayerHeroesReadOnly { get; }
		IHeroDataReadOnly CreateHeroDataWithWeapon(HeroDefData def, HeroSessionData session, IWeaponDataReadOnly weaponData);

		IHeroDataReadOnly CreateNewHeroData(int definitionId, int level = 1);

		/// <summary>
		/// The only creator that returns the concrete HeroData instead of IHeroDataReadOnly, and
		/// withCalculate has no default.
		/// </summary>
		HeroData CreateHeroData(HeroDefData def, HeroSessionData session, bool withCalculate);

		/// <summary>
		/// withErrorCheck defaults to true, so a caller must pass false to turn the check off.
		/// </summary>
		IHeroDataReadOnly GetHero(int heroId, bool withErrorCheck = true);

		/// <summary>
		/// Unlike IHeroDataReadOnly.GetEquippedItemId, which returns an int, this takes the hero as
		/// an argument and returns ItemData.
		/// </summary>
		ItemData GetEquippedItemId(IHeroDataReadOnly heroData, ItemType type);

		IWeaponDataReadOnly GetWeapon(IHeroDataReadOnly heroData);

		List<Reward> GetDissasembleRewards(int heroInstId);

		List<Price> GetLevelUpPrice(int heroInstId);

		List<Price> GetAdvancePrice(int heroInstId);

		List<int> GetEquippedItems(int heroInstId);

		int GetNextHeroId(IHeroDataReadOnly hero, List<IHeroDataReadOnly> list);

		int GetPrevHeroId(IHeroDataReadOnly hero, List<IHeroDataReadOnly> list);

		int GetCount();

		/// <summary>
		/// The Sort methods match Comparison&lt;IHeroDataReadOnly&gt;, so they can be passed
		/// directly to List.Sort.
		/// </summary>
		int SortByLevel(IHeroDataReadOnly x, IHeroDataReadOnly y);

		int SortByPower(IHeroDataReadOnly x, IHeroDataReadOnly y);

		int SortByStars(IHeroDataReadOnly x, IHeroDataReadOnly y);

		int SortByPowerAscending(IHeroDataReadOnly x, IHeroDataReadOnly y);

		double GetBonusStatValue(IHeroDataReadOnly heroData, StatName statName);

		bool HasHero(string heroDefId);

		bool CanAdvance(int heroInstId);

		bool CanlevelUp(int heroInstId);

		bool CanEvolve(int heroInstId);

		bool MaxLevelReached(int heroInstId);

		int GetMaxLevelBeforeEvolve(int heroInstId);

		int GetStorageCapacity();

		List<Price> GetPriceOfStorageUpgrade();

		int GetStorageUpgradeAmount();

		bool CanUpgradeStorage();

		bool IsEnoughStorageCapacity(int amount);

		int MaxHeroLevel();

		bool HasEquippedItemOrWeapon(int heroInstId);
	}

	/// <summary>
	/// Starts at 1, so default(HeroLock), which is 0, names no lock; GuildWar is 4.
	/// </summary>
	public enum HeroLock
	{
		TrainingCamp = 1,
		Campaign,
		Arena,
		GuildWar
	}
}
