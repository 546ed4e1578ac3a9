/*
 * Two kinds of shard, Hero and Weapon, with default values 0 and 1.
 */
namespace DalleMex.Game
{
	public enum ShardType
	{
		Hero,
		Weapon
	}
}
