/*
 * Read-only weapon view with ids, xp, skills, stats, quality and equip state; the level-up and DPS
 * calculations take a DefinitionsModel as an argument.
 */
using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Game
{
	public interface IWeaponDataReadOnly
	{
		int InstId {
			get;
		}

		string DefId {
			get;
		}

		int def_id { get; }

		long Xp {
			get;
		}

		/// <summary>
		/// Takes a hero stat value and its StatName and returns a double with this weapon applied.
		/// </summary>
		double ApplyStat(double heroStat, StatName statName);

		List<SkillDefData> PassiveSkills {
			get;
		}

		SkillDefData SpecialSkill {
			get;
		}

		Dictionary<StatName, List<StatData>> AdvancedStats {
			get;
		}

		SkillDefData BasicAttack {
			get;
		}

		string GetIcon();

		string GetProfessionIcon();

		int GetLevel();

		bool IsEquipped();

		int EquippedBy();

		string GetName();

		List<Reward> GetSellRewards(IRewardsModel rewardsModel);

		long XpForFuse {
			get;
		}

		/// <summary>
		/// NextLevelData is a type nested inside the WeaponData class.
		/// </summary>
		WeaponData.NextLevelData GetNextLevelByXP(int level, long exps, DefinitionsModel definitionsModel);

		WeaponDefData Definition {
			get;
		}

		WeaponType GetWeaponType();

		double CalculateDps(DefinitionsModel definitionsModel,int level);

		Stats BasicStats {
			get;
		}

		QualityType QualityType {
			get;
		}

		int QualityInt {
			get;
		}

		bool IsEmpty();
	}

	/// <summary>
	/// Implicit values 0 to 9, from HighestStage through TimeTravels.
	/// </summary>
	public enum PlayerStat
	{
		HighestStage, HighestArenaRank, BossKills, EnemyKills, HeroDeaths, TotalVictories, TotalDefeats, FavouriteHero, FavouriteWeapon, TimeTravels
	}
}
