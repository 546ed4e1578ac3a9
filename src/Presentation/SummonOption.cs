/*
 * Summon amounts, free, one or ten; Free is the default value.
 */
namespace DalleMex.Presentation{	public enum SummonOption
	{
		Free,
		One,
		Ten
	}
}
