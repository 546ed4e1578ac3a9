/*
 * Squad hero kinds, with Hero fixed at 0 and FriendHero at 1.
 */
namespace DalleMex.Game
{
	public enum SquadHeroType
	{
		Hero = 0,
		FriendHero = 1
	}
}
