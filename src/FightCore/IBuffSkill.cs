/*
 * Read-only buff distribution mode, plus arrays of buff ids, targets and target modifiers.
 */
namespace DalleMex.FightCore
{
	public interface IBuffSkill
	{
		BuffDistribution BuffDistribution { get; }
		string[] BuffIds { get; }
		Target[] BuffTargets { get; }
		TargetModifier[] BuffTargetModifiers { get; }
	}
}
