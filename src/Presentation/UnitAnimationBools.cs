/*
 * Lowercase unit animation bool names; isWalking is the only one.
 */
namespace DalleMex.Presentation
{
	public enum UnitAnimationBools
	{
		isWalking,
	}
}
