/*
 * Serializable Facebook session fields, and the constructor sets every string to empty so a
 * freshly constructed instance has no null fields.
 */
using System;

namespace DalleMex.CatsApplication
{
	[Serializable]
	public class FacebookSessionData : ISessionData
	{
		public string UserId;
		public string Token;
		
		public string FirstName;
		public string LastName;
		public string Email;
		public string Avatar;
		
		public FacebookSessionData()
		{
			UserId = string.Empty;
			Token = string.Empty;
			Avatar = string.Empty;
			Email = string.Empty;
			FirstName = string.Empty;
			LastName = string.Empty;
		}
	}
}
