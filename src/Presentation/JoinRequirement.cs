/*
 * Join requirements: minimal player level or minimal squad power; Select is the default.
 */
namespace DalleMex.Presentation
{
	public enum JoinRequirement
	{
		Select,
		MinimalPlayerLevel,
		MinimalSquadPower
	}
}
