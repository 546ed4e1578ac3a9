/*
 * Exposes the player's profile name on top of a session model registered in ModelsStore. Init must
 * run first, to create and register that model. Start then captures the model's current data
 * object, which GetName, SetName and GetDataForExport all share.
 */
using DalleMex.Common;
using DalleMex.Libraries.Backend;
using UnityEngine;

namespace DalleMex.CatsApplication
{
	public class PlayerProfileModel : IPlayerProfileModel
	{
		private PlayerProfileData _profileData;
		private PlayerProfileSessionModel _playerProfileSessionModel;
		private ISession _session;

		public void Init(ModelsStore modelsStore, ISession session)
		{
			_session = session;
			_playerProfileSessionModel = new PlayerProfileSessionModel();
			modelsStore.AddModel(PlayerProfileEnvelope.Name, _playerProfileSessionModel);
		}

		public void Start()
		{
			_profileData = new PlayerProfileData();
			// The reference is taken once, so data loaded into the session model after this call
			// is not seen here; calling GetName before Start throws NullReferenceException.
			_profileData.Session = _playerProfileSessionModel.GetData();
		}

		public PlayerProfileSessionData GetDataForExport()
		{
			return _profileData.Session;
		}

		public string GetName()
		{
			return _profileData.Session.Name;
		}

		public void SetName(string value)
		{
			_profileData.Session.Name = value;
		}
	}
}
