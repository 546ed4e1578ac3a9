/*
 * Guild roles declared in order from Member to Leader, with values 0 to 3.
 */
namespace DalleMex.Multiplayer{	public enum GuildRole
	{
		Member,
		Officier,
		CoLeader,
		Leader
	}
}
