/*
 * Wraps the Facebook Unity SDK for initialization, app activation, login and purchase logging, and
 * keeps the user's session in a FacebookSessionModel registered with ModelsStore. InitSDK
 * initializes the SDK or, if that is already done, goes straight to OnInitComplete, which
 * activates the app; resuming from pause repeats activation or init. Login stores the caller's
 * callbacks and requests read permissions. On success, AuthCallback copies the access token's user
 * id and token into the session, saves it to the device store and fetches the profile, and the
 * profile callback saves again and then calls the success callback. Failures call the fail
 * callback and log the reason.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;

namespace DalleMex.CatsApplication
{
	public class FacebookModel : IFacebookModel
	{
		public bool IsInitialized => FB.IsInitialized;
		public bool IsLoggedIn => FB.IsLoggedIn;

		private readonly FacebookSessionModel _sessionModel;
		private readonly IModelsDeviceStore _deviceStore;

		/// <summary>
		/// These are set by the latest Login call and used by the auth and profile callbacks;
		/// LoginForPublish leaves them unchanged.
		/// </summary>
		private UnityAction OnLoginFailCallback;
		private UnityAction OnLoginSuccessCallback;

		public FacebookModel(ModelsStore modelsStore, IModelsDeviceStore deviceStore)
		{
			_sessionModel = new FacebookSessionModel();
			_deviceStore = deviceStore;
			// Registered under the same name that is later passed to _deviceStore.SaveToLocalStore
			// after login and profile fetch.
			modelsStore.AddModel(FacebookModelEnvelope.Name, _sessionModel);
		}
		#region Initialize
		public void InitSDK()
		{
			if (FB.IsInitialized)
			{
				OnInitComplete();
			}
			else
			{
				// OnHideByFBWindow is given to FB.Init as the hide-Unity callback, so game time is
				// paused while a Facebook window covers the game.
				FB.Init(OnInitComplete, OnHideByFBWindow);
			}
		}

		private void ActivateApp()
		{
			FB.ActivateApp();
		}

		private	void OnInitComplete()
		{
			ActivateApp();

			// Share dialogs are set to web mode once init completes.
			FB.Mobile.ShareDialogMode = ShareDialogMode.WEB;
		}

		private void OnHideByFBWindow(bool isGameShown)
		{
			// A timeScale of 0 freezes time-scaled updates while the game is hidden, and 1
			// restores normal speed.
			Time.timeScale = isGameShown ? 1 : 0;
		}

		public void OnApplicationPause(bool pauseStatus)
		{
			// Only resuming (pauseStatus false) is handled: it reactivates the app if the SDK is
			// ready, or starts init otherwise, whose completion then activates it.
			if (pauseStatus == false)
			{
				if (FB.IsInitialized)
				{
					ActivateApp();
				}
				else
				{
					InitSDK();
				}
			}
		}
		#endregion

		#region Login
		public void Login(UnityAction p_OnLoginSuccessCallback, UnityAction p_OnLoginFailCallback, List<string> extraPermissions = null)
		{
			OnLoginSuccessCallback = p_OnLoginSuccessCallback;
			OnLoginFailCallback = p_OnLoginFailCallback;

			// The three base permissions are always requested, and any extra ones are appended
			// without removing duplicates.
			var defaultPermissions = new List<string>(){"public_profile", "email", "user_friends"};
			
			if (extraPermissions != null)
			{
				defaultPermissions.AddRange(extraPermissions);
			}
			
			FB.LogInWithReadPermissions(defaultPermissions, AuthCallback);
		}

		public void LoginForPublish()
		{
			FB.LogInWithPublishPermissions(new List<string>(){"publish_actions"}, AuthCallback);
		}

		public void Logout()
		{
			FB.LogOut();
		}

		private void AuthCallback(ILoginResult result)
		{
			// Results are checked in order: null, then error, then cancel, then a non-empty raw
			// result as success, and anything else is treated as an empty response.
			if (result == null)
			{
				LoginFailed("Null Response");
				return;
			}

			if (!string.IsNullOrEmpty(result.Error))
			{
				Log.Debug("FacebookManager: login failed - " + result.Error);
				LoginFailed(result.Error);
			}
			else if (result.Cancelled)
			{
				LoginFailed("Cancelled - " + result.RawResult);
			}
			else if (!string.IsNullOrEmpty(result.RawResult))
			{
				// On success the user id and token come from AccessToken.CurrentAccessToken, not
				// from the result object, and are saved to the device before the profile request
				// goes out.
				var aToken = AccessToken.CurrentAccessToken;
				Log.Debug(aToken.UserId);
				_sessionModel.UID = aToken.UserId;
				_sessionModel.Token = aToken.TokenString;

				_deviceStore.SaveToLocalStore(FacebookModelEnvelope.Name);

				// The profile request asks only for first name, last name and email, which are the
				// fields FetchProfileCallback copies.
				FB.API("/me?fields=first_name,last_name,email", HttpMethod.GET, FetchProfileCallback, new Dictionary<string, string>());
			}
			else
			{
				LoginFailed("Empty Response");
			}
		}

		private void LoginFailed(string message)
		{
			// Skipped if Login never set a fail callback, for example after LoginForPublish alone.
			OnLoginFailCallback?.Invoke();

			Log.Debug("FacebookModel: login failed - " + message);
		}

		private void FetchProfileCallback(IGraphResult result)
		{
			Log.Debug("FacebookModel: " + result.RawResult);
			
			// If the result dictionary is missing or of another type, nothing is copied or saved,
			// but the success callback below still runs; each field is copied only when its key is
			// present.
			var data = result.ResultDictionary as Dictionary<string, object>;
			
			if (data != null)
			{
				if (data.ContainsKey("first_name"))
					_sessionModel.FirstName = data["first_name"].ToString();

				if (data.ContainsKey("last_name"))
					_sessionModel.LastName = data["last_name"].ToString();

				if (data.ContainsKey("email"))
					_sessionModel.Email = data["email"].ToString();

				_deviceStore.SaveToLocalStore(FacebookModelEnvelope.Name);
			}
			
			OnLoginSuccessCallback?.Invoke();
		}
		#endregion

		#region AppEvents
		/// <summary>
		/// Logs a fixed achievement-unlocked app event with no value to sum and one description
		/// parameter.
		/// </summary>
		public void AppEventExample()
		{
			var eventName = "fb_mobile_achievement_unlocked";
			float? valueToSum = null;
			var parameter = new Dictionary<string, object> {{"fb_description", "Clicked 'Log AppEvent' button"}};
			FB.LogAppEvent(eventName, valueToSum, parameter);
			Log.Debug("You may see results showing up at https://www.facebook.com/analytics/" + FB.AppId);
		}
		#endregion

		#region Payment
		private void CallFBPayExample()
		{
			FB.Canvas.Pay("SomeProductID", "purchaseitem", 1, null, null, null, null, null, HandleResult);
		}

		/// <summary>
		/// Classifies a pay result in the same null, error, cancel, raw-result order as
		/// AuthCallback, but only logs it.
		/// </summary>
		private void HandleResult(IPayResult result)
		{
			if (result == null)
			{
				Log.Debug("Null Response\n");
				return;
			}

			if (!string.IsNullOrEmpty(result.Error))
			{
				Log.Debug("Error Response:\n" + result.Error);
			}
			else if (result.Cancelled)
			{
				Log.Debug("Cancelled Response:\n" + result.RawResult);
			}
			else if (!string.IsNullOrEmpty(result.RawResult))
			{
				Log.Debug("Success Response:\n" + result.RawResult);
			}
			else
			{
				Log.Debug("Empty Response\n");
			}
		}
	    #endregion

	    #region IFacebookModel
	    /// <summary>
	    /// Only the store id is attached as an extra parameter; amount and currency go to
	    /// FB.LogPurchase directly.
	    /// </summary>
	    public void TrackPurchase(string storeId, float amount, string currency)
	    {
	        var pamams = new Dictionary<string, object>();
	        pamams["storeId"] = storeId;
	        FB.LogPurchase(amount, currency, pamams);
	    }
	    #endregion
	}
}
