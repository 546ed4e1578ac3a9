/*
 * Weapon kinds, with None first so it is the default value.
 */
namespace DalleMex.Game{	public enum WeaponType
	{
		None,
		Warrior,
		Ranger,
		Mage,
		Support
	}
}
