/*
 * A skill exposes Stats and is used against a Unit target.
 */
namespace DalleMex.FightCore
{
	public interface ISkill
	{
		Stats Stats { get; }

		void Use(Unit target);
	}
}
