using System;

namespace DalleMex.CatsApplication
{
    /// <summary>
    /// Install attribution and purchase tracking; AppsFlyerModel sends it, AppsFlyerDummyModel
    /// stands in where AppsFlyer is off.
    /// </summary>
    public interface IAppsFlyerModel : IDisposable
    {
        void Start();
        void TrackPurchase(string contentId, string revenue, string currency);
    }
}
