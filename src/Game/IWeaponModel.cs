/*
 * Player weapon collection: lookup by instance id or WeaponType, skills and stats, creation for
 * the player or for enemies, comparers, the best weapon per type, and storage limits that mirror
 * IHeroModel.
 */
using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Game
{
	public interface IWeaponModel
	{
		List<IWeaponDataReadOnly> PlayerWeaponsReadOnly { get; }

		IWeaponDataReadOnly GetWeapon(int weaponId);

		List<IWeaponDataReadOnly> GetWeapons(WeaponType type);

		List<SkillDefData> GetWeaponSkills(IWeaponDataReadOnly weapon);

		List<StatData> GetWeaponStats(IWeaponDataReadOnly weapon, int level);

		int GetCount();

		IWeaponDataReadOnly CreateEnemyWeaponData(WeaponDefData def, WeaponSessionData session, bool withCalculate);

		/// <summary>
		/// level defaults to 1, as in IHeroModel.CreateNewHeroData.
		/// </summary>
		IWeaponDataReadOnly CreateNewWeaponData(int definitionId, int level = 1);

		IWeaponDataReadOnly GetDefaultWeapon(string definitionId);

		SkillDefData GetWeaponSpecialSkill(IWeaponDataReadOnly weaponData);

		SkillDefData GetWeaponBasicSkill(IWeaponDataReadOnly weaponData);

		/// <summary>
		/// Both comparers fit Comparison&lt;IWeaponDataReadOnly&gt;, so they can be passed to
		/// List.Sort.
		/// </summary>
		int SortByLevel(IWeaponDataReadOnly x, IWeaponDataReadOnly y);

		int SortByRarityLevel(IWeaponDataReadOnly x, IWeaponDataReadOnly y);

		IWeaponDataReadOnly GetBestWeapon(WeaponType type);

		/// <summary>
		/// These storage members repeat IHeroModel's set, applied to weapons.
		/// </summary>
		bool CanUpgradeStorage();

		int GetStorageCapacity();

		int GetStorageUpgradeAmount();

		bool IsEnoughStorageCapacity(int amount);

		List<Price> GetPriceOfStorageUpgrade();
	}
}
