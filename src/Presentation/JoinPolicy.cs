/*
 * Join policies; Select comes first and is therefore the default value.
 */
namespace DalleMex.Presentation
{
	public enum JoinPolicy
	{
		Select,
		AnybodyCanJoin,
		AnybodyCanApply,
		JoinWithRequirements,
		ApplyWithRequirements,
		InviteOnly,
	}
}
