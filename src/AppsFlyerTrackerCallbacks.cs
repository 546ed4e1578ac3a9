/*
 * Sets up the AppsFlyer SDK from game settings and receives its callbacks on a GameObject that
 * persists across scenes. The SDK id and conversion data are shared through static fields and a
 * static event. Start runs Init, which stops early when settings disable AppsFlyer or the key is
 * empty; otherwise it configures and initializes the SDK and records the AppsFlyer id. When
 * conversion data arrives, didReceiveConversionData refreshes the id, stores the data and raises
 * ConversionDataReceivedEvent, while other readers such as AppsFlyerModel read the static fields
 * directly. The remaining callbacks only log, and TrackPurchase sends a revenue rich event,
 * logging any failure instead of throwing it.
 */
using System.Collections.Generic;
using DalleMex.GameSettings;
using UnityEngine;

public class AppsFlyerTrackerCallbacks : MonoBehaviour {
	
	public delegate void ConversionDataReceivedDelegate(string AppsFlyerId, string ConversionData);
	/// <summary>
	/// Static, so subscribers attach to the class rather than to an instance; it is raised only
	/// after both static fields below have been set.
	/// </summary>
	public static event ConversionDataReceivedDelegate ConversionDataReceivedEvent;

	/// <summary>
	/// Set by Init and refreshed on each conversion callback, so it stays null until one of those
	/// runs.
	/// </summary>
	public static string AppsFlyerId;
	public static string ConversionData;

	private bool _tokenSent = false;
	
	
	void Start () {
		Init();
	}
	
	void Awake() {
		// Keeps the callback object alive across scene loads so the SDK callbacks keep reaching
		// it.
		DontDestroyOnLoad(gameObject);
	}

	void Update () {}
	
	void Init()
	{
		const Preset gameSettingsPreset = Preset.None;
		var settings = GameSettingsLoader.Load(gameSettingsPreset);
		
		if (!settings.AppsFlyerEnabled)
		{
			return;
		}
		
		string appsFlyerKey = settings.AppFlyerKey;
		string gcmProjectNumber = settings.GCMProjectNumber;
		string appIdentifier = settings.ApplicationIdentifier;

		if (appsFlyerKey == string.Empty)
		{
			return;
		}
		
		Log.Debug("AppsFlyer Start");
		
		AppsFlyer.setAppsFlyerKey(appsFlyerKey);
		AppsFlyer.setIsDebug(true);
		AppsFlyer.setAppID(appIdentifier);

		// https://support.appsflyer.com/hc/en-us/articles/207032156-integrating-push-notifications-in-your-unity-app
		AppsFlyer.init(appsFlyerKey, "AppsFlyerTrackerCallbacks");
		// Uninstall tracking is turned on only when a GCM project number is configured.
		if (gcmProjectNumber != string.Empty)
		{
			AppsFlyer.enableUninstallTracking(gcmProjectNumber);
		}
		
		AppsFlyerId = AppsFlyer.getAppsFlyerId();
	}
	
	// Mark AppsFlyer CallBacks
	public void didReceiveConversionData(string conversionData) {
		// The id is refreshed before the event is raised so handlers get a current pair; with no
		// subscribers the data is still kept in ConversionData for later readers.
		Log.Debug("AppsFlyer: got conversion data = " + conversionData);
		AppsFlyerId = AppsFlyer.getAppsFlyerId();
		ConversionData = conversionData;
		
		if (ConversionDataReceivedEvent == null)
		{
			return;
		}
		
		ConversionDataReceivedEvent(AppsFlyerId, ConversionData);
	}

	public void didReceiveConversionDataWithError(string error) {
		Log.Warning("AppsFlyer: got conversion with error: " + error);
	}
	
	public void onAppOpenAttribution(string validateResult) {
		Log.Debug("AppsFlyer: got onAppOpenAttribution with result: " + validateResult);
	}
 
	public void onAppOpenAttributionFailure(string error) {
		Log.Warning("AppsFlyer: got onAppOpenAttributionFailure with error: " + error);
	}
	
	public void didFinishValidateReceipt(string validateResult) {
		Log.Debug("AppsFlyer: got didFinishValidateReceipt with result: " + validateResult);
	}
 
	public void didFinishValidateReceiptWithError(string error) {
		Log.Debug("AppsFlyer: got idFinishValidateReceiptWithError with error: " + error);
	}
	
	public void onInAppBillingSuccess() {
		Log.Debug("AppsFlyer: got onInAppBillingSuccess succcess");
	}
 
	public void onInAppBillingFailure(string error) {
		Log.Debug("AppsFlyer: got onInAppBillingFailure with error = " + error);
	}
	
	public void TrackPurchaseExample(string contentId, string revenue, string currency)
	{
		string eventName = "af_revenue";
		Dictionary<string, string> eventValues = new Dictionary<string, string>();
		eventValues.Add("af_content_id", contentId);
		eventValues.Add("af_revenue", revenue);
		eventValues.Add("af_currency", currency);
		AppsFlyer.trackRichEvent(eventName, eventValues);
	}
	
	/// <summary>
	/// Static counterpart of TrackPurchaseExample that builds the same af_revenue event; the bare
	/// catch logs a warning on any exception, so a tracking failure does not reach the caller.
	/// </summary>
	public static void TrackPurchase(string contentId, string revenue, string currency)
	{
		try
		{
			var eventValues = new Dictionary<string, string>();
			eventValues.Add("af_content_id", contentId);
			eventValues.Add("af_revenue", revenue);
			eventValues.Add("af_currency", currency);
			AppsFlyer.trackRichEvent("af_revenue", eventValues);
		}
		catch
		{
			Log.Warning("Error: AppsFlyerTrackerCallbacks.TrackPurchase failed");
		}
	}
}
