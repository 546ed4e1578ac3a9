/*
 * Weapon animation trigger names: the same as the unit triggers except gotHit.
 */
namespace DalleMex.Presentation
{
	public enum WeaponAnimationTriggers
	{
		basicAttack,
		specialAttack,
		dead,
		resurrect,
	}
}
