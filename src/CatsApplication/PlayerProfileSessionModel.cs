/*
 * Session model for profile data that starts with an empty instance until Load replaces it.
 */
namespace DalleMex.CatsApplication
{
	public class PlayerProfileSessionModel : ISessionModel
	{
		private PlayerProfileSessionData _sessionData;

		public PlayerProfileSessionModel()
		{
			_sessionData = new PlayerProfileSessionData();
		}

		public void Load(ISessionData sessionData)
		{
			// The as cast stores null when it is given null or another data type.
			_sessionData = sessionData as PlayerProfileSessionData;
		}

		public ISessionData ExportData()
		{
			return _sessionData;
		}

		public PlayerProfileSessionData GetData()
		{
			return _sessionData;
		}
	}
}
