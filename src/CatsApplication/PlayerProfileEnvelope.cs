using DalleMex.Libraries.Backend;

namespace DalleMex.CatsApplication
{
	/// <summary>
	/// Initial-data envelope typed by Name and carrying profile session data; PlayerProfileModel
	/// registers its session model under that same Name.
	/// </summary>
	public class PlayerProfileEnvelope : InitialDataEnvelope, IInitialDataEnvelope
	{
		public PlayerProfileSessionData data;

		public static string Name
		{
			get { return "player_profile"; }
		}

		public override string Type
		{
			get { return Name; }
		}

		public ISessionData GetData()
		{
			return data;
		}
	}
}
