/*
 * Read-only view of a hero's identity, stats, skills, locks and weapon, plus the Game-side
 * ElementType enum; SetStars is the only member here that returns nothing.
 */
using System.Collections.Generic;
using DalleMex.FightCore;

namespace DalleMex.Game
{
	public interface IHeroDataReadOnly
	{
		/// <summary>
		/// Returns DalleMex.Game.ElementType, because types in the enclosing namespace take
		/// precedence over the FightCore using directive; Profession below resolves to the Game
		/// ProfessionType the same way.
		/// </summary>
		ElementType GetElement();
		int GetLevel();
		string GetIcon();

		bool IsFake();

		bool IsBoss();

		/// <summary>
		/// The Full default is baked into each call site at compile time, so changing it requires
		/// the callers to be rebuilt.
		/// </summary>
		string GetElementIcon(ElementIconType elementIconType = ElementIconType.Full );

		int GetStars();

		void SetStars(int stars);

		int GetEquippedItemId(ItemType type);

		string GetDefaultWeaponId();

		WeaponType GetWeaponType();

		string GetAssetId();

		string GetName();

		string GetAnimation();

		string GetProfession();

		string GetProfessionName();

		ProfessionType Profession {
			get;
		}

		string GetProfessionIcon();

		float GetDpsScore();

		float GetHpScore();

		float GetArmorScore();

		HeroDefData GetDefinition();

		List<SkillDefData> Skills {
			get;
		}

		List<SkillDefData> LeaderSkills {
			get;
		}

		double GetNextLevelStatValue(StatName name);

		double GetStatValue(StatName name);

		int GetTier();

		bool HasLock(HeroLock heroLockId);
		List<HeroLock> GetLocks();

		bool IsLockedByCampaign {
			get;
		}

		bool IsLockedForAltar {
			get;
		}

		bool IsLockedForEvolve {
			get;
		}

		int InstId {
			get;
		}

		int PlayerId {
			get;
		}

		string UniqueId {
			get;
		}

		IWeaponDataReadOnly WeaponData {
			get;
		}

		float ArmorReduction {
			get;
		}

		string ElementString {
			get;
		}

		double Power {
			get;
		}

		string DefId {
			get;
		}

		int MaxLevel {
			get;
		}

		double NextLevelPower {
			get;
		}

		float Scale {
			get;
		}
		
		int def_id { get; }
	}
	/// <summary>
	/// Same names and values 0 to 5 as FightCore.ElementType, so an integer cast maps each member
	/// to its counterpart.
	/// </summary>
	public enum ElementType
	{
		None,
		Water,
		Fire,
		Metal,
		Sun,
		Moon,
	}
}
