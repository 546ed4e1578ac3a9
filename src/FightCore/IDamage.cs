/*
 * One parameterless method that returns an int damage value.
 */
namespace DalleMex.FightCore
{
	public interface IDamage
	{
		int GetDamage();
	}
}
