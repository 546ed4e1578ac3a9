/*
 * Exposes a FacebookSessionData through properties that read and write its fields directly, and
 * replaces or returns that whole object through Load and ExportData, the ISessionModel members.
 * UID maps to the data's UserId field.
 */
namespace DalleMex.CatsApplication
{
	public class FacebookSessionModel : ISessionModel
	{
		public string Email 
		{ 
			get { return _sessionData.Email; }
			set { _sessionData.Email = value; }
		}
		
		public string Avatar 
		{ 
			get { return _sessionData.Avatar; }
			set { _sessionData.Avatar = value; }
		}
		
		public string FirstName 
		{ 
			get { return _sessionData.FirstName; }
			set { _sessionData.FirstName = value; }
		}
		
		public string LastName 
		{ 
			get { return _sessionData.LastName; }
			set { _sessionData.LastName = value; }
		}
		
		public string Token 
		{
			get { return _sessionData.Token; }
			set { _sessionData.Token = value; }
		}
		
	    public string UID
		{
			get { return _sessionData.UserId; }
			set { _sessionData.UserId = value; }
		}
	    
	    private FacebookSessionData _sessionData;

	    public FacebookSessionModel()
	    {
	        _sessionData = new FacebookSessionData();
	    }
		
		public void Load(ISessionData sessionData)
		{
			// The as cast leaves _sessionData null when given an ISessionData of any other type.
			_sessionData = sessionData as FacebookSessionData;
		}

		public ISessionData ExportData()
		{
			// Returns the live object rather than a copy, so later property changes also show up
			// in what was exported.
			return _sessionData;
		}
	}
}
