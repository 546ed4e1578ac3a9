/*
 * Contract for SDK startup, pause forwarding, and purchase tracking with store id, amount and
 * currency.
 */
namespace DalleMex.CatsApplication
{
	public interface IFacebookModel
	{
		void InitSDK();
		void OnApplicationPause(bool isPaused);
		void TrackPurchase(string storeId, float amount, string currency);
	}
}
