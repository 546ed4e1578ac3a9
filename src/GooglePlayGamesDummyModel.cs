/*
 * Performs a local Google sign-in without contacting any service. After a delay scheduled by
 * DelayedCall in Start, Authenticate saves a fixed token in GoogleTokenStorage and triggers a
 * GoogleLoginProcessedEvent that reports success.
 */
using DG.Tweening;
using DalleMex.Common;
using DalleMex.CatsApplication;

public class GooglePlayGamesDummyModel : IGooglePlayGamesModel
{
	private EventAggregator _eventAggregator;
	private readonly GoogleTokenStorage _googleTokenStorage;
    
	public GooglePlayGamesDummyModel(EventAggregator eventAggregator, GoogleTokenStorage googleTokenStorage)
	{
		_eventAggregator = eventAggregator;
		_googleTokenStorage = googleTokenStorage;
	}
	
	public void Start()
	{
		Log.Debug("GooglePlayGamesDummyModel: Start");
		DelayedCall.To(Authenticate, 1f);
	}

	private void Authenticate()
	{
		Log.Debug("GooglePlayGamesDummyModel: Authenticate");
		_googleTokenStorage.SaveGoogleToken("666");
		// Listeners receive the same event a real sign-in would raise, with Success set to true.
		_eventAggregator.Trigger(new GoogleLoginProcessedEvent{Success = true});
	}
	
	public void Dispose()
	{
		_eventAggregator = null;
	}
}
