/*
 * Implements IFacebookModel with empty members, so SDK init, pause handling and purchase tracking
 * do nothing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DalleMex.CatsApplication
{
	public class FacebookDummyModel : IFacebookModel
	{
		public FacebookDummyModel()
		{}
		#region IFacebookModel
		public void InitSDK() 
		{}

		public void OnApplicationPause(bool isPaused) 
		{}

		public void TrackPurchase(string storeId, float amount, string currency) 
		{}
		#endregion
	}
}
