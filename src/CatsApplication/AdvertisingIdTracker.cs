/*
 * Asks Unity for the device advertising identifier without blocking. When the callback arrives, it
 * reports the identifier to the tracking model as a "device_ad_id_obtained" event, with a disabled
 * flag taken from the tracking result.
 */
using UnityEngine;

namespace DalleMex.CatsApplication
{
    public class AdvertisingIdTracker
    {
        public AdvertisingIdTracker(TrackingModel trackingModel)
        {
            _trackingModel = trackingModel;
        }

        public void Start()
        {
            // Start returns at once, and SaveAdvertisingID runs later as the callback.
            Application.RequestAdvertisingIdentifierAsync(SaveAdvertisingID);
        }

        private void SaveAdvertisingID(string advertisingId, bool trackingEnabled, string error)
        {
            _advertisingId = advertisingId;

            var evtData = new DeviceAdIdObtainedTrackData();

            evtData.DeviceAdId = _advertisingId;
            // Disabled is the inverse of trackingEnabled, so an id obtained with tracking off is
            // still reported.
            evtData.Disabled = !trackingEnabled;
            evtData.IdType = "AAID";

            _trackingModel.TrackEvent("device_ad_id_obtained", evtData);
        }

        private string _advertisingId;
        private readonly TrackingModel _trackingModel;
    }
}
