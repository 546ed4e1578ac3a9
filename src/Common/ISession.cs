/*
 * Session values held in read-write lowercase properties for the device, the player and several
 * tokens, plus Save, Init and Reset.
 */
namespace DalleMex.Common
{
	public interface ISession
	{
		string deviceId {
			get;
			set;
		}

		int playerId {
			get;
			set;
		}

		string loginToken {
			get;
			set;
		}

		string googleToken {
			get;
			set;
		}

		string authenticationToken {
			get;
			set;
		}

		void Save();

		void Init();

		void Reset();
	}
}
