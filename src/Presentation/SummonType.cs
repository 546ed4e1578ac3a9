/*
 * Summon kinds: basic, golden, friendship or shard, with Basic as the default.
 */
namespace DalleMex.Presentation
{
	public enum SummonType
	{
		Basic,
		Golden,
		Friendship,
		Shard,
	}
}
