/*
 * Forwards the AppsFlyer id and conversion data held in the static fields of
 * AppsFlyerTrackerCallbacks to TrackingModel as an "appsflyer" event. Start tracks once if an id
 * is already present, then subscribes to ConversionDataReceivedEvent so later conversion data is
 * tracked too; Dispose removes that subscription. TrackEvent sends only when both the id and the
 * conversion data are non-empty.
 */
using System;

namespace DalleMex.CatsApplication
{
    public class AppsFlyerModel : IAppsFlyerModel, IDisposable
    {
        private readonly TrackingModel _trackingModel;
        
        public AppsFlyerModel(TrackingModel trackingModel)
        {
            _trackingModel = trackingModel;
        }
        
        public void Start()
        {
            // If conversion data has not arrived yet this call sends nothing, and the subscription
            // below handles its later arrival.
            if (AppsFlyerTrackerCallbacks.AppsFlyerId != "")
            {
                TrackEvent();
            }

            AppsFlyerTrackerCallbacks.ConversionDataReceivedEvent += OnAppsflyerDataReceivedEvent;
        }
        
        public void Dispose()
        {
            AppsFlyerTrackerCallbacks.ConversionDataReceivedEvent -= OnAppsflyerDataReceivedEvent;
        }

        private void OnAppsflyerDataReceivedEvent(string appsflyerid, string conversiondata)
        {
            TrackEvent();
        }
        
        private void TrackEvent()
        {
            // Both values must be non-empty, so an id alone, with no conversion data yet, produces
            // no event.
            if (!string.IsNullOrEmpty(AppsFlyerTrackerCallbacks.AppsFlyerId) &&
                !string.IsNullOrEmpty(AppsFlyerTrackerCallbacks.ConversionData))
            {
                AppsflyerTrackData trackData = new AppsflyerTrackData();
                trackData.AppsflyerId = AppsFlyerTrackerCallbacks.AppsFlyerId;
                trackData.AppsflyerData = AppsFlyerTrackerCallbacks.ConversionData;
                
                _trackingModel.TrackEvent("appsflyer", trackData);
            }
        }
        
        public void TrackPurchase(string contentId, string revenue, string currency)
        {
            // not used
        }
    }
}
